/*
 * Turns a guard a quarter turn every TurnInterval seconds and fires at the Player while it is
 * spotted. AnimCount cycles from 1 to 4 and picks the animator flags and scale flips for each
 * facing. The child Eye rotates 90 degrees at each step, so its sight trigger follows the guard.
 * PlayerKakunin on that Eye sets PlayerHakken, and while it is true a GunBall is spawned every
 * GunInterval seconds, aimed along the Eye's posDelta.
 */
using UnityEngine;

public class Keibi : MonoBehaviour
{
    [SerializeField] float TurnInterval = 3;
    [SerializeField] float GunInterval = 2;
    float time;
    public GameObject GunBallPre;
    private int AnimCount = 1;
    [SerializeField]public bool PlayerHakken = false;
    float Guntime;

    Animator anim;
    GunBall sc1;
    PlayerKakunin sc2;

    
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        time += Time.deltaTime;

        // Child 0 must be the Eye that holds PlayerKakunin.
        GameObject Eye = transform.GetChild(0).gameObject;
        
        // The animator flags and scales are rewritten every frame for the current facing, not only
        // when the guard turns.
        switch(AnimCount)
        {

            case 1:
                anim.SetBool("Pfront", true);
                anim.SetBool("Pside", false);
                Eye.transform.localScale = new Vector3(1, 1, 1);
                gameObject.transform.localScale = new Vector3(1, 1, 1);
                break;
            case 2:
                anim.SetBool("Pside", true);
                anim.SetBool("Pfront", false);
                // Facing 2 is the only one that mirrors the body on X and the Eye on Y.
                Eye.transform.localScale = new Vector3(1, -1, 1);
                this.gameObject.transform.localScale = new Vector3(-1, 1, 1);
                break;
            case 3:
                anim.SetBool("Pback", true);
                anim.SetBool("Pside", false);
                Eye.transform.localScale = new Vector3(1, 1, 1);
                this.gameObject.transform.localScale = new Vector3(1, 1, 1);
                break;
            case 4:
                anim.SetBool("Pside", true);
                anim.SetBool("Pback", false);
                Eye.transform.localScale = new Vector3(1, 1, 1);
                this.gameObject.transform.localScale = new Vector3(1, 1, 1);
                break;
        }

        // With TurnInterval 3, the facings go 1, 2, 3, 4 at 0, 3, 6 and 9 seconds and return to 1
        // at 12 seconds. By then the Eye has turned a full 360 degrees.
        if(time > TurnInterval)
        {
            time = 0;
            Eye.transform.Rotate(0, 0, 90);
            if (AnimCount < 4)
            {
                AnimCount += 1;
            }
            else
            {
                AnimCount = 1;
            }
        }

       if(PlayerHakken)
        {
            // Guntime keeps its value when PlayerHakken turns false, so a guard that spots the
            // Player again can fire sooner than GunInterval.
            Guntime += Time.deltaTime;
            if(Guntime > GunInterval)
            {
                GameObject ball = Instantiate(GunBallPre, this.transform.position , Quaternion.identity);
                sc1 = ball.GetComponent<GunBall>();
                sc2 = Eye.GetComponent<PlayerKakunin>();
                // The shot copies the offset from the Eye's latest OnTriggerStay2D, so it aims
                // where the Player was at that moment.
                sc1.PosDelta = sc2.posDelta;
                Guntime = 0;
            }
        }
    }
}
