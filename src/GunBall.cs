/*
 * Moves a shot fired by Keibi along the direction it was given. It removes itself when it meets a
 * wall, a switch or the Player, and sets GM.Miss in the Player case.
 */
using UnityEngine;

public class GunBall : MonoBehaviour
{
    private GM sc;
    [SerializeField]private float GunSpeed = 5f;
    private Rigidbody2D rb;
    public Vector2 PosDelta;
    
    void Start()
    {
        sc = GameObject.Find("GM").GetComponent<GM>();
        rb = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        // PosDelta is the raw offset to the Player and is not normalized, so shot speed grows with
        // distance. An offset of 3 units at GunSpeed 5 gives 15 units per second.
        rb.velocity = PosDelta * GunSpeed;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Kabe" || collision.tag == "Player" || collision.tag == "CrashKabe" || collision.tag == "Op1" || collision.tag == "Op2" || collision.tag == "Swi" || collision.tag == "NoLookKabe")
        {
            Destroy(this.gameObject);
            if(collision.tag == "Player")
            {
                sc.Miss = true;
            }
        }
    }
}
