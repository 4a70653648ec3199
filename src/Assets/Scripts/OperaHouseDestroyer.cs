/*
 * Plays the loss sequence. The camera rises linearly from y 0 to finalCamY over camRiseTime, with
 * its height rounded to hundredths. Then it triggers the Destroy animation and waits until layer 0
 * of the animator is in the Gone state. Finally it fades in the end card and returns to the Menu
 * scene when Escape is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class OperaHouseDestroyer : MonoBehaviour
{
    [SerializeField] private Transform cam;
    [SerializeField] private Animator vfx;
    [SerializeField] private CanvasGroup endCard;
    [SerializeField] private float camRiseTime;
    [SerializeField] private float finalCamY;
    [SerializeField] private float endCardFadeTime;
    private void Start()
    {
        StartCoroutine(DestroyOperaHouse());
    }

    private IEnumerator DestroyOperaHouse()
    {
        float startTime = Time.time;
        while (Time.time < startTime + camRiseTime)
        {
            float newCam = finalCamY * (Time.time-startTime)/camRiseTime;
            newCam = Mathf.Round(newCam*100)/100;
            cam.position = new Vector3(0, newCam, -10);
            yield return null;
        }
        // Snaps to the exact final height, because the loop's last frame ends just short of
        // camRiseTime.
        cam.position = new Vector3(0, finalCamY, -10);

        yield return null;
        vfx.SetTrigger("Destroy");
        yield return new WaitUntil(()=>vfx.GetCurrentAnimatorStateInfo(0).IsName("Gone"));

        yield return null;
        startTime = Time.time;
        while (Time.time < startTime + endCardFadeTime)
        {
            endCard.alpha = (Time.time-startTime)/endCardFadeTime;
            yield return null;
        }
        endCard.alpha = 1;

        yield return new WaitUntil(()=>Input.GetKeyDown(KeyCode.Escape));
        SceneManager.LoadScene("Menu");
    }
}
