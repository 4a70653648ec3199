/*
 * Moves the player on the X/Z plane from keyboard input and runs the conversation with the nearest
 * citizen. Starting in Start, a Walk coroutine polls keys each frame, sets the Rigidbody velocity,
 * clamps position to the bounds and drives the sprite animator. Pressing E or Space in that loop
 * calls TalkToCitizen, which stops walking, shuffles and fills the talk UI, and stores the citizen
 * in talkingTo. GetCitizenResult or CloseInteractionUI ends the conversation and clears talkingTo,
 * so GetCitizenResult must come after TalkToCitizen. EndGame sets gameOver, after which CanWalk
 * stays false.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerControl : MonoBehaviour
{
    private bool m_canWalk;
    public bool CanWalk
    {
        get { return m_canWalk; }
        // Every assignment while the game is running starts a new Walk coroutine; once gameOver is
        // set, the value is forced to false and no coroutine starts.
        set 
        {
            if (gameOver)
            {
                m_canWalk = false;
            }
            else
            {
                m_canWalk = value;
                StartCoroutine(Walk());
            }
        }
    }
    private bool gameOver;


    Rigidbody rb;
    [SerializeField] private GameProgress progress;
    [SerializeField] private GameObject talkUI;
    [SerializeField] private RectTransform[] optionButtons;
    /// <summary>
    /// Original local positions of the option buttons, used as the fixed slots that
    /// ShuffleDialogueButtons deals out; index i matches optionButtons[i].
    /// </summary>
    Vector3[] buttonPositions;
    [SerializeField] private TextMeshProUGUI npcText;
    [SerializeField] private DialogueDatabase dialogue;
    [SerializeField] private Animator playerSprite;

    /// <summary>
    /// Same order as optionButtons, filled in Start from each button's StageFrightSimulator.
    /// </summary>
    StageFrightSimulator[] buttonShakers;

    [SerializeField] private CutsceneTextControl cutsceneText;


    

    [SerializeField] private float walkSpeed;
    [SerializeField] private float minX, maxX, minZ, maxZ;
    /// <summary>
    /// Set only while a conversation is open; GetCitizenResult reads it, so it must not be null
    /// there.
    /// </summary>
    private Citizen talkingTo;


    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        buttonPositions = new Vector3[optionButtons.Length];
        buttonShakers = new StageFrightSimulator[optionButtons.Length];
        for (int i = 0; i < optionButtons.Length; i++)
        {
            buttonPositions[i] = optionButtons[i].localPosition;
            buttonShakers[i] = optionButtons[i].GetComponent<StageFrightSimulator>();
        }
        
        talkUI.SetActive(false);
        CanWalk = true;
    }
    
    
    
    IEnumerator Walk()
    {
        // StartCoroutine runs up to the first yield at once, so skipping a frame keeps this loop
        // from reading key presses from the frame that set CanWalk.
        yield return null;
        while (CanWalk)
        {
            Vector3 newVelo = Vector3.zero;
            
            if (Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown(KeyCode.Space))
            {
                TalkToCitizen();
            }

            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
            {
                newVelo += Vector3.left;
            }
            if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
            {
                newVelo += Vector3.right;
            }
            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
            {
                newVelo += Vector3.forward;
            }
            if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
            {
                newVelo += Vector3.back;
            }

            // Normalising keeps diagonal speed equal to straight speed, and opposite keys cancel
            // to zero.
            newVelo = newVelo.normalized * walkSpeed;
            rb.velocity = newVelo;
            
            if (newVelo.x != 0 || newVelo.z != 0)
            {
                // Clamps the current position, so movement past a bound is undone at the start of
                // the next moving frame.
                float x = Mathf.Clamp(transform.position.x, minX, maxX);
                float y = transform.position.y;
                float z = Mathf.Clamp(transform.position.z, minZ, maxZ);
                transform.position = new Vector3(x, y, z);
                RecenterCamera();

                playerSprite.SetBool("walking", true);
                AnimateDirection(newVelo);
            }
            else
            {
                playerSprite.SetBool("walking", false);
            }
            yield return null;
        }
        // Runs after CanWalk turns false, so the player stops and the idle animation plays during
        // a conversation.
        playerSprite.SetBool("walking", false);
        rb.velocity = Vector3.zero;
    }

    public void RecenterCamera()
    {
        float pixelSize = 0.01f;
        // Snaps to a 0.01 grid, e.g. x = 1.234 gives Round(123.4) = 123, so x = 1.23.
        float x = Mathf.Round(transform.position.x / pixelSize) * pixelSize;
        float z = Mathf.Round(transform.position.z / pixelSize) * pixelSize;

        // The sprite's y is derived from -z, so sprites further back sit higher on screen.
        playerSprite.transform.position = new Vector3(x, -z + 0.07f, z);

    }

    void AnimateDirection(Vector3 velo)
    {
        //setting the direction it should be facing
        if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
        {
            playerSprite.SetInteger("dir", (int)Direction.Down);
        }
        else if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            playerSprite.SetInteger("dir", (int)Direction.Left);
        }
        else if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
        {
            playerSprite.SetInteger("dir", (int)Direction.Right);
        }
        else if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
        {
            playerSprite.SetInteger("dir", (int)Direction.Up);
        }
        int direction = playerSprite.GetInteger("dir");


        //switching the animation if the player lets go of a key but another key is pressed
        if ((Input.GetKeyUp(KeyCode.S) || Input.GetKeyUp(KeyCode.DownArrow)) && direction == (int)Direction.Down || 
            ((Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.LeftArrow)) && direction == (int)Direction.Left ||
            ((Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.RightArrow)) && direction == (int)Direction.Right ||
            (Input.GetKeyUp(KeyCode.W) || Input.GetKeyUp(KeyCode.UpArrow)) && direction == (int)Direction.Up)))
        {
            // Releasing the key that sets the current facing switches to a key still held, read
            // from the velocity with priority down, left, right, up.
            if (velo.z < 0)
            {
                playerSprite.SetInteger("dir", (int)Direction.Down);
            }
            else if (velo.x < 0)
            {
                playerSprite.SetInteger("dir", (int)Direction.Left);
            }
            else if (velo.x > 0)
            {
                playerSprite.SetInteger("dir", (int)Direction.Right);
            }
            else if (velo.z > 0)
            {
                playerSprite.SetInteger("dir", (int)Direction.Up);
            }
        }
    }
    
    
    
    

    // Keeping this in PlayerControl since the player will be responsible for most of it anyway
    void TalkToCitizen()
    {
        Citizen other = NearbyCitizensRecord.GetNearestCitizen();
        // No citizen in range means the key press does nothing.
        if (!other)
        {
            return;
        }

        if (other.alreadyVoted)
        {
            cutsceneText.ShowLine(CutsceneTextControl.Line.Repeat);
            return;
        }
        
        // Setting this to false ends the Walk loop after the current frame, which zeroes velocity.
        CanWalk = false;
        talkingTo = other;

        //setup talk ui
        ShuffleDialogueButtons();

        npcText.text = ChooseOpener();

        talkUI.SetActive(true);

        if (progress.currEvents.Contains(GameProgress.WorldEvent.StageFright))
        {
            ShakeButtons(true);
        }
    }

    void ShuffleDialogueButtons()
    {
        List<RectTransform> randomPos = optionButtons.ToList();
        while (randomPos.Count > 0)
        {
            int i = Random.Range(0, randomPos.Count);

            // Each pass moves a random remaining button to the slot at the current count and
            // removes it, so every slot is used once and the result is a random permutation.
            randomPos[i].localPosition = buttonPositions[randomPos.Count-1];

            randomPos.RemoveAt(i);
        }
    }

    string ChooseOpener()
    {
        // Picks a random opener from the list for the citizen's passion; an empty list would make
        // the index out of range.
        string[] options = dialogue.openingLines[talkingTo.passion];
        int i = Random.Range(0, options.Length);
        return options[i];
    }

    void ShakeButtons(bool isShaking)
    {
        // Each button handles repeated calls itself: Shake does nothing if already shaking,
        // EndShake only restores the position if shaking.
        foreach (StageFrightSimulator script in buttonShakers)
        {
            if (isShaking)
            {
                script.Shake();
            }
            else
            {
                script.EndShake();
            }
        }
    }








    //outside interactions


    //should be called externally
    public void GetCitizenResult(int choice)
    {
        // The choice is the button's passion index; a match collects the citizen's influence as
        // signatures.
        bool good = choice == (int)talkingTo.passion;
        if (good)
        {
            progress.CollectSignatures(talkingTo.influence);
        }
        // Marked whether right or wrong, so later attempts show the Repeat line.
        talkingTo.alreadyVoted = true;

        if (good)
        {
            if (talkingTo.influence == 1)
            {
                cutsceneText.ShowLine(CutsceneTextControl.Line.Correct);
            }
            else
            {
                cutsceneText.ShowLine(CutsceneTextControl.Line.CorrInf);
            }
        }
        else
        {
            // A wrong choice whose value is not a listed passion shows no line.
            switch ((Citizen.Passion)choice)
            {
                case Citizen.Passion.Culture:
                    cutsceneText.ShowLine(CutsceneTextControl.Line.NotCulture);
                    break;
                case Citizen.Passion.Old:
                    cutsceneText.ShowLine(CutsceneTextControl.Line.NotHistory);
                    break;
                case Citizen.Passion.Politics:
                    cutsceneText.ShowLine(CutsceneTextControl.Line.NotPolitics);
                    break;
                case Citizen.Passion.Tourism:
                    cutsceneText.ShowLine(CutsceneTextControl.Line.NotTourism);
                    break;
                default:
                    break;
            }
        }
        CloseInteractionUI();
    }

    public void CloseInteractionUI()
    {
        talkingTo = null;
        talkUI.SetActive(false);

        if (progress.currEvents.Contains(GameProgress.WorldEvent.StageFright))
        {
            ShakeButtons(false);
        }
    }

    public void ChangeWalkSpeed(float newSpeed) { 
        walkSpeed = newSpeed; 
    }

    public void EndGame()
    {
        // Set before CanWalk so the setter takes its game-over branch and starts no new Walk
        // coroutine.
        gameOver = true;
        CanWalk = false;
        talkUI.SetActive(false);
    }

}


/// <summary>
/// Stored in the animator's "dir" integer: Up 0, Right 1, Down 2, Left 3.
/// </summary>
public enum Direction
{
    Up = 0,
    Right,
    Down,
    Left
}
