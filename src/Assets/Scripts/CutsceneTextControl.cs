/*
 * Shows dialogue one line at a time in a text box. Lines are enum values, and Start maps each one
 * to its text, the line that follows it and, for cutscene lines, a portrait; the text comes from
 * inspector arrays. ShowLine shows a line, stops the player from walking and starts a coroutine.
 * That coroutine waits for Space or E and then shows the next line. NONE closes the box, group
 * values such as Correct show a random member, and LOADGAMESCENE loads the Game scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class CutsceneTextControl : MonoBehaviour
{
    /// <summary>
    /// Member order matters. PopulateDictionaries addresses lines as Correct1 + i, and ShowLine
    /// draws random ranges from the first to the last member of a group. Each group must therefore
    /// stay contiguous, with its group value (Correct, Repeat, CorrInf, Cutscene) directly after
    /// it.
    /// </summary>
    public enum Line {
        NotHistory, NotPolitics, NotTourism, NotCulture,
        Correct1, Correct2, Correct3, Correct,
        Repeat1, Repeat2, Repeat3, Repeat4, Repeat,
        CorrInf1, CorrInf2, CorrInf3, CorrInf,
        Cutscene0, Cutscene1, Cutscene2, Cutscene3, Cutscene4, Cutscene5, Cutscene6, Cutscene7, Cutscene8, Cutscene9, Cutscene10, Cutscene11, Cutscene12, Cutscene13, Cutscene14, Cutscene15, Cutscene16, Cutscene17, Cutscene,
        LOADGAMESCENE,
        NONE
    };

    public enum Portrait { Charlie, Vitoria, NpcMad, NpcSad};

    private Dictionary<Line, string> dialogue;
    private Dictionary<Line, Line> nextLines;
    private Dictionary<Line, Portrait> lineToPortrait;
    private Dictionary<Portrait, Sprite> portraitSprites;

    [SerializeField] private GameObject textBox;
    [SerializeField] private TextMeshProUGUI textObj;
    [SerializeField] private PlayerControl player;
    [SerializeField] private Image portraitImg;
    /// <summary>
    /// The line queued by the last shown line, which WaitForAdvancement shows once the player
    /// advances.
    /// </summary>
    private Line nextLine;

    [SerializeField] private string notHistory;
    [SerializeField] private string notPolitics;
    [SerializeField] private string notTourism;
    [SerializeField] private string notCulture;
    [SerializeField] private string[] correctResponse;
    [SerializeField] private string[] alreadyTalked;
    [SerializeField] private string[] correctInfluencer;
    [SerializeField] private string[] openingCutscene;
    [SerializeField] private Portrait[] openingPortraits;
    [SerializeField] private Sprite vitoriaPortrait;
    [SerializeField] private Sprite charliePortrait;
    [SerializeField] private Sprite npcMadPortrait;
    [SerializeField] private Sprite npcSadPortrait;

    private void Start()
    {
        PopulateDictionaries();
    }

    private void PopulateDictionaries()
    {
        dialogue = new Dictionary<Line, string>
        {
            [Line.NotCulture] = notCulture,
            [Line.NotHistory] = notHistory,
            [Line.NotPolitics] = notPolitics,
            [Line.NotTourism] = notTourism
        };

        nextLines = new Dictionary<Line, Line>
        {
            [Line.NotCulture] = Line.NONE,
            [Line.NotHistory] = Line.NONE,
            [Line.NotPolitics] = Line.NONE,
            [Line.NotTourism] = Line.NONE,
            [Line.NONE] = Line.NONE,
        };

        // Only cutscene lines get a portrait entry below, so the portrait lookup in ShowLine finds
        // an entry only for them.
        lineToPortrait = new Dictionary<Line, Portrait>();

        portraitSprites = new Dictionary<Portrait, Sprite>
        {
            [Portrait.Charlie] = charliePortrait,
            [Portrait.NpcMad] = npcMadPortrait,
            [Portrait.NpcSad] = npcSadPortrait,
            [Portrait.Vitoria] = vitoriaPortrait,
        };

        // These loops need correctResponse and correctInfluencer to have at least 3 entries,
        // alreadyTalked at least 4, and openingCutscene and openingPortraits at least 18.
        for (int i = 0; i < 3; i++)
        {
            dialogue[Line.Correct1 + i] = correctResponse[i];
            nextLines[Line.Correct1 + i] = Line.NONE;
        }

        for (int i = 0; i < 4; i++)
        {
            dialogue[Line.Repeat1 + i] = alreadyTalked[i];
            nextLines[Line.Repeat1 + i] = Line.NONE;
        }

        for (int i = 0; i < 3; i++)
        {
            dialogue[Line.CorrInf1 + i] = correctInfluencer[i];
            nextLines[Line.CorrInf1 + i] = Line.NONE;
        }

        for (int i = 0; i < 18; i++)
        {
            dialogue[Line.Cutscene0 + i] = openingCutscene[i];
            // Each cutscene line points to the next one. For i = 17 this gives Line.Cutscene,
            // which the next statement replaces so that the final line goes to LOADGAMESCENE.
            nextLines[Line.Cutscene0 + i] = Line.Cutscene0 + i + 1;
            lineToPortrait[Line.Cutscene0 + i] = openingPortraits[i];
        }
        nextLines[Line.Cutscene17] = Line.LOADGAMESCENE;
    }

    public void ShowLine(Line currLine)
    {
        switch (currLine)
        {
            // Ends a chain. Walking is restored only when a player is assigned; without one, only
            // the box closes.
            case Line.NONE:
                if (player)
                {
                    player.CanWalk = true;
                }
                textBox.gameObject.SetActive(false);
                break;
            case Line.Correct:
                // The int overload of Random.Range excludes its maximum, so the +1 includes
                // Correct3 among the three possible picks.
                ShowLine((Line)Random.Range((int)Line.Correct1, (int)Line.Correct3 + 1));
                break;
            case Line.Repeat:
                ShowLine((Line)Random.Range((int)Line.Repeat1, (int)Line.Repeat4 + 1));
                break;
            case Line.CorrInf:
                ShowLine((Line)Random.Range((int)Line.CorrInf1, (int)Line.CorrInf3 + 1));
                break;
            case Line.LOADGAMESCENE:
                SceneManager.LoadScene("Game");
                break;
            default:
                if (player)
                {
                    player.CanWalk = false;
                }
                // Group values and NONE never reach this case, so only lines with entries in
                // nextLines and dialogue are looked up here.
                nextLine = nextLines[currLine];
                textObj.text = dialogue[currLine];
                textBox.gameObject.SetActive(true);
                if (portraitImg)
                {
                    portraitImg.sprite = portraitSprites[lineToPortrait[currLine]];
                }
                StartCoroutine(WaitForAdvancement());
                break;
        }
    }

    private IEnumerator WaitForAdvancement()
    {
        // Waiting one frame first means the key press that showed this line, which still counts as
        // GetKeyDown this frame, does not skip it at once.
        yield return null;
        yield return new WaitUntil(()=>Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.E));
        ShowLine(nextLine);
    }
}
