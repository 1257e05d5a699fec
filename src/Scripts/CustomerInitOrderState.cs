/*
 * Introduces a newly seated customer before the waiting phase starts. OnEnter plays the comedian
 * or grump sound, shows the customer graphics, sets the rich uncle counter and clears stale eat
 * and drink triggers. Tick counts only while the table is occupied and raises ShouldWait after the
 * initial order duration. OnExit shows the progress bar, refreshes the order views and starts the
 * wait animation.
 */
using UnityEngine;

public class CustomerInitOrderState : IState
{
    private CustomerController _controller;
    private Animator _anim;

    private float _timer;

    public bool ShouldWait { get; private set; }

    private readonly AudioClip _grump;
    private readonly AudioClip _humor;
    private OrderVisuals _orderVisuals;

    public CustomerInitOrderState(CustomerController controller, OrderVisuals orderVisuals, AudioClip grump, AudioClip humor)
    {
        _controller = controller;
        _timer = 0;
        _orderVisuals = orderVisuals;
        _grump = grump;
        _humor = humor;
    }

    public void OnEnter()
    {
        switch (_controller.CurOrder.Type)
        {
            case CustomerType.COMEDIAN:
                SoundManager.I.PlaySound(_humor);
                break;
            case CustomerType.GRUMP:
                SoundManager.I.PlaySound(_grump);
                break;
        }

        // Get all renderer components and enable them
        // Because of the animations, always make sure gameObject is active, but just set graphics
        _controller.Graphics.ToggleGraphics(true);
        // Only rich uncles show their item count; every other type hides the counter by passing
        // zero without enable.
        if (_controller.CurOrder.Type == CustomerType.RICH_UNCLE)
        {
            _orderVisuals.UpdateRichmanCounter(_controller.CurOrder.FoodOrderCount(), true);
        }
        else
        {
            _orderVisuals.UpdateRichmanCounter(0);
        }

        _anim = _controller.Graphics.Animator;
        // Triggers left over from a previous customer at this table would otherwise play on the
        // new one.
        _anim.ResetTrigger(CustomerController.HASH_EATING);
        _anim.ResetTrigger(CustomerController.HASH_DRINKING);
    }

    public void Tick()
    {
        // The timer is held while the table is empty, so the intro only counts real seated time.
        if (_controller.Occupied == false)
        {
            return;
        }

        _timer += Time.deltaTime;
        // With an initial order duration of 2, the flag rises on the first frame whose total time
        // reaches 2 seconds.
        if (_timer >= _controller.WaitTimings.initialOrderDuration)
        {
            _timer = 0;
            ShouldWait = true;
        }
    }

    public void OnExit()
    {
        _controller.ToggleProgressBar(true);
        _controller.UpdateOrderViews();

        _anim.SetTrigger(CustomerController.HASH_WAIT);
        ShouldWait = false;
    }
}
