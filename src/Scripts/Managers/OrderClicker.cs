/*
 * Pointer handler for a customer's order. A non-right click moves the player toward the parent
 * Reachable and fires its Clickable. Holding the pointer down for _holdTooltipTime raises
 * OnTooltipRequested with the parent CustomerController. Releasing the pointer earlier cancels the
 * pending tooltip.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using System.Collections;

public class OrderClicker : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private float _holdTooltipTime = 1f;

    public static event Action<CustomerController> OnTooltipRequested;

    private Reachable _reachable;
    private Clickable _clickable;

    private Coroutine _waitCorotine;
    private CustomerController _controller;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Right-button events are ignored in all three pointer handlers.
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            return;
        }

        _reachable.TriggerPlayerMovementToThis();
        _clickable.TriggerClick();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            return;
        }

        // Any pending hold timer is stopped first, so at most one tooltip coroutine runs at a
        // time.
        if (_waitCorotine != null)
        {
            StopCoroutine(_waitCorotine);
            _waitCorotine = null;
        }
        _waitCorotine = StartCoroutine(ShowHintTooltip());
    }

    IEnumerator ShowHintTooltip()
    {
        yield return new WaitForSeconds(_holdTooltipTime);
        TriggetTooltip();
    }

    public void TriggetTooltip()
    {
        OnTooltipRequested?.Invoke(_controller);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            return;
        }

        if (_waitCorotine != null)
        {
            StopCoroutine(_waitCorotine);
            _waitCorotine = null;
        }
    }

    void Awake()
    {
        // All three references come from this object or its parents.
        _reachable = GetComponentInParent<Reachable>();
        _clickable = GetComponentInParent<Clickable>();
        _controller = GetComponentInParent<CustomerController>();
    }
}
