/*
 * A tile in an ordered-stepping puzzle: stepping on it sends platformId to
 * SequencePuzzleController, and the tile turns correctColor if the controller accepts the step.
 * ResetVisual, which the controller calls after a wrong step, restores the color read in Awake.
 */
using UnityEngine;

public class SequencePlatform : MonoBehaviour
{
    [SerializeField]
    private int platformId;

    [SerializeField]
    private SequencePuzzleController controller;

    [Header("Visuals")]
    [SerializeField]
    private Renderer platformRenderer;

    [SerializeField]
    private Color correctColor = Color.green;

    private Color _defaultColor;

    /// <summary>
    /// Set on entry and cleared on exit, so a character must step off before the same tile can
    /// count again.
    /// </summary>
    private bool _insideTrigger;

    private void Awake()
    {
        if (platformRenderer == null)
        {
            platformRenderer = GetComponent<Renderer>();
        }

        if (platformRenderer != null)
        {
            // Reading material gives this renderer its own material instance, so each tile's color
            // changes on its own.
            _defaultColor = platformRenderer.material.color;
        }
        else
        {
            Debug.LogWarning($"SequencePlatform ({name}): Renderer non trovato!");
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Reality") && !other.CompareTag("Dream"))
        {
            return;
        }

        if (_insideTrigger)
        {
            return;
        }

        _insideTrigger = true;

        // A step is considered “correctly activated” only if the platform
        // is correct *and* the sequence has not been completed yet
        if (controller != null && controller.OnPlatformStepped(platformId))
        {
            SetCorrectVisual();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Reality") && !other.CompareTag("Dream"))
        {
            return;
        }

        // Any tagged character leaving clears the flag, even if the other is still on the tile.
        _insideTrigger = false;
    }

    private void SetCorrectVisual()
    {
        if (platformRenderer != null)
        {
            platformRenderer.material.color = correctColor;
        }
    }

    public void ResetVisual()
    {
        if (platformRenderer != null)
        {
            platformRenderer.material.color = _defaultColor;
        }
    }
}
