/*
 * Flashes a customer's Spine skeleton between white and red with a coroutine that updates every
 * frame until Stop restores white and halts it.
 */
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;
using SkeletonExtensions = Spine.Unity.SkeletonExtensions;

public class Blinker : MonoBehaviour
{
    [SerializeField] private float _blinkingSpeed = 4f;

    private Coroutine _coroutine;
    private Skeleton _graphics;
    
    public void Stop()
    {
        if (_graphics != null)
        {
            _graphics.SetColor(Color.white);
        }
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }
    }
    
    public void Blink(CustomerGraphics graphics)
    {
        _graphics = graphics.Skeleton;
        _coroutine = StartCoroutine(StartBlinking());
    }

    private IEnumerator StartBlinking()
    {
        while (true)
        {
            // PingPong moves a from 0 up to 1 and back; at speed 4 a full cycle takes 0.5 seconds.
            // Green and blue follow a, so a = 0 gives pure red and a = 1 white.
            float a = Mathf.PingPong(Time.time * _blinkingSpeed, 1f);
            _graphics.SetColor(new Color(1f, a, a));
            
            yield return null;
        }
    }
}
