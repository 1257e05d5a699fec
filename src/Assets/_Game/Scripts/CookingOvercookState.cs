/*
 * Overcook phase of a cooking machine, entered when cooked food has nowhere to go. It runs a burn
 * timer of OvercookTime seconds on the progress bar. During that time the player can take the
 * food, or swap in a new ingredient, by reaching the machine. A stash freeing up moves the food
 * there. When the timer runs out the food is renamed with an "_overcooked" suffix, which the idle
 * state later treats as trash. GoingIdle and StartedCookingAgain drive the transitions back to
 * idle or cooking, and OnExit resets both along with the timer.
 */
using UnityEngine;
using System.Linq;

public class CookingOvercookState : IState
{
    CookingMachinery _controller;
    FoodProgressView _progressView;
    readonly AudioClip _foodCookedClip;
    readonly AudioClip _overcookedClip;
    Animator _animator;
    float _timer;
    float _duration = -1f;
    OverseeringTutorial _tutorial;

    public bool GoingIdle { get; private set; }
    public bool StartedCookingAgain { get; private set; }

    #region Constructors

    public CookingOvercookState(CookingMachinery controller, Animator anim, FoodProgressView progressView, OverseeringTutorial tutorial, AudioClip foodCookedClip, AudioClip overcookedClip)
    {
        _controller = controller;
        _tutorial = tutorial;
        _animator = anim;
        _progressView = progressView;
        _foodCookedClip = foodCookedClip;
        _overcookedClip = overcookedClip;

        _duration = controller.OvercookTime;
    }
    #endregion

    public void OnEnter()
    {
        _controller.Reachable.OnPlayerReached += PlaceFoodInEmptyHandSlot;

        _progressView.Init(_controller.CookingFoodInfo.FoodName, true);
    }

    /// <summary>
    /// Compares CookingFoodInfo before and after PassFood. A different non-null value means an
    /// ordered ingredient was swapped in and cooking should restart. Null means the food was taken.
    /// </summary>
    void PlaceFoodInEmptyHandSlot()
    {
        var temp = _controller.CookingFoodInfo;

        _controller.PassFood(_controller.CookingFoodInfo);

        if (_controller.CookingFoodInfo != null && temp != _controller.CookingFoodInfo)
        {
            StartedCookingAgain = true;
        }

        if (_controller.CookingFoodInfo == null)
        {
            GoingIdle = true;
        }

        SceneSingleton<SoundManager>.I.PlaySound(_foodCookedClip, 0.75f, 0.75f, false);
    }

    public void Tick()
    {
        // Once GoingIdle is set the timer stops, so the overcooked rename cannot run twice before
        // the transition.
        if (GoingIdle)
            return;

        _timer += Time.deltaTime;
        _progressView.UpdateProgress(_timer / _duration);

        // A stash that became active and empty during the burn takes the food immediately, ending
        // the overcook without burning it.
        if(_controller.Stashes.FirstOrDefault(s => s != null && s.gameObject.activeSelf && !s.FoodStashed) != null)
        {
            _controller.MoveCookedFoodToStash();
            GoingIdle = true;
            return;
        }

        //stay on cooking progress sprite for _duration
        if (_timer > _duration)
        {
            // The suffix makes the idle state route this food to PassTrash the next time the
            // player reaches the machine.
            _controller.CookingFoodInfo.FoodName += "_overcooked";
            _controller.CookingView.SetView(_controller.CookingFoodInfo.FoodName);

            SceneSingleton<SoundManager>.I.PlaySound(_overcookedClip, 0.75f, -1, false);
            TutorialManager.TriggerTutorial(_tutorial);

            GoingIdle = true;
        }
    }

    public void OnExit()
    {
        StartedCookingAgain = false;
        GoingIdle = false;
        _controller.Reachable.OnPlayerReached -= PlaceFoodInEmptyHandSlot;
        _timer = 0;

        _animator.SetBool(CookingMachinery.HASH_WORK, false);
        _animator.SetTrigger(CookingMachinery.HASH_END);
    }
}
