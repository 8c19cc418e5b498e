using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public void Resume()
    {
        var m = FindAnyObjectByType<PauseManager>();
        m.TogglePause();
    }

    /// <summary>
    /// Expects the game to be paused. Toggling first sets timeScale back to 1 before the main menu
    /// loads.
    /// </summary>
    public void Quit()
    {
        var m = FindAnyObjectByType<PauseManager>();
        m.TogglePause();
        var m2 = FindAnyObjectByType<GameManager>();
        m2.LoadMainMenu();
    }
}
