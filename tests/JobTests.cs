/*
 * Drives the example's scenes end to end through the Play helpers: each test loads a scene, which
 * also reseeds Random with 0, then types commands into the frame loop and checks screen text,
 * transforms, animator values or the active scene name. The tests share global state such as
 * PlayerPrefs and the loaded scene, which is why Play turns off parallel runs. Several tests set
 * citizen fields or call CollectSignatures directly to reach a state quickly, then carry on
 * through input.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class JobTests
{
    [Fact]
    public void MenuSetsTheLargestWholeMultipleOfTheScreen()
    {
        Load("Menu");
        // The screen size is already set after Load's frames, and the label shows the same pair
        // formatted as a tuple.
        Assert.Equal((1120, 1008), (Screen.width, Screen.height));
        Assert.Equal("(1120, 1008)", Text("Screen size"));
    }

    [Fact]
    public void PlayShowsTheCutsceneOnlyTheFirstTime()
    {
        // Cleared so the cutscene counts as unseen; the first Play records it, so the second Play
        // from the menu goes straight to Game.
        PlayerPrefs.DeleteAll();
        Load("Menu");
        Run("click Play");
        Assert.Equal("Cutscene", Engine.sceneName);
        Load("Menu");
        Run("click Play");
        Assert.Equal("Game", Engine.sceneName);
    }

    [Fact]
    public void ViewCutsceneReplaysIt()
    {
        Load("Menu");
        Run("click Cutscene");
        Assert.Equal("cutscene line 1 of 18", Text("Line"));
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Load("Menu");
        Run("click Quit");
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void CutsceneShowsEachLineWithItsPortraitThenStartsTheGame()
    {
        Load("Cutscene");
        Assert.Equal("cutscene line 1 of 18", Text("Line"));
        Assert.Equal("Charlie", Find<Image>().sprite.name);
        for (int i = 0; i < 16; i++)
        {
            Run("press Space");
        }
        Run("press E");
        Assert.Equal("cutscene line 18 of 18", Text("Line"));
        Assert.Equal("Vitoria", Find<Image>().sprite.name);
        // Space on the last line leaves the cutscene for Game.
        Run("press Space");
        Assert.Equal("Game", Engine.sceneName);
    }

    [Fact]
    public void WalkingMovesOnThePixelGridWithinBounds()
    {
        Load("Game");
        // Half a second of D puts x between 0.1 and 0.16, while the visible sprite stays on whole
        // hundredths of a unit, which the rounding check below tests.
        Run("hold D 0.5");
        Vector3 sprite = GameObject.Find("Player sprite").transform.position;
        Assert.InRange(Find<PlayerControl>().transform.position.x, 0.1f, 0.16f);
        Assert.Equal(sprite.x * 100, Mathf.Round(sprite.x * 100), 3);
        Assert.Equal((int)Direction.Right, Find<Animator>().GetInteger("dir"));
        // Ten seconds of up is far longer than needed, so z must stop at the upper bound near 0.5.
        Run("hold UpArrow 10");
        Assert.InRange(Find<PlayerControl>().transform.position.z, 0.49f, 0.51f);
        Assert.Equal((int)Direction.Up, Find<Animator>().GetInteger("dir"));
    }

    [Fact]
    public void TalkingOpensWithAnOpenerForThePassion()
    {
        Load("Game");
        // With no citizen in reach, E opens no talk window.
        Run("press E");
        Assert.Null(GameObject.Find("Talk window"));
        Citizen citizen = Citizens()[0];
        citizen.passion = Citizen.Passion.Tourism;
        TalkTo(citizen);
        Assert.StartsWith("tourism opener", Text("Opener"));
        Assert.NotEqual(new Vector3(-30, 0, 0), GameObject.Find("History").transform.localPosition);
    }

    [Fact]
    public void RightAnswerCollectsASignatureThenWalkingResumes()
    {
        Load("Game");
        Citizen citizen = Citizens()[0];
        citizen.passion = Citizen.Passion.Culture;
        citizen.influence = 1;
        TalkTo(citizen);
        Run("click Culture");
        // One signature out of a day-one target of 3.
        Assert.Equal("1/3", Text("Bar text"));
        Assert.StartsWith("correct line", Text("Line"));
        // Space closes the dialogue, then half a second of W must carry the player clearly past
        // the citizen, showing movement is no longer locked.
        Run("press Space", "hold W 0.5");
        Assert.Null(GameObject.Find("Text box"));
        Assert.True(Find<PlayerControl>().transform.position.z > citizen.transform.position.z + 0.1f);
        // A citizen who has already signed answers with a repeat line instead of the opener.
        TalkTo(citizen);
        Assert.StartsWith("repeat line", Text("Line"));
    }

    [Fact]
    public void BarFillsAndFuseBurnsFasterOnceTheTargetIsMet()
    {
        Load("Game");
        Image fuse = GameObject.Find("Fuse").GetComponent<Image>();
        // Two seconds leave the fuse at 0.9; once the target is met, the same wait takes it down
        // to 0.5.
        Run("wait 2");
        Assert.Equal(0.9f, fuse.fillAmount, 2);
        Find<GameProgress>().CollectSignatures(2);
        // 2 of 3 signatures fill the bar to 2/3, about 0.67.
        Assert.Equal(0.67f, GameObject.Find("Bar").GetComponent<Image>().fillAmount, 2);
        // The milestone flag in the rendered state turns true only with the third signature.
        Assert.Contains("MilestoneComplete=False", Engine.Render());
        Find<GameProgress>().CollectSignatures(1);
        Assert.Contains("MilestoneComplete=True", Engine.Render());
        Run("wait 2");
        Assert.Equal(0.5f, fuse.fillAmount, 2);
    }

    [Fact]
    public void EndOfDayResetsThePlayerAndStartsTheNextDayWithItsIntro()
    {
        Load("Game");
        Find<GameProgress>().CollectSignatures(3);
        // Walking right moves the player off x = 0 so the reset at day end can be seen; with the
        // target met, five seconds are enough to end the day.
        Run("hold D 1", "wait 5");
        Assert.Equal("End of day 1 / 5", Text("Title"));
        Assert.Equal(0f, Find<PlayerControl>().transform.position.x);
        Run("press Space");
        Assert.EndsWith("intro", Text("Title"));
        // The second Space dismisses the intro and 0.6 s lets the title card fade out; the bar
        // then reads 3 of day two's target of 6, since totals carry over between days.
        Run("press Space", "wait 0.6");
        Assert.Equal(0f, GameObject.Find("Title card").GetComponent<CanvasGroup>().alpha);
        Assert.Equal("3/6", Text("Bar text"));
    }

    [Fact]
    public void DayEventsChangeWalkSpeedFogAndButtons()
    {
        Load("Game");
        GameProgress progress = Find<GameProgress>();
        // StartNewEvent is private, so it is called through reflection to draw an event under a
        // chosen seed.
        MethodInfo startNewEvent = typeof(GameProgress).GetMethod("StartNewEvent", BindingFlags.NonPublic | BindingFlags.Instance);
        // Seeds whose first draw is Coffee, then Fog, then Stage fright.
        Random.InitState(14);
        startNewEvent.Invoke(progress, null);
        Assert.Equal(new[] { GameProgress.WorldEvent.Coffee }, progress.currEvents);
        // Under Coffee the same half second of D reaches 0.25 to 0.31, about twice the plain walk.
        Run("hold D 0.5");
        Assert.InRange(Find<PlayerControl>().transform.position.x, 0.25f, 0.31f);
        Random.InitState(9);
        startNewEvent.Invoke(progress, null);
        Assert.NotNull(GameObject.Find("Fog"));
        Random.InitState(1);
        startNewEvent.Invoke(progress, null);
        // With Stage fright active, the History button is sampled every 0.02 s and must take more
        // than one position; after a click it sits at one of four fixed positions.
        TalkTo(Citizens()[0]);
        Transform history = GameObject.Find("History").transform;
        List<Vector3> seen = new List<Vector3>();
        for (int i = 0; i < 20; i++)
        {
            Run("wait 0.02");
            seen.Add(history.localPosition);
        }
        Assert.True(seen.Distinct().Count() > 1);
        Run("click History");
        Assert.Contains(history.localPosition, new[] { new Vector3(-30, 0, 0), new Vector3(30, 0, 0), new Vector3(-30, -15, 0), new Vector3(30, -15, 0) });
    }

    [Fact]
    public void CitizensArePlacedAtDistinctSpotsWithSprites()
    {
        Load("Game");
        Citizen[] citizens = Citizens();
        // A normal day places six citizens, each on its own spot, with a sprite and an influence
        // of 1 or 3.
        Assert.Equal(6, citizens.Length);
        Assert.Equal(6, citizens.Select(c => c.transform.position).Distinct().Count());
        Assert.All(citizens, c => Assert.NotNull(c.GetComponent<SpriteRenderer>().sprite));
        Assert.All(citizens, c => Assert.Contains(c.influence, new[] { 1, 3 }));
    }

    [Fact]
    public void MissedTargetDestroysTheOperaHouse()
    {
        Load("Game");
        // Waiting 21 s lets day one's fuse run out with no signatures, and Space then leads to the
        // opera scene instead of the next day.
        Run("wait 21", "press Space");
        Assert.Equal("OperaDestruction", Engine.sceneName);
        // After 2.5 s the camera stands at height 1 and the animator has reached Gone; 1.5 s later
        // the card's CanvasGroup is fully shown.
        Run("wait 2.5");
        Assert.Equal(1f, Find<Camera>().transform.position.y);
        Assert.True(Find<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Gone"));
        Run("wait 1.5");
        Assert.Equal(1f, Find<CanvasGroup>().alpha);
        Run("press Escape");
        Assert.Equal("Menu", Engine.sceneName);
        // The last day's target counts too.
        Load("Game");
        for (int day = 0; day < 4; day++)
        {
            // Seventeen signatures on day one carry the player through four days, yet the fifth
            // still ends in destruction, while 18 in the next test wins.
            FinishDay(day == 0 ? 17 : 0);
        }
        Run("wait 21", "press Space");
        Assert.Equal("OperaDestruction", Engine.sceneName);
    }

    [Fact]
    public void WinningAfterDayFiveShowsTheCardAndEscapeReturnsToTheMenu()
    {
        Load("Game");
        for (int day = 0; day < 5; day++)
        {
            // Eighteen on day one carries all five days, so the fifth end of day shows the winning
            // card instead of another intro.
            FinishDay(day == 0 ? 18 : 0);
        }
        Assert.StartsWith("Congratulations!", Text("Title"));
        Assert.Equal("Press escape to exit.", Text("Instruction"));
        Run("press Escape");
        Assert.Equal("Menu", Engine.sceneName);
    }

    [Fact]
    public void ProtestersBob()
    {
        Load("Game");
        // Sampled every 0.02 s for three seconds, the protester's z must rise exactly 0.01 above
        // its start and never drop below it.
        Transform protester = GameObject.Find("Protester").transform;
        float start = protester.position.z;
        List<float> heights = new List<float>();
        for (int i = 0; i < 150; i++)
        {
            Run("wait 0.02");
            heights.Add(protester.position.z);
        }
        Assert.Equal(start + 0.01f, heights.Max(), 3);
        Assert.Equal(start, heights.Min(), 3);
    }
}
