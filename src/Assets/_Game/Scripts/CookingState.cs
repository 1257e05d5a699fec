/*
 * Active cooking phase: on entry it shows the food on the progress bar, starts the work animation
 * and cooking sound, and notifies listeners through ToggleCookingState. Tick advances a timer to
 * the duration given at construction. The cooked food then goes to a free stash, stays on the
 * machine, or moves to overcooking. OverCooking and FinishedCooking are the flags the state
 * machine reads, and OnExit clears both and unsubscribes from the reach and game-end events.
 */
using UnityEngine;
using System.Linq;

public class CookingState : IState
{
    float _timer;
    float _duration;

    CookingMachinery _controller;
    FoodProgressView _progressView;
    AudioClip _cookingClip;
    readonly AudioClip _foodCookedClip;
    AudioSource _audioSource;
    Animator _animator;

    public bool OverCooking { get; private set; }
    public bool FinishedCooking { get; private set; }

    #region Constructors

    public CookingState(CookingMachinery controller, Animator anim, AudioClip cookingClip, AudioClip foodCookedClip, float duration, FoodProgressView progressView)
    {
        _cookingClip = cookingClip;
        _foodCookedClip = foodCookedClip;
        _controller = controller;
        _animator = anim;
        _progressView = progressView;
        _timer = 0f;
        _duration = duration;
    }

    #endregion

    public void OnEnter()
    {
        // Entered with no food, the state finishes at once and skips the sound, animation and
        // subscriptions.
        if (_controller.CookingFoodInfo == null)
        {
            FinishedCooking = true;
            return;
        }

        _progressView.Init(_controller.CookingFoodInfo.FoodName);
        _animator.SetBool(CookingMachinery.HASH_WORK, true);

        //if another instance these machines do not have food then pass this instance's food to that instance
        _controller.Reachable.OnPlayerReached += TryToPassFoodToAnotherInstance;

        _audioSource = SceneSingleton<SoundManager>.I.PlaySound(_cookingClip, 0.75f, -1, false);

        _controller.ToggleCookingState(true);

        GameManager.OnGameEnded += StopSound;
    }

    /// <summary>
    /// While this machine is busy, a reach by the player is forwarded to the first same-type
    /// machine holding no food by touching its Reachable. That machine then handles the player's
    /// ingredient.
    /// </summary>
    void TryToPassFoodToAnotherInstance()
    {
        if (_controller.MachineryWithSameSpec == null)
            return;

        var emptyMachinery = _controller.MachineryWithSameSpec
           .Where(m => m != null && m != _controller && m.CookingFoodInfo == null)
           .FirstOrDefault();

        //reachable must be activated through code
        if (emptyMachinery != null)
            emptyMachinery.Reachable.TouchReachable();
    }

    public void Tick()
    {
        _timer += Time.deltaTime;

        // Example: duration 4 s after 1 s gives a fill of 0.25.
        _progressView.UpdateProgress(_timer / _duration);

        if (_timer < _duration)
            return;

        if (_controller.Stashes != null)
        {
            // Null stashes fail this predicate, so any null entry makes noStashActive false.
            var noStashActive = _controller.Stashes.All(s => s != null && s.gameObject.activeSelf == false);
            // With no active stashes this All over an empty sequence is true, so it also counts as
            // full.
            var allStashAreFull = _controller.Stashes.Where(s => s != null && s.gameObject.activeSelf == true).
                All(s => s.FoodStashed == true);

            if (noStashActive || allStashAreFull)
            {
                // With no overcook state the cooked food stays in CookingFoodInfo with its view
                // shown, and the idle state hands it out on the next reach.
                if (_controller.OvercookTime == -1)
                {
                    _controller.CookingView.SetView(_controller.CookingFoodInfo.FoodName);
                    FinishedCooking = true;
                    _animator.SetBool(CookingMachinery.HASH_WORK, false);
                    _animator.SetTrigger(CookingMachinery.HASH_END);

                    return;
                }
                else
                {
                    // Returns without setting FinishedCooking so the transition goes to the
                    // overcook state rather than idle.
                    OverCooking = true;
                    return;
                }
            }
            else
            {
                //default sprite
                _controller.CookingView.SetView(_controller.CookingFoodInfo.FoodName);
                _controller.MoveCookedFoodToStash();
            }
        }

        // Also reached when Stashes is null, ending cooking without changing the view.
        FinishedCooking = true;
    }

    public void OnExit()
    {
        GameManager.OnGameEnded -= StopSound;

        SceneSingleton<SoundManager>.I.PlaySound(_foodCookedClip, 0.75f, 0.75f, false);
        _controller.ToggleCookingState(false);
        SceneSingleton<SoundManager>.I.StopSound(_audioSource, false);
        _timer = 0;
        _controller.Reachable.OnPlayerReached -= TryToPassFoodToAnotherInstance;
        OverCooking = false;
        FinishedCooking = false;
    }

    /// <summary>
    /// Called from GameManager.OnGameEnded so the looping cooking sound stops when the game ends
    /// mid-cook.
    /// </summary>
    void StopSound()
    {
        SceneSingleton<SoundManager>.I.StopSound(_audioSource, true);
    }
}
