/*
 * Two states for ImmediateMachinery. Idle listens for the player reaching the machine and raises
 * OnCooldown after a successful replace. Cooldown plays the sound, advances a timer against
 * CooldownTime, and clears OnCooldown when the time is up.
 */
using DG.Tweening;
using UnityEngine;

internal class ImmediateCooldownState : IState
{
    private readonly ImmediateMachinery _controller;
    private readonly FoodProgressView _progressView;
    private float _timer;
    private Animator _animator;
    private AudioClip _audioClip;

    public ImmediateCooldownState(ImmediateMachinery controller, Animator anim, FoodProgressView progressView, AudioClip audioClip)
    {
        _controller = controller;
        _animator = anim;
        _progressView = progressView;
        _audioClip = audioClip;
    }

    public void OnEnter()
    {
        // The progress view is hidden on both entry and exit, while Tick keeps feeding it the
        // elapsed fraction.
        _progressView.gameObject.SetActive(false);
        SceneSingleton<SoundManager>.I.PlaySound(_audioClip, .75f, -1f, false);
    }

    public void Tick()
    {
        _timer += Time.deltaTime;
        // For example, with a CooldownTime of 4, after 2 s it reports 0.5; once the timer reaches
        // 4 it resets and OnCooldown is cleared, which sends the machine back to idle.
        _progressView.UpdateProgress(_timer / _controller.CooldownTime);
        if (_timer < _controller.CooldownTime)
        {
            return;
        }
        _timer = 0;
        _controller.OnCooldown = false;
        // The animator parameters come from the CookingMachinery hashes.
        _animator.SetBool(CookingMachinery.HASH_WORK, false);
        _animator.SetTrigger(CookingMachinery.HASH_END);
    }

    public void OnExit()
    {
        _progressView.gameObject.SetActive(false);
    }
}

public class ImmediateIdleState : IState
{
    private readonly ImmediateMachinery _controller;
    private Animator _animator;

    public ImmediateIdleState(ImmediateMachinery controller, Animator anim)
    {
        _controller = controller;
        _animator = anim;
    }

    public void OnEnter()
    {
        _controller.Reachable.OnPlayerReached += TryReplacingFoodInPlayerSlots;
    }

    void TryReplacingFoodInPlayerSlots()
    {
        if (!_controller.ReplaceFood())
        {
            return;
        }
        _animator.SetBool(CookingMachinery.HASH_WORK, true);
        // Set only after a successful replace; this flag is what triggers the move to cooldown.
        _controller.OnCooldown = true;
    }

    public void Tick()
    {
    }

    public void OnExit()
    {
        _controller.Reachable.OnPlayerReached -= TryReplacingFoodInPlayerSlots;
    }
}
