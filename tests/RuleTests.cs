/*
 * Checks the rules behind the day loop: how the bar measures progress, which citizen E picks, how
 * events pass from one day to the next, how many citizens an event places, and how wrong answers
 * and influence change the count. Each test starts from Load, which reseeds Random, and sets
 * fields on GameProgress or Citizen directly to reach the case it checks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;
using WorldEvent = GameProgress.WorldEvent;

public class RuleTests
{
    [Fact]
    public void BarShowsTheShareOfTheDaysOwnTarget()
    {
        Load("Game");
        Image bar = GameObject.Find("Bar").GetComponent<Image>();
        Find<GameProgress>().CollectSignatures(1);
        Assert.Equal(1f / 3, bar.fillAmount, 3);
        // FinishDay(2) brings the total to 3 and meets day one's target; one more makes 4 against
        // day two's 6, and the bar counts from the previous target, so (4 - 3) / (6 - 3) = 1/3.
        FinishDay(2);
        Find<GameProgress>().CollectSignatures(1);
        Assert.Equal(1f / 3, bar.fillAmount, 3);
        Assert.Equal("4/6", Text("Bar text"));
    }

    [Fact]
    public void NearestCitizenNotYetAskedIsPreferred()
    {
        Load("Game");
        Citizen[] citizens = Citizens();
        Vector3 at = Find<PlayerControl>().transform.position;
        // The citizen standing on the player has already voted, so E must pass over it to the one
        // 0.1 away.
        citizens[0].transform.position = at;
        citizens[0].alreadyVoted = true;
        citizens[1].transform.position = at + new Vector3(0.1f, 0, 0);
        citizens[1].passion = Citizen.Passion.Politics;
        Run("wait 0.02", "press E");
        Assert.StartsWith("politics opener", Text("Opener"));
        // A game started again from the menu measures from its own player.
        PlayerPrefs.SetInt("SeenCutscene", 1);
        // Loses day one, waits out the destruction scene, then returns to the menu and plays
        // again.
        Run("wait 21", "press Space", "wait 4", "press Escape", "click Play");
        citizens = Citizens();
        at = new Vector3(0.4f, 0, -0.5f);
        Find<PlayerControl>().transform.position = at;
        // From the new player position the culture citizen is 0.1 away and the politics one 0.05,
        // so a politics opener shows the nearer one was chosen.
        citizens[0].transform.position = at - new Vector3(0.1f, 0, 0);
        citizens[0].passion = Citizen.Passion.Culture;
        citizens[1].transform.position = at + new Vector3(0.05f, 0, 0);
        citizens[1].passion = Citizen.Passion.Politics;
        Run("wait 0.02", "press E");
        Assert.StartsWith("politics opener", Text("Opener"));
    }

    [Fact]
    public void RainAndParadeLastOneDayAndNoLastingEventComesTwice()
    {
        Load("Game");
        GameProgress progress = Find<GameProgress>();
        WorldEvent[] lasting = { WorldEvent.Coffee, WorldEvent.Fog, WorldEvent.StageFright };
        foreach (WorldEvent oneDay in new[] { WorldEvent.Rain, WorldEvent.Parade })
        {
            // Three signatures meet day one's target, so the day ends normally; the one-day event
            // must then be replaced by an event outside the lasting three, which keep their order.
            progress.currEvents = lasting.Append(oneDay).ToList();
            FinishDay(3);
            Assert.Equal(4, progress.currEvents.Count);
            Assert.Equal(lasting, progress.currEvents.Take(3));
            Assert.DoesNotContain(progress.currEvents[3], lasting);
        }
    }

    [Theory]
    [InlineData(WorldEvent.Coffee, 6)]
    [InlineData(WorldEvent.Rain, 3)]
    [InlineData(WorldEvent.Parade, 10)]
    public void CitizenCountDependsOnTheDaysEvent(WorldEvent worldEvent, int count)
    {
        Load("Game");
        Find<GameProgress>().currEvents = new List<WorldEvent> { worldEvent };
        // Placing citizens again after the event is set makes the count follow it: 6 for Coffee, 3
        // for Rain and 10 for Parade.
        Find<CitizenManager>().PlaceCitizens();
        Assert.Equal(count, Citizens().Select(c => c.transform.position).Distinct().Count());
    }

    [Fact]
    public void WrongAnswerCollectsNothingAndAnInfluencerGivesItsInfluence()
    {
        Load("Game");
        Citizen[] citizens = Citizens();
        // Both citizens share a passion and an influence of 3; Culture is the wrong answer for
        // them and adds nothing, while History is taken as right and adds all three signatures at
        // once.
        citizens[0].passion = citizens[1].passion = Citizen.Passion.Old;
        citizens[0].influence = citizens[1].influence = 3;
        TalkTo(citizens[0]);
        Run("click Culture");
        Assert.Equal("0/3", Text("Bar text"));
        Assert.Equal("not culture line", Text("Line"));
        Run("press Space");
        TalkTo(citizens[1]);
        Run("click History");
        Assert.Equal("3/3", Text("Bar text"));
        Assert.StartsWith("influencer line", Text("Line"));
    }
}
