/*
 * Fades a CanvasGroup's alpha along an animation curve over a set duration in unscaled time, so it
 * still runs while timeScale is 0. FadeCanvas is the coroutine that does the work: Loader runs it
 * through SetEffect, or OnEnable starts it itself when the auto-start flag is set. A fade in walks
 * the curve from 0 to 1 and a fade out walks it from 1 to 0. Once time runs out, alpha is snapped
 * to the curve's end value.
 */
using System.Collections;
using UnityEngine;

public class FadeEffect : MonoBehaviour
{
    public enum Direction
    {
        None,
        FadeIn,
        FadeOut
    }
    [SerializeField] private float _duration = 5f;
    [SerializeField] private AnimationCurve _animationCurve;
    [SerializeField] private CanvasGroup _canvasGroup;
    [SerializeField] private Direction _direction;
    [SerializeField] private bool _onEnable = false;

    public IEnumerator SetEffect(Direction dir)
    {
        return FadeCanvas(_canvasGroup, dir, _duration);
    }

    private void OnEnable()
    {
        // A curve with no keys would evaluate to a constant, so an ease-in-out from 0 to 1 is put
        // in its place before any fade can use it.
        if (_animationCurve.length == 0)
        {
            Debug.Log("Animation curve not assigned: Create a default animation curve");
            _animationCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        }

        if (!_onEnable)
        {
            return;
        }

        if (_direction == Direction.FadeIn)
        {
            // Any direction other than FadeIn, None included, fades out here.
            StartCoroutine(FadeCanvas(_canvasGroup, Direction.FadeIn, _duration));
        }
        else
        {
            StartCoroutine(FadeCanvas(_canvasGroup, Direction.FadeOut, _duration));
        }
    }

    /// <summary>
    /// The curve always comes from this component, whichever CanvasGroup is passed in. With None,
    /// the coroutine ends at once and leaves alpha untouched.
    /// </summary>
    public IEnumerator FadeCanvas(CanvasGroup canvasGroup, Direction direction, float duration)
    {
        if (direction == Direction.None)
        {
            yield break;
        }
        
        // Fixed Unscaled to support both timeScale States
        float startTime = Time.unscaledTime;
        float endTime = Time.unscaledTime + duration;
        float timeElapsed = 0f;
        
        if (direction == Direction.FadeIn)
        {
            canvasGroup.alpha = _animationCurve.Evaluate(0f);
        }
        else
        {
            canvasGroup.alpha = _animationCurve.Evaluate(1f);
        }
        
        while (Time.unscaledTime <= endTime)
        {
            timeElapsed = Time.unscaledTime - startTime;
            // This equals timeElapsed / duration. On the first frame elapsed is 0, so
            // 1/(duration/0) is 1/infinity, which is 0. With a 5 s duration and 2 s elapsed it
            // gives 0.4. Inside the loop elapsed never passes duration, so the value stays within
            // 0 to 1.
            float percentage = 1f / (duration / timeElapsed);
            
            if (direction == Direction.FadeOut)
            {
                canvasGroup.alpha = _animationCurve.Evaluate(1f - percentage);
            }
            else
            {
                canvasGroup.alpha = _animationCurve.Evaluate(percentage);
            }

            yield return null;
        }

        // The last frame in the loop usually stops short of the end, so alpha is set to the
        // curve's end value here.
        if (direction == Direction.FadeIn)
        {
            canvasGroup.alpha = _animationCurve.Evaluate(1f);
        }
        else
        {
            canvasGroup.alpha = _animationCurve.Evaluate(0f);            
        }
    }
}
