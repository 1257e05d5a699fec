/*
 * Raises OnDifficultyChosen when the player clicks its Toggle while it is off; clicks on a toggle
 * that is already on do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class DifficultyToggle : MonoBehaviour, IPointerClickHandler
{
    private Toggle _toggle;
    public event Action OnDifficultyChosen;

    public Toggle Toggle => _toggle;

    private void Awake()
    {
        _toggle = GetComponent<Toggle>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_toggle.isOn)
            return;

        OnDifficultyChosen();
    }
}
