/*
 * Idle state of a cooking machine: while active it listens for the player reaching the machine.
 * Each reach either serves food from the assigned stash, hands out finished or overcooked food, or
 * pulls a matching ingredient from the player's slots to start cooking. StartedCooking is the flag
 * the machine's state machine watches to move into the cooking state, and OnExit clears it and
 * unsubscribes.
 */
using UnityEngine;
using System.Linq;

public class CookingIdleState : IState
{
    private CookingMachinery _controller;
    private FoodProgressView _progressView;
    private Animator _animator;

    public bool StartedCooking { get; set; }

    public CookingIdleState(CookingMachinery controller, Animator anim, FoodProgressView foodProgressView)
    {
        _controller = controller;
        _animator = anim;
        _progressView = foodProgressView;
    }

    public void OnEnter()
    {
        _progressView?.Toggle(false);

        _controller.Reachable.OnPlayerReached += HandleCookingProcess;
    }

    /// <summary>
    /// Checks run in priority order and each branch returns, so one reach does one thing. Empty
    /// hands plus a filled assigned stash is served from the stash before any cooked food is handed
    /// out.
    /// </summary>
    void HandleCookingProcess()
    {
        if (SceneSingleton<PlayerSlots>.I.Empty &&
            _controller.AssignedStash != null &&
            _controller.AssignedStash.FoodStashed)
        {
            _controller.AssignedStash.ProcessFoodStashing();
            return;
        }

        if (_controller.CookingFoodInfo != null)
        {
            if (_controller.CookingFoodInfo.FoodName.Contains("_overcooked"))
            {
                _controller.PassTrash();
            }

            // Cooked food goes straight to the player only when no stash is active or OvercookTime
            // lies in [-1, 0]. Otherwise it waits for a stash or for the overcook state.
            if (_controller.Stashes.All(s => s.gameObject.activeSelf == false) || 
                (_controller.OvercookTime >= -1f && _controller.OvercookTime <= 0f) )
            {
                _controller.PassFood(_controller.CookingFoodInfo);
            }

            return;
        }

        // Returns false when the machine is busy or the player holds nothing this machine can
        // process, so the state stays idle.
        if (!_controller.PrepareCookingProcess())
            return;

        _progressView.Toggle(true);
        StartedCooking = true;
    }

    public void Tick() { }

    public void OnExit()
    {
        _controller.Reachable.OnPlayerReached -= HandleCookingProcess;
        StartedCooking = false;
    }
}
