/*
 * Runs the days of the game. Each day sets a timer from timeInEachDay and places citizens, and
 * ContinueDay counts the timer down while it moves the fuse UI. Signatures arrive through
 * CollectSignatures and move the progress bar. When time runs out, ShowTitle fades in a title card
 * and waits for input. It then wins on the last day if the target is met, starts the next day with
 * a new random event if today's target is met, or loads the destruction scene. Setting Paused to
 * false restarts the countdown, and setting GameOver locks the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class GameProgress : MonoBehaviour
{
    [SerializeField] private Image barFill;
    [SerializeField] private PlayerControl player;
    [SerializeField] private CanvasGroup titleCard;
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private DialogueDatabase dialogue;
    [SerializeField] private TextMeshProUGUI titleInstruction;
    [SerializeField] private CitizenManager citizenManager;
    [SerializeField] private RectTransform barTextRT;
    [SerializeField] private TextMeshProUGUI barText;
    [SerializeField] private Animator bomb;
    [SerializeField] private Image fuse;
    [SerializeField] private RectTransform fuseSpark;
    [SerializeField] private CutsceneTextControl cutTextCont;
    /// <summary>
    /// A running total that is never reset, so each entry of signaturesNeededEachDay is a
    /// cumulative total, not a count for one day.
    /// </summary>
    private int signaturesCollected = 0;
    [SerializeField] private int totalDays;
    private float timeLeftInDay = 0;
    [SerializeField] private float[] timeInEachDay;
    /// <summary>
    /// Cumulative targets. Each entry must be larger than the one before, because AdjustProgressBar
    /// divides by the difference between neighbouring entries.
    /// </summary>
    [SerializeField] private int[] signaturesNeededEachDay;
    [SerializeField] private float titleFadeTime;
    [SerializeField] private Vector3 startPos;
    [SerializeField] private float timeSpeedWhenDone;
    public List<WorldEvent> currEvents;
    public enum WorldEvent { Coffee, StageFright, Fog, Parade, Rain, MAX}
    /// <summary>
    /// Starts at -1 so the first StartNewDay moves to day 0.
    /// </summary>
    private int currDay = -1;
    /// <summary>
    /// True while a ContinueDay coroutine is running; used so two countdowns never run together.
    /// </summary>
    private bool continueDayOngoing = false;
    private bool Paused
    {
        get
        {
            return m_paused;
        }
        set
        {
            // Setting Paused to false starts the countdown at once unless the game is over or one
            // is already running; setting it to true only lets the running loop exit.
            m_paused = value;
            if (!Paused && !GameOver && !continueDayOngoing)
            {
                StartCoroutine(ContinueDay());
            }
        }
    }
    private bool m_paused = false;
    private bool GameOver {
        get
        {
            return m_gameOver;
        }
        set
        {
            m_gameOver = value;
            if (GameOver)
            {
                titleInstruction.text = "Press escape to exit.";
                player.EndGame();
            }
        }
    }
    private bool m_gameOver = false;

    [Header("Event Specific")]
    [SerializeField] private float coffeeWalkSpeed;
    [SerializeField] private GameObject fog;

    private void Start()
    {
        StartNewDay();
    }

    private void Initialize()
    {
        currEvents = new List<WorldEvent>();
        currEvents.Capacity = totalDays;
    }

    private void StartNewDay()
    {
        if (currDay == totalDays || GameOver)
        {
            return;
        }

        currDay++;

        // Day 0 has no event and only creates the event list. Each later day adds one event.
        if (currDay != 0)
        {
            StartNewEvent();
        }
        else
        {
            Initialize();
        }

        if (currDay < totalDays)
        {
            timeLeftInDay = timeInEachDay[currDay];
            AdjustProgressBar();
            citizenManager.PlaceCitizens();

            // Only day 0 unpauses here. Later days unpause at the end of ShowTitle, after the
            // title card has faded out.
            if (currDay == 0)
            {
                Paused = false;
            }
        }

    }

    private void StartNewEvent()
    {
        // Rain and Parade last one day. Coffee, StageFright and Fog stay and build up. After these
        // removals Rain and Parade are always free again, so the loop below always finds an unused
        // event.
        if (currEvents.Contains(WorldEvent.Rain))
        {
            currEvents.Remove(WorldEvent.Rain);
        }

        if (currEvents.Contains(WorldEvent.Parade))
        {
            currEvents.Remove(WorldEvent.Parade);
        }

        WorldEvent newEvent;
        do
        {
            newEvent = (WorldEvent)UnityEngine.Random.Range(0, (int)WorldEvent.MAX);
        } while(currEvents.Contains(newEvent));
        currEvents.Add(newEvent);

        // The title card is still visible at this point, so this intro takes the place of the
        // end-of-day text until the player advances.
        titleText.text = dialogue.eventIntros[newEvent];
        // Only Coffee and Fog are applied here; Parade and Rain take effect through
        // CitizenManager's daily count.
        switch(newEvent)
        {
            case WorldEvent.Coffee:
                player.ChangeWalkSpeed(coffeeWalkSpeed);
                break;
            case WorldEvent.Fog:
                fog.SetActive(true);
                break;
        }
    }

    private IEnumerator ContinueDay()
    {
        continueDayOngoing = true;
        yield return null;

        while(!Paused && timeLeftInDay > 0 && !GameOver)
        {
            // Once today's target is met, the clock runs timeSpeedWhenDone times faster; for
            // example, with 3 the day loses three seconds for each real second.
            if (signaturesCollected < signaturesNeededEachDay[currDay])
            {
                timeLeftInDay -= Time.deltaTime;
            }
            else
            {
                timeLeftInDay -= Time.deltaTime * timeSpeedWhenDone;
            }
            // The fraction of the day left, rounded to hundredths. With 30 of 60 seconds left it
            // is 0.5, so the fuse is half full and the spark sits at x = -50; at zero the spark
            // reaches x = 0.
            float progress = timeLeftInDay / timeInEachDay[currDay];
            progress = Mathf.Round(progress*100)/100;
            fuse.fillAmount = progress;
            float fusePos = progress*-100;
            fuseSpark.localPosition = new Vector3(fusePos, fuseSpark.localPosition.y, 0);
            yield return null;
        }

        continueDayOngoing = false;
        // Only running out of time ends the day; a pause or a game over just stops the loop.
        if (timeLeftInDay <= 0)
        {
            EndDay();
        }
    }

    private void EndDay()
    {
        // Pausing lets the countdown loop exit, and the title sequence takes over from here.
        Paused = true;
        StartCoroutine(ShowTitle());
    }

    public void CollectSignatures(int count)
    {
        signaturesCollected += count;
        AdjustProgressBar();
    }

    private void AdjustProgressBar()
    {
        float progress;
        if (currDay == 0)
        {
            progress = (float)signaturesCollected/signaturesNeededEachDay[0];
        }
        else
        {
            // Fills only the part of the bar for today. With targets [10, 25] on day 1 and 16
            // collected, (16-10)/(25-10) = 0.4.
            progress = (float)(signaturesCollected-signaturesNeededEachDay[currDay-1])/(signaturesNeededEachDay[currDay]-signaturesNeededEachDay[currDay-1]);
        }
        progress = Mathf.Clamp(progress, 0f, 1f);
        barFill.fillAmount = progress;
        string barString = signaturesCollected.ToString() + "/" + signaturesNeededEachDay[currDay].ToString();
        // Text longer than four characters gets a space after the slash, so "10/25" becomes "10/
        // 25".
        if (barString.Length > 4)
        {
            barString = signaturesCollected.ToString() + "/ " + signaturesNeededEachDay[currDay].ToString();
        }
        barText.text = barString;
        // The label follows the fill height. At 0.4 the base is 40-50 = -10; at or below half it
        // is raised by its rounded preferred height plus 1, and above half it is lowered by 1.
        float textHeight = Mathf.Round(progress*100) - 50;
        if (progress <= 0.5f)
        {
            textHeight += Mathf.Round(barText.preferredHeight) + 1f;
        }
        else
        {
            textHeight--;
        }
        barTextRT.localPosition = Vector3.up * textHeight;
        // The bomb animation flag is true only when today's part of the bar is completely full.
        bomb.SetBool("MilestoneComplete", progress == 1);
    }

    private IEnumerator ShowTitle()
    {
        titleText.text = "End of day " + (currDay+1) + " / " + totalDays;
        player.CanWalk = false;
        float startTime = Time.time;
        while (Time.time < startTime + titleFadeTime)
        {
            float current = (Time.time-startTime)/titleFadeTime;
            titleCard.alpha = Mathf.Lerp(0f, 1f, current);
            yield return null;
        }
        titleCard.alpha = 1f;

        // Closes any open dialogue box before the player is moved back to the start.
        cutTextCont.ShowLine(CutsceneTextControl.Line.NONE);
        ResetPlayerPosition();

        // Waits for a press and then its release, so the same press is not seen by the next wait
        // on the key.
        yield return new WaitUntil(()=>Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.E));
        yield return new WaitUntil(()=>Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.E));



        ResetPlayerPosition();

        // Three outcomes: a win on the last day with enough signatures, the next day if today's
        // target is met, and a loss otherwise.
        if (currDay == totalDays-1 && signaturesCollected >= signaturesNeededEachDay[currDay])
        {
            WinGame();
            yield return new WaitUntil(()=>Input.GetKeyDown(KeyCode.Escape));
            SceneManager.LoadScene("Menu");
        }
        else if (signaturesCollected >= signaturesNeededEachDay[currDay])
        {
            StartNewDay();
        }
        else
        {
            LoseGame();
        }

        // Only the next-day path gets here with the game still running. A win waits for Escape and
        // goes to the menu, and a loss has already loaded another scene.
        if (!GameOver)
        {
            // The event intro stays on the card until the player presses and releases Space or E
            // again.
            yield return null;
            yield return new WaitUntil(()=>Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.E));
            startTime = Time.time;
            while (Time.time < startTime + titleFadeTime)
            {
                float current = (Time.time-startTime)/titleFadeTime;
                titleCard.alpha = Mathf.Lerp(1f, 0f, current);
                yield return null;
            }
            titleCard.alpha = 0f;
            player.CanWalk = true;
            Paused = false;
            // The Paused setter has just started ContinueDay, which sets continueDayOngoing before
            // its first yield, so this only starts a countdown if the setter did not.
            if (!continueDayOngoing)
            {
                StartCoroutine(ContinueDay());
            }
        }
    }

    private void ResetPlayerPosition()
    {
        // Reset player
        player.transform.position = startPos;
        player.CloseInteractionUI();
        player.RecenterCamera();
    }

    private void WinGame()
    {
        GameOver = true;
        titleText.text = "Congratulations! The people have voted, and the Opera House stays!";
    }

    private void LoseGame()
    {
        GameOver = true;
        SceneManager.LoadScene("OperaDestruction");
    }
}
