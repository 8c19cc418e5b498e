/*
 * When a Reality or Dream character enters, asks PlatformChainPuzzle to trigger step _stepIndex;
 * the puzzle decides whether it counts.
 */
using UnityEngine;

public class StepTrigger : MonoBehaviour
{
    [SerializeField]
    private PlatformChainPuzzle _puzzle;

    [SerializeField]
    private int _stepIndex;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Reality") && !other.CompareTag("Dream"))
        {
            return;
        }

        if (_puzzle == null)
        {
            return;
        }

        Debug.Log("Step Trigger");
        _puzzle.TryTriggerStep(_stepIndex);
    }
}
