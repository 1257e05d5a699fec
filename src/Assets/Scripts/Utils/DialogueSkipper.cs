/*
 * Turns a UI pointer click on this object into a static event, which DialogueManager handles to
 * advance lines.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class DialogueSkipper : MonoBehaviour, IPointerClickHandler
{
    public static event Action OnSkipperClicked;

    public void OnPointerClick(PointerEventData eventData)
    {
        OnSkipperClicked?.Invoke();
    }
}
