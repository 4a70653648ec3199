/*
 * Starts the opening dialogue at Cutscene0 on this object's CutsceneTextControl.
 */
using UnityEngine;

public class OpeningCutsceneManager : MonoBehaviour
{
    private void Start()
    {
        GetComponent<CutsceneTextControl>().ShowLine(CutsceneTextControl.Line.Cutscene0);
    }
}
