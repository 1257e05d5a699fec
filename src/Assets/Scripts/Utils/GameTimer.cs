/*
 * Counts down the level's remaining time in one-second steps with a coroutine and broadcasts each
 * value through OnTimerChanged. StartTimer runs whenever DialogueManager reports dialogue state:
 * it always reloads LevelDuration, but it starts counting only when dialogue is not playing. A
 * freeze request pauses the count for the given time at the next step, and a tutorial input
 * request pauses it until released. When the count drops below zero it is set to zero, and if the
 * active profile's "timer" value is 1 the game is finished.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameTimer: SceneSingleton<GameTimer>
{
    [SerializeField] private AudioClip _onTimerUnfreeze; // sfx
    private float _timer;
    private WaitForSeconds _waitFreeze;

    public static event Action<float> OnTimerChanged;
    public static event Action<bool> OnTimerFrozen;
    private bool _timerFroze;

    private bool _stopped;

    public bool HasTimerEnded
    {
        get
        {
            // True only in timer mode, and only after the countdown has been clamped to zero.
            if ((int)ProfileManager.GetDataFromActiveProfile("timer").Value == 1 && _timer == 0)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Only the latest freeze duration is kept; the coroutine consumes the flag at its next step.
    /// </summary>
    public void FreezeTimer(float freezeTime)
    {
        _timerFroze = true;
        _waitFreeze = new WaitForSeconds(freezeTime);
        OnTimerFrozen?.Invoke(true);
    }

    protected override void Init() { }

    private void OnEnable()
    {
        DialogueManager.OnDialogueStateChanged += StartTimer;
        TutorialManager.OnInputRequested += StopTimer;
    }

    private void StopTimer(bool stop) => _stopped = stop;

    private void StartTimer(bool dialoguePlaying, BaseLevelConfig config)
    {
        _timer = config.LevelDuration;
        OnTimerChanged?.Invoke(_timer);

        if (!dialoguePlaying)
            StartCoroutine(UpdateTimer());
    }

    private IEnumerator UpdateTimer()
    {
        float second = 1;
        var wait = new WaitForSeconds(second);
        // The loop runs while _timer is 0 or more, so a LevelDuration of 60 reports 60 down to 0,
        // which is 61 values, before it exits.
        while (_timer >= 0)
        {
            if (_stopped)
            {
                // While stopped, it waits a frame and checks again without counting.
                yield return null;
                continue;
            }

            if (_timerFroze)
            {
                // The flag is cleared before the wait, so a freeze requested during it is handled
                // at the following step.
                _timerFroze = false;
                // Freeze the actual timer
                yield return _waitFreeze;
                OnTimerFrozen?.Invoke(false);
                // Play Time restored SFX 
                SoundManager.I.PlaySound(_onTimerUnfreeze, 1f);
            }

            OnTimerChanged?.Invoke(_timer);
            _timer -= second;
            yield return wait;
        }
        _timer = 0;
        if ((int)ProfileManager.GetDataFromActiveProfile("timer").Value == 1)
        {
            GameManager.I.FinishGame();
        }
    }

    protected override void OnDestroy()
    {
        _stopped = false;
        DialogueManager.OnDialogueStateChanged -= StartTimer;
        TutorialManager.OnInputRequested -= StopTimer;
        base.OnDestroy();
    }
}
