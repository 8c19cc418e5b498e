/*
 * Checks that platforms are stepped on in the order held in correctOrder. Each correct ID moves
 * _step forward, and a wrong one resets progress and every platform's color. Finishing the order
 * marks the puzzle completed and deactivates both exit objects.
 */
using UnityEngine;

public class SequencePuzzleController : MonoBehaviour
{
    [Header("Sequence (IDs of the correct platforms in order)")]
    [SerializeField]
    private int[] correctOrder = new int[6];

    [Header("Platforms (for reset visuals)")]
    [SerializeField]
    private SequencePlatform[] platforms;

    [Header("Exit / Reward")]
    [SerializeField]
    private GameObject _exitReality;

    [SerializeField]
    private GameObject _exitDream;

    private int _step;

    private bool _completed;

    public int CurrentStep => _step;

    public bool IsCompleted => _completed;

    public bool OnPlatformStepped(int platformId)
    {
        // Once the puzzle is completed, further steps neither count nor reset it, so the solved
        // tiles keep their color.
        if (_completed)
        {
            return false;
        }

        if (_step < correctOrder.Length && platformId == correctOrder[_step])
        {
            _step++;

            if (_step >= correctOrder.Length)
            {
                _completed = true;
                UnlockExit();
            }

            return true;
        }

        // A wrong step starts over from the beginning: with order 3, 1, 4, stepping on 3, 1, 2
        // goes back to step 0 and clears the colors.
        ResetPuzzle();
        return false;
    }

    private void UnlockExit()
    {
        if (_exitReality != null)
        {
            _exitReality.SetActive(false);
        }

        if (_exitDream != null)
        {
            _exitDream.SetActive(false);
        }
    }

    public void ResetPuzzle()
    {
        _step = 0;
        _completed = false;

        if (platforms != null)
        {
            foreach (var p in platforms)
            {
                if (p != null)
                {
                    p.ResetVisual();
                }
            }
        }
    }
}
