/*
 * When a Reality or Dream character enters, sets SwitchController's switching permission, or
 * otherwise its sync permission, to _status.
 */
using UnityEngine;

public class UnlockSwitch : MonoBehaviour
{
    [SerializeField]
    private bool _activeSwitch;

    [SerializeField]
    private bool _status;

    [SerializeField]
    private bool _activeSync;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Reality") && !other.CompareTag("Dream"))
        {
            return;
        }

        // Switching comes first: with both flags set, only EnableSwitching runs.
        if (_activeSwitch)
        {
            SwitchController.Instance.EnableSwitching(_status);
        }
        else if (_activeSync)
        {
            SwitchController.Instance.EnableSync(_status);
        }
    }
}
