/*
 * A clickable 2D target the player can be sent to. A pointer click other than the right button, or
 * TriggerPlayerMovementToThis, raises the static OnReachableClicked, but only while reachability
 * is on. TouchReachable raises this instance's OnPlayerReached.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// IPointerClickHandler on a 2D object needs a collider for the event system's physics raycast.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class Reachable : MonoBehaviour, IPointerClickHandler
{
    public static event Action<Reachable> OnReachableClicked;
    public event Action OnPlayerReached;
    public Vector2 ReachPoint => reachPoint.position;
    [SerializeField] private Transform reachPoint;
    private bool isReachable = true;

    /// <summary>
    /// Turning reachability off blocks both click paths. It does not block TouchReachable.
    /// </summary>
    public void ToggleReachability(bool toggle)
    {
        isReachable = toggle;
    }

    public void TriggerPlayerMovementToThis()
    {
        if (!isReachable)
        {
            return;
        }
        
        OnReachableClicked?.Invoke(this);
    }

    public void TouchReachable()
    {
        OnPlayerReached?.Invoke();
    }
    
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            return;
        }
        
        if (!isReachable)
        {
            return;
        }
        
        OnReachableClicked?.Invoke(this);
    }
}
