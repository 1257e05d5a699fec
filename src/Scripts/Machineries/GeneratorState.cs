/*
 * States read by the generator state machines. Idle states toggle the Working animator flag, and
 * the manual idle waits for a player reach. Cooking advances a timer and the progress view.
 * Producing waits for the end animation before calling GenerateFood. Each state exposes a flag
 * that the transition conditions read, and clears it on exit so the next visit starts fresh.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Plain idle that turns the Working flag off on entry and back on when leaving.
/// </summary>
internal class GeneratorIdleState : IState
{
    Animator _animator;

    public GeneratorIdleState(Animator anim)
    {
        _animator = anim;
    }

    public void OnEnter()
    {
        _animator.SetBool(GeneratorMachinery.HASH_WORK, false);
    }

    public void OnExit()
    {
        _animator.SetBool(GeneratorMachinery.HASH_WORK, true);
    }

    public void Tick()
    {
    }
}

public class GeneratorManualIdleState : IState
{
    private GeneratorManual _controller;
    private Animator _animator;
    public bool ShouldCook { get; private set; }

    public GeneratorManualIdleState(GeneratorManual controller, Animator anim)
    {
        _controller = controller;
        _animator = anim;
    }

    public void OnEnter()
    {
        // Subscribed only while idle, so reaching the machine during cooking or producing does
        // nothing here; OnExit removes the handler.
        _controller.Reachable.OnPlayerReached += TryStartCooking;
        _animator.SetBool(GeneratorMachinery.HASH_WORK, false);
    }

    void TryStartCooking()
    {
        // For example, CurCount 2 of max 3 sets ShouldCook, while 3 of 3 does not.
        if (_controller.CurCount < _controller.MaxCount)
        {
            ShouldCook = true;
        }
    }

    public void OnExit()
    {
        _controller.Reachable.OnPlayerReached -= TryStartCooking;
        ShouldCook = false;
        _animator.SetBool(GeneratorMachinery.HASH_WORK, true);
    }

    public void Tick()
    {
    }
}

internal class GeneratorCookingState : IState
{
    /// <summary>
    /// The timer keeps its value between visits and is reset only when it reaches the duration.
    /// </summary>
    float _timer;
    readonly float _duration;
    readonly FoodProgressView _progressView;
    Animator _animator;
    public bool Producing { get; private set; }
    private AudioClip _workClip;
    private AudioSource _source;

    public GeneratorCookingState(Animator anim, float duration, FoodProgressView progressView, AudioClip workClip)
    {
        _animator = anim;
        _workClip = workClip;
        _timer = 0;
        _duration = duration;
        _progressView = progressView;
    }

    public void OnEnter()
    {
        // A new work sound starts only if the previously returned source is missing or has
        // stopped, so re-entering does not stack copies.
        if (_source == null || !_source.isPlaying)
        {
            _source = SceneSingleton<SoundManager>.I.PlaySound(_workClip, .75f, -1f, false);
        }
    }

    public void Tick()
    {
        _timer += Time.deltaTime;
        // Reports the elapsed fraction, for example 1.5 s of a 3 s duration gives 0.5. At or past
        // the duration, the timer and view reset and Producing is raised.
        _progressView.UpdateProgress(_timer / _duration);
        if (_timer >= _duration)
        {
            _timer = 0;
            _progressView.UpdateProgress(0);
            Producing = true;
        }
    }

    public void OnExit()
    {
        Producing = false;
    }
}

internal class GeneratorProducingState : IState
{
    private readonly GeneratorMachinery _controller;
    private Animator _animator;

    public GeneratorProducingState(GeneratorMachinery controller, Animator anim)
    {
        _controller = controller;
        _animator = anim;
    }

    public void OnEnter()
    {
        _animator.SetTrigger(GeneratorMachinery.HASH_END);
        // The coroutine runs on the controller MonoBehaviour because the state is not a component.
        _controller.StartCoroutine(WaitForProcessAnimation());
    }

    IEnumerator WaitForProcessAnimation()
    {
        // Waits one frame so the trigger can take effect, then polls layer 0 until its normalized
        // time reaches 0.9.
        yield return null;
        while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < .9f)
        {
            yield return null;
        }
        _controller.GenerateFood();
    }

    public void Tick()
    {
    }

    public void OnExit()
    {
    }
}
