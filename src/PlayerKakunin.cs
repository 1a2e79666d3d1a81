/*
 * Detects the Player for the parent Keibi. While the Player is inside this trigger, it raycasts on
 * layer mask 1 for up to 10 units from the guard toward the Player and stores the offset in
 * posDelta for aiming. It sets PlayerHakken only when the Player is the first collider hit, and
 * leaving the trigger clears it.
 */
using UnityEngine;

public class PlayerKakunin : MonoBehaviour
{
    [SerializeField]public Vector2 posDelta;
    Keibi sc;
     void Start()
    {
        sc = transform.parent.gameObject.GetComponent<Keibi>();
    }

    void Update()
    {

    }
    void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            GameObject Keibi = transform.parent.gameObject;
            // posDelta updates whenever the Player is inside, even if a wall blocks the ray. A
            // blocked ray does not clear PlayerHakken; only leaving the trigger does.
            posDelta = other.transform.position - Keibi.transform.position;
            Ray2D ray = new Ray2D(Keibi.transform.position, posDelta);
            int layerMask = 1;
            float dis = 10f;
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, dis, layerMask);
            if(hit.collider != null && hit.collider.tag == "Player")
            {
                sc = Keibi.GetComponent<Keibi>();
                sc.PlayerHakken = true;
            }
            Debug.DrawRay(ray.origin, ray.direction * 3.5f, Color.green);
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if(other.tag == "Player")
        {
            if (sc.PlayerHakken)
            {
                sc.PlayerHakken = false;
            }
           
        }
        
    }
}
