/*
 * Acts as the UI marker placed over the target of a tutorial step, and reports presses to the
 * tutorial managers. A click raises OnTutorialMarkerPressed. Holding the pointer down for
 * _holdTooltipTime real-time seconds raises OnIconHeld, and releasing earlier cancels that hold
 * timer.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TutorialAdvanceMarker : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private Image _graphics;
    [SerializeField] private float _holdTooltipTime = 1f;
    
    public event Action OnTutorialMarkerPressed;
    public event Action OnIconHeld;

    private RectTransform _rectTransform;

    private Coroutine _waitCoroutine;
    private CanvasGroup _canvasGroup;


    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
        // The true argument includes inactive children, so the group is found even when its object
        // starts disabled.
        _canvasGroup = GetComponentInChildren<CanvasGroup>(true);

    }

    public void ToggleClickThrough(bool toggle)
    {
        // With toggle true the group stops blocking raycasts, so clicks reach whatever lies
        // underneath, such as the blocker.
        _canvasGroup.blocksRaycasts = !toggle;
    }

    public void SetPosition(Vector3 pos)
    {
        // Only the image is switched here; the object and its pointer handlers stay active after
        // Disable.
        _graphics.enabled = true;
        transform.position = pos;
    }

    public void Disable()
    {
        _graphics.enabled = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnTutorialMarkerPressed?.Invoke();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (_waitCoroutine != null)
        {
            StopCoroutine(_waitCoroutine);
            _waitCoroutine = null;
        }
        // Each press restarts the timer, so only one hold timer is ever running.
        _waitCoroutine = StartCoroutine(ShowHintTooltip());
    }

    IEnumerator ShowHintTooltip()
    {
        // Real-time waiting keeps the hold working while Time.timeScale is 0 or slowed.
        yield return new WaitForSecondsRealtime(_holdTooltipTime);
        OnIconHeld?.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_waitCoroutine != null)
        {
            StopCoroutine(_waitCoroutine);
            _waitCoroutine = null;
        }
    }
}
