/*
 * Main menu actions: fitting the window to the screen, playing, showing the cutscene and quitting.
 * Play sends first-time players through the cutscene, using a PlayerPrefs flag that ViewCutscene
 * sets.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuControl : MonoBehaviour
{
    private void Start()
    {
        // For example, a 1920x1080 screen gives min(12, 7) = 7, so the window becomes 1120x1008.
        int widthMultiplier = Screen.width/160;
        int heightMultiplier = Screen.height/144;

        int multiplier = Mathf.Min(heightMultiplier, widthMultiplier);
        Screen.SetResolution(160*multiplier, 144*multiplier, true);
    }
    public void ViewCutscene()
    {
        PlayerPrefs.SetInt("SeenCutscene", 1);
        SceneManager.LoadScene("Cutscene");
    }

    public void Play()
    {
        if (!PlayerPrefs.HasKey("SeenCutscene"))
        {
            ViewCutscene();
        }
        else
        {
            SceneManager.LoadScene("Game");
        }
    }

    public void Quit()
    {
        Application.Quit();
    }
}
