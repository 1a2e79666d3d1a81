/*
 * Handles the title-screen buttons: OnClickStart loads the main scene, and OnClickSetumei shows
 * Image until the next left mouse press.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class TitleGM : MonoBehaviour
{
    public GameObject Image;
    void Start()
    {
        
    }

    void Update()
    {
        
    }
    public void OnClickStart()
    {
        SceneManager.LoadScene("main");
    }

   public void OnClickSetumei()
    {
        StartCoroutine("Se");
    }
    IEnumerator Se()
    {
        Image.SetActive(true);
        yield return new WaitUntil(() => Input.GetMouseButtonDown(0));
        Image.SetActive(false);
    }
}
