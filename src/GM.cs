/*
 * Runs the stage loop: it announces a stage, swaps the two wall sets and resets after a clear or a
 * miss. Houseki sets Clear and advances Stage, the sight, shot and laser scripts set Miss, Switch
 * flips On, and the popup button sets OK through OnClick. Update turns a flag into one StageStart
 * coroutine, which shows the result and waits for OK. It then reactivates enemies and breakable
 * walls, refills the Player and places it at the spawn child for the current Stage. After a clear
 * it also moves the camera up and runs Yokoku for the next stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GM : MonoBehaviour
{
    public Text NokoriT;
    public Text KekkaText;
    public GameObject SponePoint;
    public GameObject Camera;
    public GameObject Player;
    public GameObject Pop;
    public GameObject YOKOKU;
    public GameObject Green;
    public Text YokokuText;
    public Text RokettText;
    public GameObject Hint;
    public Text HintText;

    public GameObject[] Open1;
    public GameObject[] Open2;
    /// <summary>
    /// Police and CrashKabe are captured once in Start while they are active.
    /// FindGameObjectsWithTag skips inactive objects, so these arrays are what let StageStart bring
    /// back the ones that Tranpu or Rokett turned off.
    /// </summary>
    GameObject[] Police;
    GameObject[] CrashKabe;
    Player script1;

    /// <summary>
    /// On is either 1 or -1. A value of 1 shows Op1 objects and hides Op2, and -1 does the reverse.
    /// Switch multiplies it by -1 and StageStart sets it back to 1.
    /// </summary>
    public int On = 1;
    string Kekka = "";
    string StageT = "";
    /// <summary>
    /// Stage is the zero-based index into the SponePoint children and the Yokoku cases. Houseki
    /// increments it, and 10 means the last stage is done.
    /// </summary>
    public int Stage = 0;
    public bool Clear = false;
    public bool Miss = false;
    public bool OK = false;
    void Start()
    {
        Police = GameObject.FindGameObjectsWithTag("Police");
        CrashKabe = GameObject.FindGameObjectsWithTag("CrashKabe");
        script1 = GameObject.Find("Player").GetComponent<Player>();
        Open1 = GameObject.FindGameObjectsWithTag("Op1");
        Open2 = GameObject.FindGameObjectsWithTag("Op2");
        StartCoroutine("Yokoku");
    }

    void Update()
    {
        NokoriT.text = "トランプ残り" + script1.NokoriTranpu + "枚";
        // Clear stays true until StageStart finishes; the open popup keeps another from starting
        // while it waits.
        if (Clear && !Pop.activeSelf)
        {
            if(Stage == 10)
            {
                Kekka = "All Stage Clear!!";
            }
            else
            {
                Kekka = "All Clear!! Next??";
            }
            StartCoroutine("StageStart");
        }
        else if ((Miss || Input.GetKeyDown(KeyCode.J)) && !Pop.activeSelf)
        {
            Green.SetActive(false);
            script1.Wait = true;
            script1.Wait1 = true;
            Player.SetActive(false);
            Kekka = "Miss..ReTry??";
            StartCoroutine("StageStart");
        }

        // This runs every frame, so while On holds a value it overrides any Op1 or Op2 object that
        // was switched on or off elsewhere.
        if(On == 1)
        {
            for (int i = 0; i < Open1.Length; i++)
            {
                Open1[i].SetActive(true);
            }
            for (int i = 0; i < Open2.Length; i++)
            {
                Open2[i].SetActive(false);
            }
        }
        if(On == -1)
        {
            for (int i = 0; i < Open2.Length; i++)
            {
                Open2[i].SetActive(true);
            }
            for (int i = 0; i < Open1.Length; i++)
            {
                Open1[i].SetActive(false);
            }
        }

        // The rocket label shows for Stage 5, 6, 7 and 9 upward, which matches the rocket rule in
        // Player.
        if(Stage >4 && Stage != 8)
        {
            RokettText.enabled = true;
        }
        else
        {
            RokettText.enabled = false;
        }

        if(Input.GetKeyDown(KeyCode.H))
        {
            Hint.SetActive(true);
        }
    }

    IEnumerator StageStart()
    {
        KekkaText.text = Kekka;
        Pop.SetActive(true);
        yield return new WaitUntil(() => OK );
        KekkaText.text = "";
        Pop.SetActive(false);
        // Clear is still true at this point, so only a cleared stage moves the camera up 20 units.
        // It then announces the next Stage, which Houseki has already incremented.
        if(Clear)
        {
            Camera.transform.Translate(0, 20, 0);
            StartCoroutine("Yokoku");
        }
        for(int i = 0; i < Police.Length; i++)
        {
            Police[i].SetActive(true);
        }
        for (int i = 0; i < CrashKabe.Length; i++)
        {
            CrashKabe[i].SetActive(true);
        }
        Miss = false;
        Clear = false;
        // OK is cleared so that the next popup waits for a new button press.
        OK = false;
        On = 1;
        // This refills the count to 13 on every restart, whatever count Player was serialized
        // with.
        script1.NokoriTranpu = 13;
        Player.SetActive(true);
        // Stage indexes the SponePoint children. For example, after clearing stage index 2 the
        // Player appears at child 3.
        Player.transform.position = SponePoint.transform.GetChild(Stage).position;
      
    }
    IEnumerator Yokoku()
    {
        // Stage picks the numeral and hint to show. A Stage outside 0 to 9 keeps the previous
        // StageT and hint text.
        switch (Stage)
        {
            case 0:
                StageT = "I";
                HintText.text = "赤色のカメラはクリックで停止できない。\nSPACEキーでトランプを撃てる。";
                break;
            case 1:
                StageT = "II";
                HintText.text = "灰色の壁はトランプで壊すことができる。";
                break;
            case 2:
                StageT = "III";
                HintText.text = "紫のスイッチを押すと赤と青の壁が反転する。";
                break;
            case 3:
                StageT = "IV";
                HintText.text = "GreenGogleを使うと。。。？";
                break;
            case 4:
                StageT = "V";
                HintText.text = "スイッチはトランプで時間をあけて押せる。";
                break;
            case 5:
                StageT = "VI";
                HintText.text = "GreenGogleを使うと。。？\nそしてClover RocketはWASDで操作できる。";
                break;
            case 6:
                StageT = "VII";
                HintText.text = "CloverRocketなら角があっても\nスイッチを押せる。";
                break;
            case 7:
                StageT = "VIII";
                HintText.text = "GreenGogleを使うと。。。？";
                break;
            case 8:
                StageT = "IX";
                HintText.text = "オレンジの壁は往復して動く。";
                break;
            case 9:
                StageT = "X";
                HintText.text = "黄色の線は連鎖して壊れる。\n今までのすべてを使おう。";
                break;
        }

        YOKOKU.SetActive(true);
        YokokuText.text = StageT;
        yield return new WaitUntil(() => Input.GetMouseButtonDown(0));
        YOKOKU.SetActive(false);
        YokokuText.text = "";
    }
    public void OnClick()
    {
        OK = true;
        // After the last stage, confirming loads the title scene instead of continuing.
        if(Stage == 10)
        {
            SceneManager.LoadScene("title");
            Stage = 0;
        }
    }
    public void Quit()
    {
        SceneManager.LoadScene("title");
    }
    public void HintOK()
    {
        Hint.SetActive(false);
    }
}
