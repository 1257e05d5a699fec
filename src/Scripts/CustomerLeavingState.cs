/*
 * Plays a customer's leaving animation and clears the order display. OnEnter hides the bar and the
 * counter, undoes any frozen look and resets the visuals to stage zero. Tick raises LeaveAnimEnded
 * after the clip length, and OnExit stops the blinker and calls ModifyScore with zero.
 */
using UnityEngine;

public class CustomerLeavingState : IState
{
    private float _timer;
    private float _clipLength;
    private CustomerController _controller;

    public bool LeaveAnimEnded { get; private set; }

    public CustomerLeavingState(CustomerController controller, float clipLength)
    {
        _controller = controller;
        _clipLength = clipLength;
    }

    public void OnEnter()
    {
        _controller.ToggleProgressBar(false);
        _controller.OrderVisuals.UpdateRichmanCounter(0);
        // Unfreezing first matters, because SetVisuals ignores calls while frozen; with this order
        // the reset to stage zero takes effect.
        _controller.OrderVisuals.UpdateOrderVisuals(false);
        _controller.OrderVisuals.SetVisuals(0);
    }

    public void Tick()
    {
        _timer += Time.deltaTime;
        if (_timer > _clipLength)
        {
            _timer = 0;
            LeaveAnimEnded = true;
        }
    }

    public void OnExit()
    {
        _controller.StopBlinker();
        GameManager.I.ModifyScore(0);

        LeaveAnimEnded = false;
    }
}
