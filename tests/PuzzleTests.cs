/*
 * Checks the game scene's puzzles: the two-button obstacles, the ordered colour sequence, the
 * timed platform chain with its restart and loop flags, and the unlock obstacle, then checks that
 * an untagged collider sets off none of the triggers; some cases first switch a private field
 * through SetField.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PuzzleTests : GameTest
{
    public PuzzleTests() : base(Scenes.Game)
    {
    }

    private static SequencePuzzleController Sequence => Find<SequencePuzzleController>("Sequence");

    private static bool Green(int id) => Find<Renderer>("Sequence" + id).material.color.Equals(Color.green);

    /// <summary>
    /// One character for each of ChainPlatform0 to 2, 1 when shown: 010 means only platform 1 is
    /// shown.
    /// </summary>
    private static string Chain() => string.Concat(Enumerable.Range(0, 3).Select(i => Shown("ChainPlatform" + i) ? "1" : "0"));

    [Fact]
    public void BothButtonsOpenTheObstaclesForTheOpenTimeThenTheyCloseAndTheButtonsClear()
    {
        Enter("ButtonA", "Reality");
        // Holding ButtonA and leaving it before ButtonB is pressed keeps ObstacleA shown, so both
        // buttons must be held at once; the obstacles stay open past 3.9 s and close by 4.1 s,
        // after which ButtonB alone opens nothing, although Reality never left ButtonA.
        Exit("ButtonA", "Reality");
        Enter("ButtonB");
        Assert.True(Shown("ObstacleA"));
        Enter("ButtonA", "Reality");
        Assert.Equal((false, false), (Shown("ObstacleA"), Shown("ObstacleB")));
        Host.Run(3.9f);
        Assert.False(Shown("ObstacleA"));
        Host.Run(0.2f);
        Assert.Equal((true, true), (Shown("ObstacleA"), Shown("ObstacleB")));
        Enter("ButtonB");
        Assert.True(Shown("ObstacleA"));
    }

    [Fact]
    public void TheSequenceInOrderTurnsEachGreenAndTheLastHidesTheExits()
    {
        // The order is Sequence2, Sequence0, Sequence1; the last step hides both exits, and a
        // platform entered after completion changes nothing.
        Enter("Sequence2");
        Exit("Sequence2");
        Enter("Sequence0");
        Assert.Equal((true, true, false), (Green(2), Green(0), Green(1)));
        Assert.True(Shown("ExitDream"));
        Enter("Sequence1");
        Assert.True(Green(1));
        Assert.Equal((false, false), (Shown("ExitReality"), Shown("ExitDream")));
        Enter("Sequence2", "Reality");
        Assert.Equal((true, 3), (Sequence.IsCompleted, Sequence.CurrentStep));
        Assert.True(Green(0));
    }

    [Fact]
    public void AWrongPlatformResetsTheStepAndColoursAndASecondEntryWithoutExitIsIgnored()
    {
        Enter("Sequence2");
        // A repeated entry without an exit counts once; the wrong platform then sets the step back
        // to 0 and turns Sequence2 back to grey 0.5.
        Enter("Sequence2");
        Assert.Equal(1, Sequence.CurrentStep);
        Enter("Sequence1");
        Assert.Equal(0, Sequence.CurrentStep);
        Assert.False(Green(2));
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), Find<Renderer>("Sequence2").material.color);
    }

    [Fact]
    public void AChainStepEnablesItsPlatformsForItsDurationOnlyFromTheCurrentOrPreviousStep()
    {
        // Step0 at 0 s, Step1 at 2 s and Step0 again at 4 s leave platform 0 off at 5.1 s, while
        // platform 1, entered 3.1 s earlier, is still on; Step2 then leaves only platform 2 shown.
        Enter("Step1");
        Assert.Equal("000", Chain());
        Enter("Step0");
        Assert.Equal("100", Chain());
        Host.Run(2f);
        Enter("Step1");
        Assert.Equal("110", Chain());
        Host.Run(2f);
        Enter("Step0");
        Host.Run(1.1f);
        Assert.Equal("010", Chain());
        Enter("Step2");
        Assert.Equal("001", Chain());
    }

    [Theory]
    [InlineData(true, "010")]
    [InlineData(false, "000")]
    public void RetriggeringThePreviousStepRestartsOrKeepsItsTimerByTheFlag(bool restart, string after)
    {
        Find<PlatformChainPuzzle>("Chain").SetField("_restartTimerIfTriggeredAgain", restart);
        // Step0 and Step1 are entered together and Step1 again 4 s later; 1.5 s after that,
        // platform 1 is still shown only when the retrigger restarted its timer.
        Enter("Step0");
        Enter("Step1");
        Host.Run(4f);
        Enter("Step1");
        Host.Run(1.5f);
        Assert.Equal(after, Chain());
    }

    [Theory]
    [InlineData(true, "101")]
    [InlineData(false, "001")]
    public void WithLoopTheFirstStepFollowsTheLast(bool loop, string after)
    {
        Find<PlatformChainPuzzle>("Chain").SetField("_loop", loop);
        Enter("Step0");
        Enter("Step1");
        Enter("Step2");
        // After Step2, entering Step0 lights platform 0 only when _loop is set.
        Enter("Step0");
        Assert.Equal(after, Chain());
    }

    [Theory]
    [InlineData(true, true, "Close")]
    [InlineData(false, false, "Open")]
    public void AnUnlockObstacleOpensOnEntryAndClosesOnExitOnlyWhenSetTo(bool closeOnExit, bool shownAfterExit, string lastTrigger)
    {
        Find<UnlockObstacle>("UnlockObstacle").SetField("_closeObstacleOnExit", closeOnExit);
        // Entering hides Gate and fires Open; leaving shows Gate and fires Close only when
        // _closeObstacleOnExit is set.
        Enter("UnlockObstacle");
        Assert.False(Shown("Gate"));
        Assert.Equal("Open", Find<Animator>("UnlockObstacle").Triggers.Last());
        Exit("UnlockObstacle");
        Assert.Equal(shownAfterExit, Shown("Gate"));
        Assert.Equal(lastTrigger, Find<Animator>("UnlockObstacle").Triggers.Last());
    }

    [Fact]
    public void EveryTriggerIgnoresAnUntaggedCollider()
    {
        var crate = new GameObject("Crate").AddComponent<Collider>();
        var triggers = new[] { "UnlockSwitching", "UnlockSync", "RealityPlatform", "DreamPlatform", "AudioTrigger", "MusicTrigger", "HintTrigger", "ButtonA", "ButtonB", "Sequence2", "Step0", "UnlockObstacle" };
        foreach (var trigger in triggers)
        {
            Host.Find(trigger).SendMessage("OnTriggerEnter", crate);
            Host.Find(trigger).SendMessage("OnTriggerExit", crate);
        }

        // Reality really holds ButtonA, so ObstacleA staying shown proves the crate's press of
        // ButtonB did not count, and Dream keeping its input after SwitchToReality shows the crate
        // did not unlock switching.
        Enter("ButtonA", "Reality");
        Host.Input("SwitchToReality");
        Assert.True(HasInput("Dream"));
        Assert.Empty(Find<AudioSource>("AudioTrigger").OneShots);
        Assert.Empty(Find<AudioSource>("RealityPlatform").OneShots);
        Assert.False(Object.FindAnyObjectByType<MusicManager>().GetComponent<AudioSource>().isPlaying);
        Assert.Empty(Host.Find("WorldCanvas").GetComponentsInChildren<HintPopup>());
        Assert.True(Shown("ObstacleA"));
        Assert.Equal(0, Sequence.CurrentStep);
        Assert.Equal("000", Chain());
        Assert.True(Shown("Gate"));
    }
}
