/*
 * Both buttons toggle the pause off; Quit does this first, so time scale is back to 1 before the
 * main menu loads.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public void Resume()
    {
        FindAnyObjectByType<PauseManager>().TogglePause();
    }

    public void Quit()
    {
        FindAnyObjectByType<PauseManager>().TogglePause();
        FindAnyObjectByType<GameManager>().LoadMainMenu();
    }
}
