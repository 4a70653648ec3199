/*
 * Shows the current screen size in pixels on this object's text every frame, such as "(1920,
 * 1080)".
 */
using UnityEngine;
using TMPro;

public class ScreenSizeDebug : MonoBehaviour
{
    private TextMeshProUGUI text;
    void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        text.text = string.Format("({0}, {1})", Screen.width, Screen.height);
    }
}
