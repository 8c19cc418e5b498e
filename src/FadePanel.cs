/*
 * Moves the CanvasGroup's alpha between two ends over a duration, with a coroutine stepped once
 * per frame by the scaled Time.deltaTime.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Full-screen black panel over the UI. FadeOut uncovers the screen and FadeIn covers it.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class FadePanel : MonoBehaviour
{
    private CanvasGroup _canvasGroup;

    private void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    public void FadeOut(float duration)
    {
        StartCoroutine(Fade(1f, 0f, duration));
    }

    public void FadeIn(float duration)
    {
        StartCoroutine(Fade(0f, 1f, duration));
    }

    private IEnumerator Fade(float startAlpha, float endAlpha, float duration)
    {
        var elapsedTime = 0f;
        while (elapsedTime < duration)
        {
            _canvasGroup.alpha = Mathf.Lerp(startAlpha, endAlpha, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // The loop stops short of t = 1, so this sets the exact end; a duration of 0 skips the
        // loop and jumps straight there.
        _canvasGroup.alpha = endAlpha;
    }
}
