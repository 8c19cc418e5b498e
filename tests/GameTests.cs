/*
 * Checks the game scene's sound effects, pause menu, hint popup and lock screen by entering
 * triggers, triggering the pause action and calling the components' methods, then reading shown
 * flags, timeScale, the loaded scene and the recorded one-shot clips.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests : GameTest
{
    public GameTests() : base(Scenes.Game)
    {
    }

    [Fact]
    public void SoundEffectsPlayOnTheirEvents()
    {
        Enter("AudioTrigger", "Reality");
        Enter("AudioTrigger", "Dream");
        // One Chime is expected after both characters enter, so one of the two entries must play
        // nothing.
        Assert.Equal(new[] { "Chime" }, Find<AudioSource>("AudioTrigger").OneShots.Select(c => c.name));
        var footsteps = Find<FootstepAudio>("Dream");
        footsteps.PlayAudio();
        Assert.Equal("Footstep", Assert.Single(footsteps.AudioSource.OneShots).name);
        Enter("RealityPlatform", "Reality");
        Assert.Equal("SyncStep", Assert.Single(Find<AudioSource>("RealityPlatform").OneShots).name);
    }

    [Fact]
    public void ThePauseActionPausesFreezingTimersAndResumes()
    {
        // Pressing both buttons hides ObstacleA for an open time that PuzzleTests puts between 3.9
        // and 4.1 s; 5 s spent paused leave it hidden because that timer runs on scaled time, and
        // 4.1 s after resuming it shows again.
        Enter("ButtonA", "Reality");
        Enter("ButtonB");
        Scenes.PauseAction.action.Trigger();
        Assert.Equal((0f, true), (Time.timeScale, Shown("PauseMenu")));
        Host.Run(5f);
        Assert.False(Shown("ObstacleA"));
        Scenes.PauseAction.action.Trigger();
        Assert.Equal((1f, false), (Time.timeScale, Shown("PauseMenu")));
        Host.Run(4.1f);
        Assert.True(Shown("ObstacleA"));
    }

    [Fact]
    public void PauseMenuResumesAndQuitsToTheMainMenuUnpaused()
    {
        Scenes.PauseAction.action.Trigger();
        Object.FindAnyObjectByType<PauseMenu>().Resume();
        Assert.Equal((1f, false), (Time.timeScale, Shown("PauseMenu")));
        Scenes.PauseAction.action.Trigger();
        Object.FindAnyObjectByType<PauseMenu>().Quit();
        Host.Tick();
        // Quit must also put timeScale back to 1 from the 0 the pause set.
        Assert.Equal((1f, Scenes.MainMenu), (Time.timeScale, SceneManager.LoadedScene));
    }

    [Fact]
    public void AHintShowsOnePopupAboveTheTriggerWhileACharacterIsInside()
    {
        var popups = Host.Find("WorldCanvas");
        Enter("HintTrigger");
        var popup = Assert.Single(popups.GetComponentsInChildren<HintPopup>());
        Assert.True(popup.gameObject.activeSelf);
        Assert.Equal("Premi R1 per sincronizzare", popup.GetComponentInChildren<TMPro.TMP_Text>().text);
        // The popup sits 2 units above the trigger.
        Assert.Equal(Host.Find("HintTrigger").transform.position + new Vector3(0f, 2f, 0f), popup.transform.position);
        Exit("HintTrigger");
        Assert.False(popup.gameObject.activeSelf);
        Enter("HintTrigger", "Reality");
        // The second entry reuses the same popup instead of adding another.
        Assert.Same(popup, Assert.Single(popups.GetComponentsInChildren<HintPopup>()));
        Assert.True(popup.gameObject.activeSelf);
    }

    [Fact]
    public void LocksAreRemovedInOrderAndResetShowsThemAll()
    {
        var locks = Object.FindAnyObjectByType<LocksScreen>();
        locks.RemoveNextLock();
        Assert.Equal((false, true, true), (Shown("Lock0"), Shown("Lock1"), Shown("Lock2")));
        locks.RemoveNextLock();
        Assert.Equal((false, false, true), (Shown("Lock0"), Shown("Lock1"), Shown("Lock2")));
        // Reset shows all three locks and restarts removal at Lock0.
        locks.Reset();
        Assert.Equal((true, true, true), (Shown("Lock0"), Shown("Lock1"), Shown("Lock2")));
        locks.RemoveNextLock();
        Assert.Equal((false, true), (Shown("Lock0"), Shown("Lock1")));
    }
}
