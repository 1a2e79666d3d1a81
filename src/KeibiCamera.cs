/*
 * Sweeps a camera back and forth around its starting angle and lets a click pause it for StopTime
 * seconds. Each frame Update turns it by Stop times Houkou times CameraSpeed degrees, so a pause
 * is simply Stop set to 0. OnClickCamera sets Stop and Click. Update then restarts the timers and,
 * once StopTime has passed, sets Stop back to 1 and reactivates the first two children of child 0.
 * BouhanHantei reads Stop to turn sight off during the pause.
 */
using UnityEngine;

public class KeibiCamera : MonoBehaviour
{
    [SerializeField] private bool CanStop = true;
    [SerializeField] private int Houkou = 1;
    [SerializeField] float CameraSpeed = 1;
    [SerializeField] bool Click;
    float time;
    [SerializeField] public int Stop = 1;
    [SerializeField] float StopTime = 6;
    [SerializeField] float Angle_Z;
    [SerializeField] float Max1;
    [SerializeField] float Max2;
    GameObject childCam;
    float TimeSinceClick = 11;

    void Start()
    {
        Angle_Z = transform.rotation.eulerAngles.z;
       
        childCam = transform.GetChild(0).gameObject;
        // Sweep spans ±45 degrees around the start angle, e.g. start 0 gives Max1 45 and Max2 315;
        // Update measures the angle upward from the start angle to compare with them.
        Max1 = Angle_Z + 45;
        Max2 = Angle_Z + 360 - 45;
        
    }

    void Update()
    {
        
        TimeSinceClick += Time.deltaTime;
        // This maps the euler angle into the range Angle_Z to Angle_Z + 360. With a start of 0,
        // the camera passes 45, and at a z of 46 Houkou becomes -1. Going the other way, the
        // reading wraps to 359 and falls, and at 314 Houkou becomes 1.
        float z = Angle_Z + (transform.rotation.eulerAngles.z - Angle_Z + 360) % 360;
        if(Click)
        {
            TimeSinceClick = 0;
            time = 0;
            Click = false;
        }
        if (time < StopTime)
        {
            time += Time.deltaTime;
        }
        else
        {
            Stop = 1;
            // Once the pause has run out, these children are reactivated every frame, not only at
            // the moment it ends.
            childCam.transform.GetChild(0).gameObject.SetActive(true);
            childCam.transform.GetChild(1).gameObject.SetActive(true);
        }

        if (z > Max1)
        {
            if(z < Max2-10)
            {
                Houkou = -1;
            }
           
        }
        if (z < Max2)
        {
            if(z > Max1 + 10)
            {
                Houkou = 1;
            }
           
        }
       // The turn is applied per frame and is not scaled by Time.deltaTime. CameraSpeed 1 at 60
       // frames per second gives 60 degrees per second.
       transform.Rotate(0, 0, Stop * Houkou * CameraSpeed);

    }
    
    public void OnClickCamera()
    {
        
        // TimeSinceClick starts at 11 and must exceed 15. The first click therefore works after
        // about 4 seconds, and each later one works 15 seconds after the previous click.
        if(CanStop && TimeSinceClick >15)
        {
        Click = true;
        Stop = 0;
        childCam.transform.GetChild(0).gameObject.SetActive(false);
        childCam.transform.GetChild(1).gameObject.SetActive(false);
        }
        
    }

}
