/*
 * Makes a hidden laser hit whatever is first in line from its parent. When the Player or a Tranpu
 * enters the trigger, it raycasts on layer mask 1 for up to 100 units from the parent toward it.
 * It destroys a Tranpu that is the first hit, and sets GM.Miss when the first hit is the Player.
 */
using UnityEngine;

public class Lazer : MonoBehaviour
{
    GM sc;
    GameObject Laz;
    [SerializeField] Vector2 posDelta;
    void Start()
    {
        sc = GameObject.Find("GM").GetComponent<GM>();
        Laz = transform.parent.gameObject;
    }

    void Update()
    {

    }
    void OnTriggerEnter2D(Collider2D other)
    {
            if (other.tag == "Player" || other.tag == "Toranpu")
            {
                posDelta = other.transform.position - Laz.transform.position;
                Ray2D ray = new Ray2D(Laz.transform.position, posDelta);
                int layerMask = 1;
                float dis = 100f;
                RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction,dis,layerMask);
                // The first collider on the ray decides the outcome, so a Default-layer wall
                // between the parent and the Player protects the Player.
                if(hit.collider.gameObject.tag == "Toranpu")
                {
                Destroy(hit.collider.gameObject);
                }
                 if(hit.collider.gameObject.tag == "Player")
                {
                sc.Miss = true;
                }
                Debug.DrawRay(ray.origin, ray.direction * 12f, Color.green);
                Debug.Log(hit.collider.gameObject.name);
         
        }
        
    }

}
