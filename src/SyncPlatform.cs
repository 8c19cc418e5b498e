/*
 * Sync platform for one world: when a Reality or Dream character enters or leaves, it reports this
 * platform to SwitchController, and it plays an optional clip on entry.
 */
using UnityEngine;

public class SyncPlatform : MonoBehaviour
{
    public enum PlatformType
    {
        Reality,

        Dream,
    }

    public PlatformType type;

    public AudioSource audioSource;

    public AudioClip clip;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Reality") && !other.CompareTag("Dream"))
        {
            return;
        }

        // Reports the platform's own type, not the tag of the character that entered, so either
        // character sets that world's flag.
        SwitchController.Instance.PlayerEnteredPlatform(type, gameObject);

        if (audioSource != null && clip != null)
        {
            audioSource.PlayOneShot(clip);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Reality") && !other.CompareTag("Dream"))
        {
            return;
        }

        SwitchController.Instance.PlayerExitedPlatform(type);
    }
}
