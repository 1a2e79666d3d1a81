/*
 * Flies a Rokett in one of four directions at Speed units per second and reports back to Player
 * when it stops. Start copies the player's facing flags, checking front first. After that, the
 * heading and sprite angle follow the input axes each frame, with vertical checked first, so the
 * player steers the rocket. When it touches a wall, a Police, a switch or a NoLookKabe, it
 * destroys itself and sets Player.Touch, which ends the player's wait. Police and CrashKabe
 * objects it hits are deactivated.
 */
using UnityEngine;

public class Rokett : MonoBehaviour
{
    [SerializeField] private float Speed = 5;
    private Player sc;
    private Vector2 Houkou;
    private Rigidbody2D rb;
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        sc = GameObject.Find("Player").GetComponent<Player>();
        // front maps to downward motion with a 180 degree turn, back to up with 0, right to 270
        // and left to 90. In each case the sprite's up side leads.
        if(sc.front)
        {
            Houkou = new Vector2(0, -1);
            gameObject.transform.localEulerAngles = new Vector3(0, 0, 180);
        }
        else if(sc.back)
        {
            Houkou = new Vector2(0, 1);
            gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        else if(sc.right)
        {
            Houkou = new Vector2(1, 0);
            gameObject.transform.localEulerAngles = new Vector3(0, 0, 270);
        }
        else if(sc.left)
        {
            Houkou = new Vector2(-1, 0);
            gameObject.transform.localEulerAngles = new Vector3(0, 0, 90);
        }
        
    }

    // Update is called once per frame
    void Update()
    {

        // With no input the last heading is kept, so the rocket keeps flying.
        float H = Input.GetAxis("Horizontal");
        float V = Input.GetAxis("Vertical");

        if(V < 0)
        {
            Houkou = new Vector2(0, -1);
            gameObject.transform.localEulerAngles = new Vector3(0, 0, 180);
        }
        else if (V > 0)
        {
            Houkou = new Vector2(0, 1);
            gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        else if (H > 0)
        {
            Houkou = new Vector2(1, 0);
            gameObject.transform.localEulerAngles = new Vector3(0, 0, 270);
        }
        else if (H < 0)
        {
            Houkou = new Vector2(-1, 0);
            gameObject.transform.localEulerAngles = new Vector3(0, 0, 90);
        }
        
        // Houkou is always a unit vector, so the rocket moves at exactly Speed in any heading.
        rb.velocity = Houkou * Speed;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Switches are here too: Switch flips the walls and removes the rocket, and Touch is set
        // here.
        if(collision.tag == "Kabe" || collision.tag == "Police"|| collision.tag == "CrashKabe"|| collision.tag == "Op1"|| collision.tag == "Op2"|| collision.tag == "Swi"|| collision.tag == "NoLookKabe")
        {
            Destroy(this.gameObject);
            // Destroy takes effect at the end of the frame, so the checks below still run on this
            // call.
            sc.Touch = true;
            if(collision.tag == "Police")
            {
                collision.gameObject.SetActive(false);
            }
            if (collision.tag == "CrashKabe")
            {
                collision.gameObject.SetActive(false);
            }
        }
    }
}
