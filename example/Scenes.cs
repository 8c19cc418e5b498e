/*
 * Each builder runs inside SceneManager's load, after the old scene's objects, coroutines and
 * ground are gone, and it sets the inspector fields before the load wakes the new behaviours. The
 * game scene puts Reality in the z 0 lane and Dream in the z 5 lane, with triggers, buttons and
 * puzzle pieces spaced along x. SetField returns its target, so a component and its fields are
 * laid out in one chain. PauseAction is static and is replaced by every game build.
 */
using System.Collections.Generic;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The host's part: lays out the two scenes as a designer would in the editor, with the inspector
/// values set through the field helper, and registers them under GameManager's scene names.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These are the keys LoadScene looks up among the builders, and they match GameManager's
    /// default scene names; a name with no builder makes the load's dictionary lookup throw
    /// KeyNotFoundException.
    /// </summary>
    public const string MainMenu = "MainMenu";
    public const string Game = "Game";

    /// <summary>
    /// The pause binding of the game scene last laid out; the host presses it.
    /// </summary>
    public static InputActionReference PauseAction { get; private set; }

    public static void Register()
    {
        Host.RegisterScene(MainMenu, BuildMainMenu);
        Host.RegisterScene(Game, BuildGame);
    }

    public static void BuildMainMenu()
    {
        var canvas = new GameObject("Canvas");
        var home = Child("Home", canvas, Vector3.zero);
        var credits = Child("Credits", canvas, Vector3.zero);
        var fade = Child("FadePanel", canvas, Vector3.zero);
        // Alpha 1 leaves the screen fully covered when the menu opens.
        fade.AddComponent<CanvasGroup>().alpha = 1f;
        fade.AddComponent<FadePanel>();
        new GameObject("MusicManager").AddComponent<MusicManager>();
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("MainMenu").AddComponent<MainMenu>()
            .SetField("_musicAudioClip", new AudioClip("MenuTheme"))
            .SetField("_homeScreen", home)
            .SetField("_creditsScreen", credits);
    }

    public static void BuildGame()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("MusicManager").AddComponent<MusicManager>();
        var pause = new GameObject("PauseManager");
        var pauseMenu = Child("PauseMenu", pause, Vector3.zero);
        pauseMenu.AddComponent<PauseMenu>();
        // A fresh reference is made for each game build, and Program presses whichever was made
        // last.
        PauseAction = new InputActionReference();
        pause.AddComponent<PauseManager>().SetField("pauseMenuUI", pauseMenu).SetField("pauseAction", PauseAction);

        // A floor, and a 50 degree slope rising to the right of it.
        Host.AddGround(Vector3.zero, Vector3.up, -30f, 30f);
        // Rotating up by 50° about z gives the normal (−sin 50°, cos 50°, 0), so the plane through
        // x 30 rises as y = 1.19 × (x − 30), reaching about 11.9 at x 40.
        Host.AddGround(new Vector3(30f, 0f, 0f), Quaternion.Euler(0f, 0f, 50f) * Vector3.up, 30f, 40f);

        var switcher = new GameObject("SwitchController");
        var switchController = switcher.AddComponent<SwitchController>();
        // Reality starts with its input off, so only Dream answers input until a switch; the two
        // lanes sit at z 0 and z 5.
        Character("Reality", switcher, switchController, 0f).GetComponent<PlayerInput>().DeactivateInput();
        Character("Dream", switcher, switchController, 5f);

        var cameras = new GameObject("SplitScreenCamera").AddComponent<SplitScreenCamera>();
        cameras.Camera1 = new GameObject("Camera1").AddComponent<CinemachineCamera>();
        cameras.Camera2 = new GameObject("Camera2").AddComponent<CinemachineCamera>();

        Trigger<UnlockSwitch>("UnlockSwitching", 2f).SetField("_activeSwitch", true).SetField("_status", true);
        Trigger<UnlockSwitch>("UnlockSync", 3f).SetField("_activeSync", true).SetField("_status", true);
        // In an expression the bare name SyncPlatform would resolve to the private method below,
        // so global:: is needed to reach the type.
        SyncPlatform("RealityPlatform", 8f, global::SyncPlatform.PlatformType.Reality);
        SyncPlatform("DreamPlatform", 9f, global::SyncPlatform.PlatformType.Dream);

        var chime = Trigger<AudioTrigger>("AudioTrigger", -2f);
        chime.audioSource = chime.gameObject.AddComponent<AudioSource>();
        chime.clip = new AudioClip("Chime");
        Trigger<MusicTrigger>("MusicTrigger", -4f).SetField("clip", new AudioClip("GameTheme"));

        var popup = new GameObject("HintPopupPrefab");
        // Inactive, so Host.Tick, which only gathers components of objects active in the
        // hierarchy, never starts or updates this template.
        popup.SetActive(false);
        popup.AddComponent<HintPopup>();
        Child("Text", popup, Vector3.zero).AddComponent<TMP_Text>();
        Trigger<HintTrigger>("HintTrigger", -6f)
            .SetField("popupPrefab", popup.GetComponent<HintPopup>())
            .SetField("worldCanvas", new GameObject("WorldCanvas").transform);

        var obstacles = new GameObject("DoubleObstacle").AddComponent<DoubleObstacleController>();
        // One obstacle sits in each lane at x 14, just past the two buttons at x 12.
        obstacles.SetField("_obstacles", new[] { Child("ObstacleA", obstacles.gameObject, new Vector3(14f, 0f, 0f)), Child("ObstacleB", obstacles.gameObject, new Vector3(14f, 0f, 5f)) });
        Trigger<PressureButton>("ButtonA", 12f).SetField("_buttonId", 0).SetField("_controller", obstacles);
        Trigger<PressureButton>("ButtonB", 12f).SetField("_buttonId", 1).SetField("_controller", obstacles);

        var sequence = new GameObject("Sequence").AddComponent<SequencePuzzleController>();
        var platforms = new SequencePlatform[3];
        for (var i = 0; i < platforms.Length; i++)
        {
            platforms[i] = Trigger<SequencePlatform>("Sequence" + i, 16f + i).SetField("platformId", i).SetField("controller", sequence);
            platforms[i].gameObject.AddComponent<Renderer>().material.color = new Color(0.5f, 0.5f, 0.5f);
        }

        // The correctOrder 2, 0, 1 is the order in which Program steps on the platforms.
        sequence.SetField("correctOrder", new[] { 2, 0, 1 }).SetField("platforms", platforms)
            .SetField("_exitReality", Child("ExitReality", sequence.gameObject, new Vector3(20f, 0f, 0f)))
            .SetField("_exitDream", Child("ExitDream", sequence.gameObject, new Vector3(20f, 0f, 5f)));

        var chain = new GameObject("Chain").AddComponent<PlatformChainPuzzle>();
        var steps = new List<PlatformChainPuzzle.Step>();
        for (var i = 0; i < 3; i++)
        {
            var platform = Child("ChainPlatform" + i, chain.gameObject, new Vector3(22f + i, 1f + i, 0f));
            platform.SetActive(false);
            // platformsToEnable = { platform } is a collection initializer, so it adds to the list
            // the Step already holds; only step 2 disables earlier platforms. The platforms start
            // hidden at heights 1, 2 and 3.
            steps.Add(new PlatformChainPuzzle.Step { platformsToEnable = { platform }, disablePreviousPlatforms = i == 2 });
            Trigger<StepTrigger>("Step" + i, 22f + i).SetField("_puzzle", chain).SetField("_stepIndex", i);
        }

        chain.SetField("_steps", steps);

        var gate = Trigger<UnlockObstacle>("UnlockObstacle", 26f);
        gate.SetField("_obstacle", Child("Gate", gate.gameObject, new Vector3(27f, 0f, 0f)))
            .SetField("_animator", gate.gameObject.AddComponent<Animator>())
            .SetField("_disableGameObject", true);

        var locks = new GameObject("LocksScreen").AddComponent<LocksScreen>();
        locks.SetField("_locks", new[] { Child("Lock0", locks.gameObject, Vector3.zero), Child("Lock1", locks.gameObject, Vector3.zero), Child("Lock2", locks.gameObject, Vector3.zero) });
    }

    /// <summary>
    /// A character under the SwitchController, its PlayerInput wired as the inspector's events are.
    /// </summary>
    private static GameObject Character(string tag, GameObject parent, SwitchController switcher, float z)
    {
        var go = Child(tag, parent, new Vector3(0f, 0f, z));
        go.tag = tag;
        go.AddComponent<CharacterController>();
        var mover = go.AddComponent<SideScroller25DController>();
        mover._airAudioSource = go.AddComponent<AudioSource>();
        mover._airAudioSource.clip = new AudioClip("Air");
        // GroundCheck is placed at the character's own position. Mask value 1 is bit 0, selecting
        // layer 0, which is the layer AddGround gives both ground pieces by default.
        mover.SetField("_groundCheck", Child("GroundCheck", go, go.transform.position).transform)
            .SetField("_groundMask", (LayerMask)1);
        var input = go.AddComponent<PlayerInput>();
        input.AddHandler("Move", mover.OnMove);
        input.AddHandler("Jump", mover.OnJump);
        input.AddHandler("Sync", mover.OnSync);
        // The switch handlers ignore the context and call the one shared SwitchController.
        input.AddHandler("SwitchToReality", _ => switcher.SwitchToReality());
        input.AddHandler("SwitchToDream", _ => switcher.SwitchToDream());
        // The Animator sits on a child, which is why Program reaches it with
        // GetComponentInChildren.
        Child("Model", go, go.transform.position).AddComponent<Animator>();
        var footsteps = go.AddComponent<FootstepAudio>();
        footsteps.AudioSource = go.AddComponent<AudioSource>();
        footsteps.AudioClip = new AudioClip("Footstep");
        return go;
    }

    private static void SyncPlatform(string name, float x, SyncPlatform.PlatformType type)
    {
        var platform = Trigger<SyncPlatform>(name, x);
        platform.type = type;
        platform.audioSource = platform.gameObject.AddComponent<AudioSource>();
        platform.clip = new AudioClip("SyncStep");
    }

    private static T Trigger<T>(string name, float x) where T : MonoBehaviour, new()
    {
        // The nested initializer sets position on the new object's own Transform rather than
        // replacing it. Only x varies, so each trigger made here lies on z 0, which Program's
        // Enter helper ignores anyway.
        return new GameObject(name) { transform = { position = new Vector3(x, 0f, 0f) } }.AddComponent<T>();
    }

    private static GameObject Child(string name, GameObject parent, Vector3 position)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.position = position;
        return go;
    }
}
