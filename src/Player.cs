/*
 * Moves the player each frame from the input axes, fires Tranpu copies and starts the two timed
 * abilities. Update picks one direction, with vertical winning over horizontal, and sets the
 * facing flags and animator bools that Tranpu and Rokett read when they spawn. G runs GreGogle,
 * which for two seconds shows Green, hides NOKabe objects and shows the renderers of La and
 * NoLookKabe objects, then restores them all. R, on allowed stages, spawns a Rokett and freezes
 * the player until the rocket reports a hit through Touch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    [SerializeField] private float WalkSpeed;
    public bool front = true;
    public bool back;
    public bool right;
    public bool left;
    /// <summary>
    /// GM's StageStart overwrites this with 13 on every restart, so the serialized value covers
    /// only the first attempt.
    /// </summary>
    [SerializeField] public int NokoriTranpu = 12;
    private Rigidbody2D rb;
    public GameObject Tranpu;
    public GameObject[] Nokabe;
    public GameObject[] Lazer;
    public GameObject[] NoLookKabe;
    public GameObject Green;
    public GameObject RokettPre;
    private Animator anim;
    private GM sc;
    public bool Touch;
    /// <summary>
    /// Wait and Wait1 are true when the goggle and the rocket may be started. GM sets both back to
    /// true on a miss.
    /// </summary>
    public bool Wait = true;
    public bool Wait1 = true;
    void Start()
    {
        sc = GameObject.Find("GM").GetComponent<GM>();
        anim = GetComponent<Animator>();
        rb = this.GetComponent<Rigidbody2D>();
        // These are gathered once in Start. FindGameObjectsWithTag skips inactive objects, so any
        // object with these tags that is inactive at that moment is never toggled by GreGogle.
        Nokabe = GameObject.FindGameObjectsWithTag("NOKabe");
        Lazer = GameObject.FindGameObjectsWithTag("La");
        NoLookKabe = GameObject.FindGameObjectsWithTag("NoLookKabe");
    }

    // Update is called once per frame
    void Update()
    {

      float speedX = 0;
      float speedY = 0;
      float horizon = Input.GetAxis("Horizontal");
      float vertical = Input.GetAxis("Vertical");
      Vector3 pos = this.transform.position;
       // Vertical input wins: when both axes are held, horizontal is zeroed so movement stays on
       // one axis.
       if(vertical != 0)
        {
            right = false;
            left = false;
            anim.SetBool("Side", false);
            horizon = 0;
            transform.localScale = new Vector3(1,1,1);
        }
        else if(horizon != 0)
        {
            front = false;
            back = false;
            anim.SetBool("Front", false);
            anim.SetBool("Back", false);
            vertical = 0;
        }
        

        // When no axis is held, none of the flags change. The last facing is kept, so a Tranpu
        // fired while standing still goes that way.
        if (horizon < 0)
        {
            speedX = -WalkSpeed;
            transform.localScale = new Vector3(-1, 1, 1);
            anim.SetBool("Side", true);
            left = true;
            right = false;
        }
        else if (horizon > 0)
        {
            speedX = WalkSpeed;
            transform.localScale = new Vector3(1, 1, 1);
            anim.SetBool("Side", true);
            right = true;
            left = false;
        }
        else
        {
            speedX = 0;
        }

        if (vertical < 0)
        {
            speedY = -WalkSpeed;
            anim.SetBool("Front", true);
            anim.SetBool("Back", false);
            back = false;
            front = true;
        }
        else if (vertical > 0)
        {
            speedY = WalkSpeed;
            anim.SetBool("Back", true);
            anim.SetBool("Front", false);
            back = true;
            front = false;
        }
        else
        {
            speedY = 0;
        }

        // The Tranpu spawns at the player's position and takes its direction from the flags just
        // set.
        if (Input.GetKeyDown(KeyCode.Space) && NokoriTranpu > 0)
        {
            NokoriTranpu--;
            Instantiate(Tranpu, pos, Quaternion.identity);
        }
        if(Input.GetKeyDown(KeyCode.G) && Wait)
        {
            StartCoroutine("GreGogle");
            Wait = false;
        }
        // The rocket is allowed on Stage 5, 6, 7 and 9 upward, the same test GM uses for its
        // label.
        if(sc.Stage > 4 && sc.Stage != 8 && Input.GetKeyDown(KeyCode.R) && Wait1)
        {
            StartCoroutine("Rokett");
            Wait1 = false;
        }
        // While a rocket is out the player stands still. The axes steer the Rokett instead,
        // because it reads the same input.
        if(!Wait1)
        {
            speedX = 0;
            speedY = 0;
        }

        rb.velocity = new Vector2(speedX,speedY);
    }

    IEnumerator GreGogle()
    {
        Green.SetActive(true);
        for(int i = 0; i < Nokabe.Length; i++)
        {
            Nokabe[i].SetActive(false);
        }
        for(int a = 0; a < Lazer.Length; a++)
        {
            Lazer[a].GetComponent<Renderer>().enabled = true ;
        }
        for (int a = 0; a < NoLookKabe.Length; a++)
        {
            NoLookKabe[a].GetComponent<Renderer>().enabled = true;
        }
        // The reveal lasts two seconds and is followed by five more of cooldown, so G works again
        // about 7 seconds after it was pressed.
        yield return new WaitForSeconds(2);
        Green.SetActive(false);
        for (int i = 0; i < Nokabe.Length; i++)
        {
            Nokabe[i].SetActive(true);
        }
        for (int a = 0; a < Lazer.Length; a++)
        {
            Lazer[a].GetComponent<Renderer>().enabled = false;
        }
        for (int a = 0; a < NoLookKabe.Length; a++)
        {
            NoLookKabe[a].GetComponent<Renderer>().enabled = false;
        }
        yield return new WaitForSeconds(5);
        Wait = true;
    }
    IEnumerator Rokett()
    {
        Instantiate(RokettPre, this.transform.position,Quaternion.identity);
        // Rokett sets Touch when it hits something. Touch is cleared afterwards so that the next
        // rocket waits again.
        yield return new WaitUntil(() => Touch);
        Wait1 = true;
        Touch = false;
    }
}
