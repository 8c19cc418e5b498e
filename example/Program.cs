/*
 * Drives the game through one scripted session: the menu screens and the New Game fade, then, in
 * the game scene, movement, a jump, a slope, character switching, syncing, the puzzles and
 * triggers, pausing, and quitting back to the menu and out. Each step pushes input or trigger
 * messages through Host, advances time in whole 1/60 s frames, then reads state back by object
 * name. A scene load happens only at the end of a Tick, and it destroys the old scene, so
 * references taken before a load go stale. Later checks rely on the positions, unlocks and timers
 * that earlier steps leave behind.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

// The start: loads the main menu, runs frames and feeds one short fixed run of input through the
// host's calls, printing after each what came of it.
Scenes.Register();
// LoadScene only records the name. The Tick after it runs LoadRequested at the end of the frame,
// which builds the menu and wakes its behaviours; their Start waits for the next Tick.
SceneManager.LoadScene(Scenes.MainMenu);
Host.Tick();
// Run ticks Math.Ceiling(seconds / dt - 0.001) frames: 1.1 s at 1/60 s is 66 frames, and the small
// subtraction keeps float error from adding a 67th.
Host.Run(1.1f);
var menu = Object.FindAnyObjectByType<MainMenu>();
var music = Object.FindAnyObjectByType<MusicManager>().GetComponent<AudioSource>();
Console.WriteLine($"Main menu: fade alpha {Find<CanvasGroup>("FadePanel").alpha}, music '{music.clip.name}' at volume {music.volume}");
menu.ShowCredits();
Console.WriteLine($"Credits: home shown {Host.Find("Home").activeSelf}, credits shown {Host.Find("Credits").activeSelf}");
menu.ShowHome();
Console.WriteLine($"Home: home shown {Host.Find("Home").activeSelf}, credits shown {Host.Find("Credits").activeSelf}");
menu.NewGame();
menu.NewGame();
// The 1.5 s and 0.6 s runs together pass the 2 s mark, and a scene load requested during them is
// carried out at the end of the Tick in which it was asked for.
Host.Run(1.5f);
Console.WriteLine($"New Game (clicked twice), 1.5 s: fade alpha {Find<CanvasGroup>("FadePanel").alpha:F2}, music playing {music.isPlaying}, volume put back to {music.volume}");
Host.Run(0.6f);
Console.WriteLine($"New Game, 2 s: scene '{SceneManager.LoadedScene}'");

// Looked up after the game scene has loaded; menu and the first music reference belong to the menu
// scene that this load destroyed.
var reality = Find<SideScroller25DController>("Reality");
var dream = Find<SideScroller25DController>("Dream");
// Starts the new scene's behaviours before any input arrives. Reality's PlayerInput was
// deactivated when the scene was built, so Host.Input below reaches only Dream.
Host.Tick();
Host.Input("Move", new Vector2(1f, 1f));
Host.Run(0.5f);
// A zero value with performed false, as when the stick is let go.
Host.Input("Move", Vector2.zero, false);
Console.WriteLine($"Move right (stick up-right) 0.5 s: Dream at {dream.transform.position}, speed {dream.GetComponentInChildren<Animator>().Parameters["speed"]}");
Host.Input("Jump");
Host.Run(0.2f);
Console.WriteLine($"Jump: Dream at height {dream.transform.position.y:F2}, grounded {dream.GetComponentInChildren<Animator>().Parameters["isGrounded"]}, air sound {dream._airAudioSource.isPlaying}");
Host.Run(1f);
Console.WriteLine($"Landed: Dream at height {dream.transform.position.y:F2}, air sound {dream._airAudioSource.isPlaying}");
dream.SetLockZ(false);
Host.Input("Move", new Vector2(0f, 1f));
Host.Run(0.3f);
Host.Input("Move", Vector2.zero, false);
Host.Run(0.3f);
dream.SetLockZ(true);
Console.WriteLine($"SetLockZ(false), stick up 0.3 s: Dream at {dream.transform.position}");
// The slope is the plane y = tan 50° × (x − 30), about 1.19 per unit, so at x 34 it stands about
// 4.77 high and 4.8 puts Dream just above it.
dream.transform.position = new Vector3(34f, 4.8f, dream.transform.position.z);
Host.Input("Move", new Vector2(1f, 0f));
Host.Run(0.3f);
Host.Input("Move", Vector2.zero, false);
Console.WriteLine($"On the steep slope at x 34, holding right 0.3 s: Dream slid to {dream.transform.position}");
Host.Run(1f);
dream.transform.position = new Vector3(0f, 0f, dream.transform.position.z);
dream.ResetMotion();
Host.Tick();
dream.GetComponent<FootstepAudio>().PlayAudio();
Console.WriteLine($"Footstep event: one-shots {string.Join(", ", dream.GetComponent<FootstepAudio>().AudioSource.OneShots.Select(c => c.name))}");

// Host.Input only reaches PlayerInputs whose input is active, so this goes to Dream alone.
Host.Input("SwitchToReality");
Console.WriteLine($"Switch before unlock: Reality input {Input("Reality")}, Dream input {Input("Dream")}");
Enter("UnlockSwitching", "Dream");
Host.Input("SwitchToReality");
Console.WriteLine($"Switch after unlock: Reality input {Input("Reality")}, Dream input {Input("Dream")}");

Enter("UnlockSync", "Reality");
Host.Input("Move", new Vector2(1f, 0f));
Host.Run(0.3f);
Enter("RealityPlatform", "Reality");
Host.Input("Sync");
Host.Run(0.3f);
Console.WriteLine($"Reality syncs on its platform while running: at x {reality.transform.position.x:F2}, Reality input {Input("Reality")}, Dream input {Input("Dream")}, platform sound {Find<AudioSource>("RealityPlatform").OneShots.Count}");
Enter("DreamPlatform", "Dream");
Host.Input("Sync");
Console.WriteLine($"Dream syncs on its platform: at x {dream.transform.position.x:F2}, Reality input {Input("Reality")}, Dream input {Input("Dream")}");

Enter("ButtonA", "Reality");
Console.WriteLine($"One button: obstacles shown {Host.Find("ObstacleA").activeSelf}");
Enter("ButtonB", "Dream");
Console.WriteLine($"Both buttons: obstacles shown {Host.Find("ObstacleA").activeSelf}, {Host.Find("ObstacleB").activeSelf}");
Host.Run(4.1f);
Console.WriteLine($"After the open time: obstacles shown {Host.Find("ObstacleA").activeSelf}, {Host.Find("ObstacleB").activeSelf}");

foreach (var id in new[] { 2, 0, 1 })
{
    Enter("Sequence" + id, "Reality");
    Exit("Sequence" + id, "Reality");
    Console.WriteLine($"Sequence platform {id}: green {Find<Renderer>("Sequence" + id).material.color.Equals(Color.green)}, exits shown {Host.Find("ExitReality").activeSelf}, {Host.Find("ExitDream").activeSelf}");
}

Enter("Step0", "Dream");
Host.Run(1f);
Enter("Step1", "Dream");
Console.WriteLine($"Chain steps 0 and 1: platforms shown {Chain()}");
Enter("Step2", "Dream");
Console.WriteLine($"Chain step 2 (disables earlier ones): platforms shown {Chain()}");
Host.Run(5f);
Console.WriteLine($"Chain after 5 s: platforms shown {Chain()}");

Enter("HintTrigger", "Reality");
Console.WriteLine($"Hint: '{Object.FindAnyObjectByType<HintPopup>()?.GetComponentInChildren<TMP_Text>().text}' above the trigger at {Object.FindAnyObjectByType<HintPopup>()?.transform.position}");
Exit("HintTrigger", "Reality");
Console.WriteLine($"Hint left: popup shown {Object.FindAnyObjectByType<HintPopup>() != null}");

Enter("MusicTrigger", "Dream");
Host.Run(1f);
// The earlier reference is to the menu scene's music source, which the game scene's load
// destroyed.
music = Object.FindAnyObjectByType<MusicManager>().GetComponent<AudioSource>();
Console.WriteLine($"Music trigger: '{music.clip.name}' playing {music.isPlaying} at volume {music.volume:F2}");
Enter("AudioTrigger", "Dream");
Enter("AudioTrigger", "Reality");
Console.WriteLine($"Audio trigger entered twice: one-shots {Find<AudioSource>("AudioTrigger").OneShots.Count}");

Enter("UnlockObstacle", "Dream");
Console.WriteLine($"Unlock obstacle: gate shown {Host.Find("Gate").activeSelf}, animator {string.Join(", ", Find<Animator>("UnlockObstacle").Triggers)}");
var locks = Object.FindAnyObjectByType<LocksScreen>();
locks.RemoveNextLock();
locks.RemoveNextLock();
Console.WriteLine($"Two locks removed: shown {Locks()}");
locks.Reset();
Console.WriteLine($"Locks reset: shown {Locks()}");

Enter("ButtonA", "Reality");
Enter("ButtonB", "Dream");
// Host.Tick multiplies its deltaTime by Time.timeScale, so if the pause sets the scale to 0, the
// open-time waits stop counting down for these 5 s.
Scenes.PauseAction.action.Trigger();
Host.Run(5f);
Console.WriteLine($"Both buttons, then pause 5 s: time scale {Time.timeScale}, pause menu shown {Host.Find("PauseMenu").activeSelf}, obstacles still open {!Host.Find("ObstacleA").activeSelf}");
Scenes.PauseAction.action.Trigger();
Console.WriteLine($"Resume: time scale {Time.timeScale}, pause menu shown {Host.Find("PauseMenu").activeSelf}");
Scenes.PauseAction.action.Trigger();
// Any scene load the quit requests is carried out by the Tick that follows.
Object.FindAnyObjectByType<PauseMenu>().Quit();
Host.Tick();
Console.WriteLine($"Pause and quit: time scale {Time.timeScale}, scene '{SceneManager.LoadedScene}'");
Host.Run(1f);
Object.FindAnyObjectByType<MainMenu>().Quit();
Console.WriteLine($"Quit: application asked to quit {Application.QuitRequested}");
Object.FindAnyObjectByType<MainMenu>().LoadGame();
Host.Run(2.1f);
Console.WriteLine($"Load Game: scene '{SceneManager.LoadedScene}'");

// Host.Find gives the first object of that name in scene order, or null, which makes the
// GetComponent call throw. GroundCheck and Model exist under both characters, so only the first of
// each is reachable by name.
static T Find<T>(string name) => Host.Find(name).GetComponent<T>();

static bool Input(string name) => Find<PlayerInput>(name).inputIsActive;

// Sends the message straight to the trigger, with the character's CharacterController as argument,
// whatever the two positions are.
static void Enter(string trigger, string character) => Host.Find(trigger).SendMessage("OnTriggerEnter", Find<CharacterController>(character));

static void Exit(string trigger, string character) => Host.Find(trigger).SendMessage("OnTriggerExit", Find<CharacterController>(character));

static string Chain() => string.Join(", ", Enumerable.Range(0, 3).Select(i => Host.Find("ChainPlatform" + i).activeSelf));

static string Locks() => string.Join(", ", Enumerable.Range(0, 3).Select(i => Host.Find("Lock" + i).activeSelf));
