using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Raises OnBlockerClicked when the UI element is clicked, exposes its RectTransform for others,
/// and can switch its own object off.
/// </summary>
public class RestaurantBlocker : MonoBehaviour, IPointerClickHandler
{
    private Image _image;
    private RectTransform _rectTransform;

    public RectTransform RectTransform => _rectTransform;
    public event Action OnBlockerClicked;

    public void OnPointerClick(PointerEventData eventData)
    {
        OnBlockerClicked?.Invoke();
    }

    private void Awake()
    {
        _image = GetComponent<Image>();
        _rectTransform = GetComponent<RectTransform>();
    }
    
    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
