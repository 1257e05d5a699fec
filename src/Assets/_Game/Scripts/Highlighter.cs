/*
 * Plays a punch-scale tween on a target transform each time the Clickable is clicked.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(Clickable))]
public class Highlighter : MonoBehaviour
{
    [SerializeField] Transform _highlightTarget;
    [SerializeField] float _power = 0.2f;
    [SerializeField] float _duration = 0.25f;
    Clickable _clickable;

    private void Awake()
    {
        // GetComponentInParent also searches this object, where RequireComponent guarantees a
        // Clickable.
        _clickable = this.GetComponentInParent<Clickable>();
        _clickable.OnClicked += Highlight;
    }

    private void Highlight(Clickable clickable)
    {
        if (_highlightTarget == null)
            return;

        // Rewinding first resets the previous punch, so rapid clicks don't stack scale.
        _highlightTarget.DORewind();
        _highlightTarget.DOPunchScale(Vector3.one * _power, _duration, 10);
    }

    private void OnDestroy()
    {
        _clickable.OnClicked -= Highlight;
    }
}
