/*
 * Shows a text message by turning on the popup's whole object and hides it by turning it off;
 * Awake leaves it hidden.
 */
using TMPro;
using UnityEngine;

public class HintPopup : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _text;

    private void Awake()
    {
        if (_text == null) _text = GetComponentInChildren<TMP_Text>();
        Hide();
    }

    public void Show(string message)
    {
        _text.text = message;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
