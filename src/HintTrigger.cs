/*
 * Shows a hint popup above this trigger while a Reality or Dream character is inside. The popup is
 * created on first entry under worldCanvas and reused after that. A count of characters inside
 * decides when it is hidden.
 */
using UnityEngine;

public class HintTrigger : MonoBehaviour
{
    [TextArea]
    [SerializeField]
    private string message = "Premi R1 per sincronizzare";

    [SerializeField]
    private HintPopup popupPrefab;

    [SerializeField]
    private Transform worldCanvas;

    [SerializeField]
    private Vector3 popupOffset = new Vector3(0, 2f, 0);

    private HintPopup _popupInstance;

    private int _charactersInside;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Reality") && !other.CompareTag("Dream"))
        {
            return;
        }

        // Counting entries lets both characters share the trigger: with both inside, one leaving
        // takes the count from 2 to 1 and the popup stays up.
        _charactersInside++;

        if (_popupInstance == null)
            _popupInstance = Instantiate(
                popupPrefab,
                transform.position + popupOffset,
                Quaternion.identity,
                worldCanvas
            );

        _popupInstance.transform.position = transform.position + popupOffset;
        _popupInstance.Show(message);
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Reality") && !other.CompareTag("Dream"))
        {
            return;
        }

        // Hidden only when the last character inside has left.
        if (--_charactersInside <= 0 && _popupInstance != null)
        {
            _popupInstance.Hide();
        }
    }
}
