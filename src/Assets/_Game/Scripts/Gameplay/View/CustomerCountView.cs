/*
 * Mirrors CustomerManager's static customer-count event into a child text, subscribing only while
 * enabled, so the text changes only when that event fires.
 */
using TMPro;
using UnityEngine;

public class CustomerCountView : MonoBehaviour
{
    private TextMeshProUGUI _text;

    private void OnEnable()
    {
        CustomerManager.OnNumberOfCustomersChanged += NumberOfCustomersChanged;
        _text = GetComponentInChildren<TextMeshProUGUI>();
    }

    private void NumberOfCustomersChanged(int value)
    {
        _text.text = value.ToString();
    }

    private void OnDisable()
    {
        CustomerManager.OnNumberOfCustomersChanged -= NumberOfCustomersChanged;
    }
}
