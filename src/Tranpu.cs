/*
 * Flies a Tranpu straight at TranpuSpeed in the direction the player faced when it spawned, until
 * it meets a wall or a Police. It deactivates any Police or CrashKabe object it touches, and GM's
 * restart brings them back. It does not react to switches itself; Switch and Lazer each destroy it
 * from their own triggers.
 */
using UnityEngine;

public class Tranpu : MonoBehaviour
{
    private Player script;
    [SerializeField] private float TranpuSpeed;
    private Vector2 Houkou;
    private Rigidbody2D rb;

    void Start()
    {

        rb = GetComponent<Rigidbody2D>();
        script = GameObject.Find("Player").GetComponent<Player>();
        // The flags are checked front first. Only sideways shots are rotated, 90 degrees for right
        // and 270 for left; up and down shots keep the spawn rotation.
        if(script.front)
        {
            Houkou = new Vector2(0, -1);
        }
        else if(script.back)
        {
            Houkou = new Vector2(0, 1);
        }
        else if(script.right)
        {
            Houkou = new Vector2(1, 0);
            gameObject.transform.localEulerAngles = new Vector3(0, 0, 90);
        }
        else if(script.left)
        {
            Houkou = new Vector2(-1, 0);
            gameObject.transform.localEulerAngles = new Vector3(0, 0, 270);
        }
    }

    void Update()
    {
        rb.velocity = Houkou * TranpuSpeed;
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Kabe" || collision.tag == "Police" || collision.tag == "CrashKabe" || collision.tag == "Op1" || collision.tag == "Op2" || collision.tag == "NoLookKabe")
        {
            Debug.Log(collision.gameObject.name);
            Destroy(this.gameObject);
            if (collision.tag == "Police")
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
