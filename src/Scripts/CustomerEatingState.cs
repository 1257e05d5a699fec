/*
 * Plays the eating or drinking reaction after food is served, then tells the state machine whether
 * the order is finished or the customer must keep waiting. OnEnter picks the drink or plated-food
 * sprite, trigger and sound from the first served item and subscribes the player-reach handler.
 * Tick waits one clip length and then sets exactly one of the two outcome flags. OnExit resets
 * every trigger this state may have set, hides the food graphics and unsubscribes the handler.
 */
using UnityEngine;

public class CustomerEatingState : IState
{
    private CustomerController _controller;
    private Animator _anim;
    private AudioClip _eatSound;
    private AudioClip _drinkSound;

    private float _timer;
    private float _clipLength;
    private OrderVisuals _orderVisuals;

    public bool ShouldCompleteOrder { get; private set; }
    public bool ShouldKeepWaiting { get; private set; }

    public CustomerEatingState(CustomerController controller, AudioClip eatSound, AudioClip drinkSound, float clipLength, OrderVisuals orderVisuals)
    {
        _controller = controller;
        _eatSound = eatSound;
        _drinkSound = drinkSound;
        _clipLength = clipLength;
        _orderVisuals = orderVisuals;
    }

    public void OnEnter()
    {
        // Rich uncles show their remaining item count; if the order is already complete, the block
        // below hides it again.
        if (_controller.CurOrder.Type == CustomerType.RICH_UNCLE)
        {
            _orderVisuals.UpdateRichmanCounter(_controller.CurOrder.FoodOrderCount(), true);
        }

        _controller.StopBlinker();
        // A finished order needs no progress bar or counter while the last bite plays.
        if (_controller.CurOrder.OrderComplete())
        {
            _controller.ToggleProgressBar(false);
            _orderVisuals.UpdateRichmanCounter(0);
        }

        _anim = _controller.Graphics.Animator;

        // Drinks use the drink renderer and the plain sprite, while food uses the plated sprite on
        // the food renderer.
        if (_controller.FirstFoodServed.IsDrink)
        {
            _controller.Graphics.DrinkGraphics.enabled = true;
            _controller.Graphics.DrinkGraphics.sprite = _controller.FirstFoodServed.Sprite;
            _anim.SetTrigger(CustomerController.HASH_DRINKING);
            SoundManager.I.PlaySound(_drinkSound);
        }
        else
        {
            _controller.FoodGraphics.enabled = true;
            _controller.FoodGraphics.sprite = _controller.FirstFoodServed.PlatedSprite;
            _anim.SetTrigger(CustomerController.HASH_EATING);
            SoundManager.I.PlaySound(_eatSound);
        }

        // While eating, reaching this customer runs the controller's food search; OnExit removes
        // the same handler so it is not added twice on re-entry.
        _controller.Reachable.OnPlayerReached += _controller.FindFoodAndProcessWaitingBehaviour;

    }

    public void Tick()
    {
        _timer += Time.deltaTime;
        if (_timer > _clipLength)
        {
            // Clearing ShouldEat once the clip ends lets the controller serve the next item.
            _controller.ShouldEat = false;
            _timer = 0;

            if (_controller.CurOrder.OrderComplete())
            {
                _anim.ResetTrigger(CustomerController.HASH_EATING);
                _anim.ResetTrigger(CustomerController.HASH_DRINKING);
                _anim.SetTrigger(CustomerController.HASH_COMPLETE);

                ShouldCompleteOrder = true;
            }
            else
            {
                
                // The wait animation follows the current patience tier, for example with
                // thresholds 10 and 20: 5 gives the green wait, 15 the yellow wait, and 20 or more
                // the red wait.
                if (_controller.CurWaitTime < _controller.WaitTimings.yellowToRed)
                {
                    if (_controller.CurWaitTime < _controller.WaitTimings.greenToYellow)
                    {
                        _anim.SetTrigger(CustomerController.HASH_WAIT);
                    }
                    else
                    {
                        _anim.SetTrigger(CustomerController.HASH_WAIT_YELLOW); 
                    }
                }
                else
                {
                    _anim.SetTrigger(CustomerController.HASH_WAIT_RED);
                }

                ShouldKeepWaiting = true;

            }
        }
    }

    public void OnExit()
    {
        // Resetting all triggers keeps a pending one from firing after the state has been left.
        _anim.ResetTrigger(CustomerController.HASH_DRINKING);
        _anim.ResetTrigger(CustomerController.HASH_EATING);
        _anim.ResetTrigger(CustomerController.HASH_WAIT);
        _anim.ResetTrigger(CustomerController.HASH_WAIT_RED);
        _anim.ResetTrigger(CustomerController.HASH_WAIT_YELLOW);

        _controller.Graphics.DrinkGraphics.enabled = false;
        _controller.FoodGraphics.enabled = false;

        _controller.Reachable.OnPlayerReached -= _controller.FindFoodAndProcessWaitingBehaviour;

        // The progress bar comes back for the next wait phase.
        _controller.ToggleProgressBar(true);

        ShouldCompleteOrder = false;
        ShouldKeepWaiting = false;
    }

}
