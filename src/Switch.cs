/*
 * Flips GM.On, which swaps the Op1 and Op2 wall sets, each time a Tranpu or Rokett enters. It
 * destroys that projectile so the switch toggles only once per projectile.
 */
using UnityEngine;

public class Switch : MonoBehaviour
{
    GM sc;
    void Start()
    {
        sc = GameObject.Find("GM").GetComponent<GM>();
    }

    void Update()
    {

    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log(collision.gameObject.name);
        if(collision.tag == "Toranpu" || collision.tag == "Rokett")
        {
            sc.On *= -1;
            Destroy(collision.gameObject);
        }
    }
}
