using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the game scene and the main-menu scene by name.
/// </summary>
public class GameManager : MonoBehaviour
{
    [SerializeField]
    private string _gameSceneName = "Game";

    [SerializeField]
    private string _mainMenuSceneName = "MainMenu";

    public void LoadGame()
    {
        SceneManager.LoadScene(_gameSceneName);
    }

    public void LoadMainMenu()
    {
        SceneManager.LoadScene(_mainMenuSceneName);
    }
}
