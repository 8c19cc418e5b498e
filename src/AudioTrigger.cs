/*
 * Plays a clip once, the first time a collider tagged Reality or Dream enters this object's
 * trigger.
 */
using UnityEngine;

public class AudioTrigger : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip clip;
    private bool hasPlayed;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Reality") && !other.CompareTag("Dream"))
        {
            return;
        }

        if (hasPlayed)
        {
            return;
        }

        audioSource.PlayOneShot(clip);
        // Later entries stay silent from here on.
        hasPlayed = true;
    }
}
