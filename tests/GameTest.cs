/*
 * Gives each test class a freshly loaded scene and shorthands that look up named objects, read
 * whether they are shown or take input, and send trigger enter and exit messages with a
 * character's CharacterController as the other collider.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads a scene that the start lays out and runs its first frame; the engine stand-in is static.
/// </summary>
public abstract class GameTest
{
    protected GameTest(string scene)
    {
        // timeScale is static and pausing sets it to 0, so every test starts from 1.
        Time.timeScale = 1f;
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Host.Tick();
        Host.Tick();
    }

    protected static SideScroller25DController Dream => Find<SideScroller25DController>("Dream");

    protected static SideScroller25DController Reality => Find<SideScroller25DController>("Reality");

    protected static T Find<T>(string name) => Host.Find(name).GetComponent<T>();

    /// <summary>
    /// Reads the object's own flag, not activeInHierarchy.
    /// </summary>
    protected static bool Shown(string name) => Host.Find(name).activeSelf;

    protected static bool HasInput(string character) => Find<PlayerInput>(character).inputIsActive;

    protected static void Enter(string trigger, string character = "Dream")
    {
        Host.Find(trigger).SendMessage("OnTriggerEnter", Find<CharacterController>(character));
    }

    protected static void Exit(string trigger, string character = "Dream")
    {
        Host.Find(trigger).SendMessage("OnTriggerExit", Find<CharacterController>(character));
    }
}
