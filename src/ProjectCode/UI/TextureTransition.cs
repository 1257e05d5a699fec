/*
 * Animates a float parameter of a material, _CutOff by default, over _duration in unscaled time.
 * It first waits for the FadeEffect on the same object to finish. SetEffect ignores calls while a
 * fade-in is running, as tracked by _curDir. A fade-in runs the curve from 0 to 1 and ends at
 * exactly 1. A fade-out runs it backwards and ends at 0, or returns at once if the value is
 * already 0.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Changes alpha value of the material. 
/// </summary>
public class TextureTransition : MonoBehaviour
{
    [SerializeField] private string _matParameter = "_CutOff";
    [SerializeField] private string _matTexture = "_MainTex";
    [SerializeField] private Material _material;
    [SerializeField] private AnimationCurve _animationCurve;
    [SerializeField] private float _duration;
    private FadeEffect.Direction _curDir;
    private FadeEffect _fadeEffect;

    private void Awake()
    {
        _fadeEffect = GetComponent<FadeEffect>();
    }
    
    public IEnumerator SetEffect(FadeEffect.Direction dir)
    {
        // Only a running fade-in blocks a new call; a fade-out in progress does not.
        if (_curDir == FadeEffect.Direction.FadeIn) yield break;
        yield return StartCoroutine(FadeMaterial(dir, _duration));
    }

    public IEnumerator FadeMaterial(FadeEffect.Direction direction, float duration)
    {
        yield return StartCoroutine(_fadeEffect.SetEffect(direction));
        _curDir = direction;
        
        if(_material.GetFloat(_matParameter) == 0f && direction == FadeEffect.Direction.FadeOut)
            yield break;
        
        // Unscaled time keeps the transition running while Time.timeScale is 0.
        var startTime = Time.unscaledTime;
        var endTime = Time.unscaledTime + duration;
        var dur = 0f;
        
        if (direction == FadeEffect.Direction.FadeIn)
            _material.SetFloat(_matParameter, _animationCurve.Evaluate(0f));
        else
            _material.SetFloat(_matParameter, _animationCurve.Evaluate(1f));
        
        while (Time.unscaledTime <= endTime)
        {
            dur = Time.unscaledTime - startTime;
            // Equivalent to dur / duration. For example, 0.3 s into a 1.2 s transition gives t =
            // 0.25.
            var t = 1f / (duration / dur);
            
            if (direction == FadeEffect.Direction.FadeOut)
                _material.SetFloat(_matParameter, _animationCurve.Evaluate(1f - t));
            else
                _material.SetFloat(_matParameter, _animationCurve.Evaluate(t));
            
            yield return null;
        }
        
        // Snaps to the exact endpoint, since the last frame's t rarely lands on 0 or 1.
        if (direction == FadeEffect.Direction.FadeIn)
            _material.SetFloat(_matParameter, 1f);
        else
            _material.SetFloat(_matParameter, 0f);

        _curDir = FadeEffect.Direction.None;
    }
}
