/*
 * States of the music box cycle. Waiting for a click comes first. Playing boosts occupied
 * customers and waits for the animation to finish. Cooldown then counts the duration down. Each
 * state exposes a flag that the transitions read and clears it in OnExit.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

internal class MusicWaitInput : IState
{
    public bool Clicked { get; private set; }
    Clickable _clickable { get; }

    public MusicWaitInput(Clickable clickable)
    {
        _clickable = clickable;
    }

    public void OnEnter()
    {
        // Subscribed only while waiting, so clicks during play or cooldown are ignored.
        _clickable.OnClicked += StartPlaying;
    }

    void StartPlaying(Clickable clickable)
    {
        Clicked = true;
    }

    public void Tick()
    {
    }

    public void OnExit()
    {
        Clicked = false;
        _clickable.OnClicked -= StartPlaying;
    }
}

internal class MusicPlayState : IState
{
    public bool Done { get; private set; }
    CustomerController[] _customerSeats;
    float _powerupBuff;
    private readonly AudioClip _musicBox;
    Animator _animator;

    public MusicPlayState(Animator anim, CustomerController[] customerSeats, float powerupBuff, AudioClip musicBox)
    {
        _animator = anim;
        _customerSeats = customerSeats;
        _powerupBuff = powerupBuff;
        _musicBox = musicBox;
    }

    public void OnEnter()
    {
        _animator.SetBool(MusicBox.HASH_WORK, true);
        SceneSingleton<SoundManager>.I.PlaySound(_musicBox, .75f, -1f, false);
        // Only seats that are occupied at this moment get extra wait time, once per play.
        foreach (var customer in _customerSeats.Where(c => c.Occupied))
        {
            customer.IncreaseCustomerWaitTime(_powerupBuff);
        }
        // The coroutine is hosted on the MusicBox found above the animator, because states cannot
        // run coroutines themselves.
        _animator.GetComponentInParent<MusicBox>().StartCoroutine(WaitForAnimationEnd());
    }

    IEnumerator WaitForAnimationEnd()
    {
        // Waits a frame for the Working flag to take effect, then polls layer 0 until its
        // normalized time exceeds 0.9 before clearing the flag and raising Done.
        yield return null;
        while (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= .9f)
        {
            yield return null;
        }
        _animator.SetBool(MusicBox.HASH_WORK, false);
        Done = true;
    }

    public void Tick()
    {
    }

    public void OnExit()
    {
        Done = false;
    }
}

internal class MusicCooldownState : IState
{
    float _powerupDuration;
    float _timer;
    Animator _animator;

    public bool Done { get; private set; }

    public MusicCooldownState(Animator anim, float powerupDuration)
    {
        _animator = anim;
        _powerupDuration = powerupDuration;
        _timer = 0;
    }

    public void OnEnter()
    {
        // The Reloading flag stays on for the whole cooldown and is cleared on exit.
        _animator.SetBool(MusicBox.HASH_COOLDOWN, true);
    }

    public void Tick()
    {
        // For example, a duration of 5 needs 5 s of accumulated Tick time; the timer then resets
        // so the next cooldown starts from zero.
        _timer += Time.deltaTime;
        if (_timer < _powerupDuration)
        {
            return;
        }
        _timer = 0;
        Done = true;
    }

    public void OnExit()
    {
        _animator.SetBool(MusicBox.HASH_COOLDOWN, false);
        Done = false;
    }
}
