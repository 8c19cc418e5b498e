/*
 * Exercises the character switch and sync mechanics in the game scene by driving the host with
 * named inputs and timed runs, entering triggers, and then checking which of Reality and Dream
 * holds input and where they stand. Switching only works after the unlock trigger is entered.
 */
using UnityEngine;
using Xunit;

public class SwitchTests : GameTest
{
    public SwitchTests() : base(Scenes.Game)
    {
    }

    [Fact]
    public void SwitchingMovesInputBetweenTheCharactersOnceUnlocked()
    {
        // Dream starts with input, and SwitchToReality does nothing until switching is unlocked.
        Assert.Equal((false, true), (HasInput("Reality"), HasInput("Dream")));
        Host.Input("SwitchToReality");
        Assert.Equal((false, true), (HasInput("Reality"), HasInput("Dream")));
        Enter("UnlockSwitching");
        Host.Input("SwitchToReality");
        Assert.Equal((true, false), (HasInput("Reality"), HasInput("Dream")));
        Host.Input("SwitchToDream");
        Assert.Equal((false, true), (HasInput("Reality"), HasInput("Dream")));
    }

    [Fact]
    public void SyncSnapsAndStopsEachCharacterUntilBothAreReadyThenGivesBothInputBack()
    {
        Enter("UnlockSync");
        Enter("UnlockSwitching");
        Host.Input("Move", new Vector2(1f, 0f));
        Host.Run(0.5f);
        Enter("DreamPlatform");
        Host.Input("Sync");
        Host.Run(0.3f);
        // Syncing Dream leaves it at x 9 and hands input to Reality; switch inputs are then
        // ignored while only Dream is synced.
        Assert.Equal(9f, Dream.transform.position.x);
        Assert.Equal((true, false), (HasInput("Reality"), HasInput("Dream")));
        Host.Input("SwitchToReality");
        Host.Input("SwitchToDream");
        Assert.Equal((true, false), (HasInput("Reality"), HasInput("Dream")));
        Host.Input("Move", new Vector2(1f, 0f));
        Host.Run(0.3f);
        Enter("RealityPlatform", "Reality");
        Host.Input("Sync");
        Host.Run(0.3f);
        Assert.Equal(8f, Reality.transform.position.x);
        // Once both characters are synced, both get input back.
        Assert.Equal((true, true), (HasInput("Reality"), HasInput("Dream")));
        Reality.transform.position = new Vector3(0f, 0f, 0f);
        // Away from a platform trigger, Sync does not move Reality.
        Host.Input("Sync");
        Assert.Equal(0f, Reality.transform.position.x);
        Enter("RealityPlatform", "Reality");
        Host.Input("Sync");
        Assert.Equal(8f, Reality.transform.position.x);
    }

    [Fact]
    public void AnUnlockSwitchWithBothFlagsChangesOnlySwitching()
    {
        // Setting _activeSync gives this unlock trigger both flags; the checks below show that it
        // still unlocks only switching.
        Host.Find("UnlockSwitching").GetComponent<UnlockSwitch>().SetField("_activeSync", true);
        Enter("UnlockSwitching");
        Enter("RealityPlatform", "Reality");
        Host.Input("Sync");
        Assert.Equal(0f, Reality.transform.position.x);
        Host.Input("SwitchToReality");
        Assert.True(HasInput("Reality"));
    }
}
