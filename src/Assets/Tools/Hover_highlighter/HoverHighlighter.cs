/*
 * Gives a quick scale punch when the pointer enters. It rewinds tweens on the transform first, so
 * repeated hovers restart the effect rather than stacking.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class HoverHighlighter : MonoBehaviour, IPointerEnterHandler
{
    [SerializeField] private float _hoverPower = 1f;
    [SerializeField] private float _hoverDuration = 0.1f;
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        transform.DORewind();
        transform.DOPunchScale(Vector3.one * _hoverPower, _hoverDuration);
    }
}
