/*
 * Runs the main menu scene to check its opening fade, music and page switching, its new game and
 * load game transitions into the game scene and its quit request; MusicTests runs the game scene's
 * MusicManager through fade-ins, fade-outs, volume changes and a music trigger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    public MenuTests() : base(Scenes.MainMenu)
    {
    }

    private static MainMenu Menu => Object.FindAnyObjectByType<MainMenu>();

    private static AudioSource Music => Object.FindAnyObjectByType<MusicManager>().GetComponent<AudioSource>();

    private static float Fade => Find<CanvasGroup>("FadePanel").alpha;

    [Fact]
    public void StartUncoversTheMenuFadesInItsMusicAndShowsHome()
    {
        // The panel starts out covering the screen: alpha is about 0.5 after 0.5 s and exactly 0
        // after 1.1 s.
        Host.Run(0.5f);
        Assert.InRange(Fade, 0.4f, 0.6f);
        Host.Run(0.6f);
        Assert.Equal(0f, Fade);
        Assert.Equal(("MenuTheme", true, 1f), (Music.clip.name, Music.isPlaying, Music.volume));
        Assert.True(Shown("Home"));
        Assert.False(Shown("Credits"));
        Menu.ShowCredits();
        Assert.Equal((false, true), (Shown("Home"), Shown("Credits")));
        Menu.ShowHome();
        Assert.Equal((true, false), (Shown("Home"), Shown("Credits")));
    }

    [Fact]
    public void NewGameCoversTheScreenStopsTheMusicThenLoadsTheGameOnce()
    {
        Host.Run(1.1f);
        Menu.NewGame();
        Host.Run(1f);
        // A second NewGame one second in must not restart the cover fade: after one more frame
        // alpha is still near half, and the game scene loads between 1.5 s and 2 s after the first
        // call.
        Menu.NewGame();
        Host.Tick();
        Assert.InRange(Fade, 0.45f, 0.6f);
        Host.Run(0.5f);
        Assert.False(Music.isPlaying);
        // Stopping the music puts its volume back to 1.
        Assert.Equal(1f, Music.volume);
        Assert.Equal(Scenes.MainMenu, SceneManager.LoadedScene);
        Host.Run(0.5f);
        Assert.Equal(Scenes.Game, SceneManager.LoadedScene);
        Assert.NotNull(Object.FindAnyObjectByType<SwitchController>());
    }

    [Fact]
    public void LoadGameStartsTheGameAndQuitAsksToQuit()
    {
        Menu.Quit();
        Assert.True(Application.QuitRequested);
        Menu.LoadGame();
        Host.Run(2.1f);
        Assert.Equal(Scenes.Game, SceneManager.LoadedScene);
    }
}

public class MusicTests : GameTest
{
    private readonly AudioClip _clip = new AudioClip("Theme");

    public MusicTests() : base(Scenes.Game)
    {
    }

    private static MusicManager Manager => Object.FindAnyObjectByType<MusicManager>();

    private static AudioSource Source => Manager.GetComponent<AudioSource>();

    [Fact]
    public void PlayMusicFadesInFromSilenceOnceAndStopMusicFadesOutAndPutsTheVolumeBack()
    {
        Manager.PlayMusic(_clip, 1f);
        Assert.Equal(0f, Source.volume);
        Host.Run(0.5f);
        Assert.InRange(Source.volume, 0.4f, 0.6f);
        Host.Run(0.6f);
        Assert.Equal(1f, Source.volume);
        // A second PlayMusic of the clip already playing keeps the volume at 1 instead of fading
        // in from 0 again.
        Manager.PlayMusic(_clip, 1f);
        Host.Tick();
        Assert.Equal(1f, Source.volume);
        Manager.StopMusic(1f);
        Host.Run(0.5f);
        Assert.InRange(Source.volume, 0.4f, 0.6f);
        Host.Run(0.6f);
        Assert.False(Source.isPlaying);
        Assert.Equal(1f, Source.volume);
    }

    [Fact]
    public void SetVolumeDuringAFadeChangesOnlyTheTarget()
    {
        Manager.PlayMusic(_clip, 1f);
        Host.Tick();
        Manager.SetVolume(0.5f);
        // During the fade-in, SetVolume leaves the current volume near 0 and only moves the
        // target, which the fade reaches by 1.1 s; once no fade is running it applies at once.
        Assert.InRange(Source.volume, 0f, 0.05f);
        Host.Run(1.1f);
        Assert.Equal(0.5f, Source.volume);
        Manager.SetVolume(0.3f);
        Assert.Equal(0.3f, Source.volume);
    }

    [Fact]
    public void ATaggedCharacterEnteringAMusicTriggerPlaysItsClip()
    {
        Enter("MusicTrigger", "Reality");
        Assert.Equal(("GameTheme", true), (Source.clip.name, Source.isPlaying));
    }
}
