using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Pauses by setting Time.timeScale to 0. This also freezes the fades, the puzzle timers and
/// WaitForSeconds.
/// </summary>
public class PauseManager : MonoBehaviour
{
    [SerializeField]
    private GameObject pauseMenuUI;

    [SerializeField]
    private InputActionReference pauseAction;

    private bool isPaused;

    private void Awake()
    {
        pauseMenuUI.SetActive(false);
    }

    private void OnEnable()
    {
        // Input callbacks still fire while timeScale is 0, so the same action also resumes the
        // game. Subscribed on each enable, as OnDisable removes it.
        pauseAction.action.performed += OnPause;
        pauseAction.action.Enable();
    }

    private void OnDisable()
    {
        pauseAction.action.Disable();
        pauseAction.action.performed -= OnPause;
    }

    private void OnPause(InputAction.CallbackContext context)
    {
        TogglePause();
    }

    public void TogglePause()
    {
        isPaused = !isPaused;
        pauseMenuUI.SetActive(isPaused);

        if (isPaused)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }

        Debug.Log(isPaused ? "Game paused" : "Game resumed");
    }
}
