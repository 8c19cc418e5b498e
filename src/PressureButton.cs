/*
 * While a Reality or Dream character touches this trigger, reports _buttonId as pressed to
 * DoubleObstacleController. It reports the button released when such a character leaves.
 */
using UnityEngine;

public class PressureButton : MonoBehaviour
{
    [SerializeField]
    private int _buttonId; // 0 or 1

    [SerializeField]
    private DoubleObstacleController _controller;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Reality") && !other.CompareTag("Dream"))
        {
            return;
        }

        _controller.SetButtonState(_buttonId, true);
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Reality") && !other.CompareTag("Dream"))
        {
            return;
        }

        _controller.SetButtonState(_buttonId, false);
    }
}
