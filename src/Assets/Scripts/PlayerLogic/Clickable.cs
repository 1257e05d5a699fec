using System;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Collider2D))]
public class Clickable : MonoBehaviour, IPointerClickHandler // OnMouseDown is not working fully with UI so we need to use IPointerClickHandler.
{
    public event Action<Clickable> OnClicked;

    /// <summary>
    /// Raises the same OnClicked event as a real pointer click, without needing input.
    /// </summary>
    public void TriggerClick() => OnClicked?.Invoke(this);
    
    public void OnPointerClick(PointerEventData eventData) => OnClicked?.Invoke(this);
}
