/*
 * Opens two obstacles for a fixed time once both pressure buttons are held together.
 * SetButtonState records each button and starts one timed coroutine. The coroutine hides both
 * obstacles, waits _openTime seconds, then clears both button flags and shows the obstacles again.
 */
using System.Collections;
using UnityEngine;

public class DoubleObstacleController : MonoBehaviour
{
    [Header("Obstacle")]
    [SerializeField]
    private GameObject[] _obstacles; // assign in inspector

    [SerializeField]
    private float _openTime = 4f;

    private bool[] _buttons = new bool[2];

    private Coroutine _routine;

    private bool _obstaclesOpen;

    public void SetButtonState(int id, bool pressed)
    {
        if (id < 0 || id >= _buttons.Length)
        {
            return;
        }

        _buttons[id] = pressed;

        // Requiring _routine == null stops a repeat press during the open window from starting a
        // second, overlapping timer.
        if (_buttons[0] && _buttons[1] && _routine == null)
        {
            _routine = StartCoroutine(OpenForSeconds());
        }
    }

    private IEnumerator OpenForSeconds()
    {
        _obstaclesOpen = true;

        _obstacles[0].SetActive(false);
        _obstacles[1].SetActive(false);

        yield return new WaitForSeconds(_openTime);
        _obstaclesOpen = false;

        _buttons[0] = false;
        _buttons[1] = false;

        _obstacles[0].SetActive(true);
        _obstacles[1].SetActive(true);

        _routine = null;
    }
}
