/*
 * Scales its transform toward a set factor with DOTween, either as an endless yoyo pulse or a
 * limited one. It can also play a one-off punch; the pulse starts by itself on enable unless
 * turned off.
 */
using DG.Tweening;
using UnityEngine;

public class Popup : MonoBehaviour
{
    [SerializeField] private float _scale = 0.95f;
    [SerializeField] private float _duration = 1f;
    /// <summary>
    /// A loop count of -1 makes DOTween loop without end.
    /// </summary>
    [SerializeField] private int _numOfLoops = -1;
    [SerializeField] private Ease _ease = Ease.InOutSine;
    [SerializeField] private bool _onEnable = true;

    private Tween _tween;

    private void OnEnable()
    {
        if (_onEnable)
        {
            Execute(endless: true);
        }
    }
    
    public void Execute(bool endless = false)
    {
        if (endless)
        {
            transform.DORewind();
            // Only the endless path kills the stored tween before replacing it; the rewind first
            // returns the transform to the start of its running tweens.
            _tween?.Kill();
            _tween = transform.DOScale(Vector3.one * _scale, _duration)
                .SetEase(_ease)
                .SetLoops(-1, LoopType.Yoyo);
            
            return;
        }
        
        transform.DORewind();
        // This tween replaces the reference without killing the previous one.
        _tween = transform.DOScale(Vector3.one * _scale, _duration)
            .SetEase(_ease)
            .SetLoops(_numOfLoops, LoopType.Yoyo);
    }

    public void Shake()
    {
        transform.DORewind();
        // The punch is not kept in the stored tween, so Execute's kill does not reach it.
        transform.DOPunchScale(Vector3.one * _scale, _duration);
    }
}
