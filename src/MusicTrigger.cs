/*
 * When a Reality or Dream character enters, switches the music to this trigger's clip through the
 * scene's MusicManager.
 */
using UnityEngine;

public class MusicTrigger : MonoBehaviour
{
    [SerializeField]
    private AudioClip clip;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Reality") && !other.CompareTag("Dream"))
        {
            return;
        }

        FindAnyObjectByType<MusicManager>().PlayMusic(clip);
    }
}
