/*
 * Runs the main menu: on start it fades the panel out, plays menu music and shows the home screen,
 * and buttons switch between home and credits. Starting a game fades in, stops the music, waits
 * two seconds, then has the GameManager load the game.
 */
using System.Collections;
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    [SerializeField] private AudioClip _musicAudioClip;
    [SerializeField] private GameObject _homeScreen;
    [SerializeField] private GameObject _creditsScreen;

    private FadePanel _fadePanel;
    private bool _isStartingGame;

    private Screen _screen;
    private enum Screen
    {
        Home,
        Credits
    }

    private void Start()
    {
        _fadePanel = FindAnyObjectByType<FadePanel>();
        _fadePanel.FadeOut(1f);
        FindAnyObjectByType<MusicManager>().PlayMusic(_musicAudioClip, 1f);
        ShowScreen(Screen.Home);
    }

    public void NewGame()
    {
        StartGame();
    }

    public void LoadGame()
    {
        StartGame();
    }

    public void ShowCredits()
    {
        ShowScreen(Screen.Credits);
    }

    public void ShowHome()
    {
        ShowScreen(Screen.Home);
    }

    private void StartGame()
    {
        // NewGame and LoadGame both end up here, and the flag is never cleared, so every press
        // after the first does nothing.
        if (_isStartingGame)
        {
            return;
        }
        _isStartingGame = true;
        StartCoroutine(StartGameCoroutine());
    }

    private IEnumerator StartGameCoroutine()
    {
        _fadePanel.FadeIn(2f);
        FindAnyObjectByType<MusicManager>().StopMusic(1f);
        // This wait matches the two-second fade-in, so loading begins only after the fade
        // finishes.
        yield return new WaitForSeconds(2f);
        FindAnyObjectByType<GameManager>().LoadGame();
    }

    private void ShowScreen(Screen screen)
    {
        _homeScreen.SetActive(screen == Screen.Home);
        _creditsScreen.SetActive(screen == Screen.Credits);
        _screen = screen;
    }

    public void Quit()
    {
        Application.Quit();
    }
}
