/*
 * Plays the assigned clip as a one-shot on each PlayAudio call.
 */
using UnityEngine;

public class FootstepAudio : MonoBehaviour
{
    public AudioSource AudioSource;
    public AudioClip AudioClip;

    public void PlayAudio()
    {
        AudioSource.PlayOneShot(AudioClip);
    }
}
