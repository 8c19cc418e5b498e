/*
 * Runs a chain of timed platform steps: each step turns its platforms on for a set time, then off
 * again. Triggers must come in order. The current step activates and moves the index forward,
 * while the step just before it can be triggered again without moving it. Running timers are kept
 * per step in _stepRoutines, so a repeat trigger can restart a timer or be ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlatformChainPuzzle : MonoBehaviour
{
    [Header("Sequence")]
    [SerializeField]
    private List<Step> _steps = new List<Step>();

    [Header("Timing")]
    [SerializeField]
    private float _defaultDuration = 5.0f;

    [Header("Rules")]
    [SerializeField]
    private bool _restartTimerIfTriggeredAgain = true;

    [SerializeField]
    private bool _loop;

    /// <summary>
    /// Holds one coroutine per step index; RunStep removes its own entry when its timer ends.
    /// </summary>
    private readonly Dictionary<int, Coroutine> _stepRoutines = new Dictionary<int, Coroutine>();

    private int _currentStepIndex;

    public void TryTriggerStep(int stepIndex)
    {
        // Example: with _currentStepIndex at 2, index 2 activates and moves the index to 3, index
        // 1 runs again without moving it, and any other index is ignored.
        if (stepIndex == _currentStepIndex)
        {
            Debug.Log("TryTriggerStep - 1");
            ActivateStep(stepIndex, true);
        }
        else if (stepIndex == _currentStepIndex - 1)
        {
            Debug.Log("TryTriggerStep - 2");
            ActivateStep(stepIndex, false);
        }
    }

    private void ActivateStep(int index, bool advanceIndex)
    {
        if (index < 0 || index >= _steps.Count)
        {
            return;
        }

        var step = _steps[index];
        // A durationOverride of 0 or less falls back to _defaultDuration.
        var duration = step.durationOverride > 0 ? step.durationOverride : _defaultDuration;

        if (_stepRoutines.TryGetValue(index, out var running) && running != null)
        {
            if (_restartTimerIfTriggeredAgain)
            {
                StopCoroutine(running);
                _stepRoutines.Remove(index);
            }
            else
            {
                return;
            }
        }

        Debug.Log("GOOOO");
        if (advanceIndex)
        {
            // Without _loop the index stops at _steps.Count, where only the last step can still be
            // triggered; with _loop it wraps to 0.
            _currentStepIndex++;

            if (_loop && _currentStepIndex >= _steps.Count)
            {
                _currentStepIndex = 0;
            }
        }

        _stepRoutines[index] = StartCoroutine(RunStep(index, step, duration));
    }

    private IEnumerator RunStep(int index, Step step, float duration)
    {
        if (step.disablePreviousPlatforms)
        {
            // Turns off every earlier step's platforms, even those whose own timers are still
            // running; those timers switch them off again when they end.
            DisablePlatformsUpTo(index - 1);
        }

        foreach (var go in step.platformsToEnable)
        {
            if (go)
            {
                go.SetActive(true);
            }
        }

        yield return new WaitForSeconds(duration);

        foreach (var go in step.platformsToEnable)
        {
            if (go)
            {
                go.SetActive(false);
            }
        }

        _stepRoutines.Remove(index);
    }

    private void DisablePlatformsUpTo(int lastIndexInclusive)
    {
        // Clamping keeps the loop inside the list, so -1, as passed for step 0, disables nothing.
        lastIndexInclusive = Mathf.Clamp(lastIndexInclusive, -1, _steps.Count - 1);

        for (var i = 0; i <= lastIndexInclusive; i++)
        {
            foreach (var go in _steps[i].platformsToEnable)
            {
                if (go)
                {
                    go.SetActive(false);
                }
            }
        }
    }

    [System.Serializable]
    public class Step
    {
        [Tooltip("Durata attivazione (se 0 usa default del manager)")]
        public float durationOverride = 0f;

        [Tooltip(
            "Se vero: quando si attiva questo step, disattiva tutte le piattaforme degli step precedenti"
        )]
        public bool disablePreviousPlatforms;

        [Tooltip("Piattaforme da attivare quando questo step viene triggerato")]
        public List<GameObject> platformsToEnable = new List<GameObject>();
    }
}
