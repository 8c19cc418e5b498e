/*
 * When a Reality or Dream character enters, opens an obstacle by deactivating it, by firing the
 * animator's "Open" trigger, or both, as the inspector flags set. With _closeObstacleOnExit,
 * leaving reverses both actions.
 */
using UnityEngine;

public class UnlockObstacle : MonoBehaviour
{
    [SerializeField]
    private GameObject _obstacle; // assegna nell'inspector

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private bool _disableGameObject;

    [SerializeField]
    private bool _closeObstacleOnExit;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Reality") && !other.CompareTag("Dream"))
        {
            return;
        }

        if (_disableGameObject)
        {
            _obstacle.SetActive(false);
        }

        if (_animator)
        {
            _animator.SetTrigger("Open");
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Checked first, so by default the obstacle stays open after the character leaves.
        if (!_closeObstacleOnExit)
        {
            return;
        }

        if (!other.CompareTag("Reality") && !other.CompareTag("Dream"))
        {
            return;
        }

        if (_disableGameObject)
        {
            _obstacle.SetActive(true);
        }

        if (_animator)
        {
            _animator.SetTrigger("Close");
        }
    }
}
