/*
 * Sets GM.Miss when the camera above this object sees the Player. While the Player stays in the
 * trigger and the grandparent KeibiCamera is not paused, it checks that the Player lies within
 * SightAngle of this object's up direction. It then raycasts from the camera on layer mask 1 and
 * sets Miss only if the first collider hit is the Player, so walls on that layer block sight.
 */
using UnityEngine;

public class BouhanHantei : MonoBehaviour
{
    KeibiCamera script;
    GM script2;
    [SerializeField] float SightAngle = 110f;
    GameObject Cam;
    [SerializeField] Vector2 posDelta;

    void Start()
    {
        // The KeibiCamera must be on the grandparent object, which also supplies the ray origin.
        Cam = transform.parent.parent.gameObject;
        script = Cam.GetComponent<KeibiCamera>();
        script2 = GameObject.Find("GM").GetComponent<GM>();
    }

    void Update()
    {

    }
    void OnTriggerStay2D(Collider2D other)
    {
        // Stop is 0 while a click has paused the KeibiCamera, and sight is off for that time.
        if(script.Stop != 0)
        {
            if (other.tag == "Player")
            {
                posDelta = other.transform.position - Cam.transform.position;

                // Vector2.Angle is unsigned (0 to 180), so the default of 110 accepts up to 110
                // degrees either side of up. A Player straight to the side at 90 degrees still
                // counts.
                if (Vector2.Angle(transform.up, posDelta) < SightAngle)
                {
                    Ray2D ray = new Ray2D(Cam.transform.position, posDelta);
                    int layerMask = 1;
                    float dis = 10f;
                    RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, dis, layerMask);
                    // hit.collider is null when nothing on Default lies within 10 units: nothing is
                    // seen then.
                    if (hit.collider == null)
                    {
                        return;
                    }
                    if(hit.collider.tag == "Player")
                    {
                        script2.Miss = true;
                    }
                    Debug.DrawRay(ray.origin, ray.direction * 3.5f, Color.green);
                    Debug.Log(hit.collider.gameObject.name);
                }
            }

        }
    }
}
