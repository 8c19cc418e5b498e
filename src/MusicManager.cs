/*
 * Plays looping background music through an AudioSource it adds to its own object, fading in on
 * play and out on stop. Only one fade coroutine is kept, in _fade, and a new fade cancels the old
 * one. While _isFading is set, SetVolume only stores the level as the fade target and leaves the
 * current volume alone.
 */
using System.Collections;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    private AudioSource _audioSource;

    private float _targetVolume = 1f;

    private bool _isFading;

    private Coroutine _fade;

    private void Awake()
    {
        _audioSource = gameObject.AddComponent<AudioSource>();
        _audioSource.loop = true;
        _audioSource.volume = 0f; // parte silenziosa per il fade-in
    }

    public void PlayMusic(AudioClip clip, float fadeDuration = 1f)
    {
        // Asking for the clip that is already playing does nothing, so entering the same music
        // trigger again does not restart the track.
        if (_audioSource.clip == clip && _audioSource.isPlaying)
        {
            return;
        }

        _audioSource.clip = clip;
        _audioSource.Play();
        // A fade still running, such as a fade-out, is cancelled so it cannot stop the new music.
        if (_fade != null) StopCoroutine(_fade);
        _fade = StartCoroutine(FadeIn(fadeDuration));
    }

    public void StopMusic(float fadeDuration = 1f)
    {
        if (_fade != null) StopCoroutine(_fade);
        _fade = StartCoroutine(FadeOut(fadeDuration));
    }

    private IEnumerator FadeIn(float duration)
    {
        _isFading = true;
        var startVolume = 0f;
        var elapsedTime = 0f;
        while (elapsedTime < duration)
        {
            // Rises from 0 toward _targetVolume; with duration 1 and about 0.5 s elapsed, the
            // volume is about half the target. A duration of 0 or less skips the loop and sets the
            // target at once.
            _audioSource.volume = Mathf.Lerp(startVolume, _targetVolume, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        _audioSource.volume = _targetVolume;
        _isFading = false;
    }

    private IEnumerator FadeOut(float duration)
    {
        _isFading = true;
        var startVolume = _audioSource.volume;
        var elapsedTime = 0f;
        while (elapsedTime < duration)
        {
            _audioSource.volume = Mathf.Lerp(startVolume, 0f, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Once the source is stopped, the volume goes back to the level the fade started from.
        _audioSource.Stop();
        _audioSource.volume = startVolume;
        _isFading = false;
    }

    public void SetVolume(float volume)
    {
        if (!_isFading) _audioSource.volume = Mathf.Clamp01(volume);
        _targetVolume = volume;
    }
}
