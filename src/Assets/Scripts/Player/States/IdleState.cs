/*
 * Listens for clicks on reachables for the whole life of the state, not just while idle. This lets
 * clicks during moving or collecting still queue routes. Each click queues a path, raises the
 * move-started event and sets ShouldMove, which leads to the move state. Dispose removes the click
 * handler. The controller registers this state with the machine's dispose list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

internal class IdleState : IState, IDisposable
{
    public bool ShouldMove
    {
        get; private set;
    }

    private readonly PlayerController _controller;
        
    public IdleState(PlayerController controller, Animator anim)
    {
        _controller = controller;        
        
        ShouldMove = false;
        Reachable.OnReachableClicked += ReachableClicked;
    }

    private void ReachableClicked(Reachable target)
    {
        // Управление устанавливается извне из скрипта PlayerMovement (маршрут)
        _controller.Movement.EnqueueMovement(target);

        _controller.PlayerMoveStarted(_controller);

        // Action in TransitionState = переключение стейтов
        ShouldMove = true;
    }

    /// <summary>
    /// ShouldMove is cleared only when no path is waiting. This lets the collect state go straight
    /// back to moving when more targets were queued.
    /// </summary>
    public void OnEnter()
    {
        // Мало ли, что не обработается и Idle состояние запуститься
        if(ShouldMove && _controller.Movement.PathsQueue.Count == 0)
        {
            ShouldMove = false;
        }
    }
    public void Tick()
    {
    }

    public void OnExit()
    {

    }

    public void Dispose()
    {
        Reachable.OnReachableClicked -= ReachableClicked;
    }
}
