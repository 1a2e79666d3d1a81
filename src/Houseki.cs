/*
 * Ends a stage when the Player touches it: it sets GM.Clear, advances GM.Stage and destroys itself
 * so the stage counts only once.
 */
using UnityEngine;

public class Houseki : MonoBehaviour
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
        if(collision.tag == "Player")
        {
            sc.Clear = true;
            sc.Stage++;
            Destroy(this.gameObject);
        }
    }
}
