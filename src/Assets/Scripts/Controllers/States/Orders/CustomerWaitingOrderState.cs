/*
 * Drives a seated customer's patience while an order is pending. Each Tick advances the
 * controller's wait time, and as it passes the green-to-yellow, yellow-to-red and leave thresholds
 * from WaitTimings, it switches the order visuals, animator triggers and sounds once per
 * threshold. OnEnter subscribes to player-reach, slot-fill and tutorial-input events and caches
 * the animator; OnExit removes the same handlers, so the two calls must be paired. While the
 * controller's ShouldEat is set, the stage and grump flags survive OnExit, so a returning customer
 * does not replay those effects. Grump customers raise other occupied customers' CurWaitTime, and
 * ProcessComedianBehaviour calls IncreaseCustomerWaitTime on them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

internal class CustomerWaitingOrderState : IState
{
    /// <summary>
    /// Animator parameter hashes are computed once per state instance rather than on every trigger
    /// call.
    /// </summary>
    private readonly int HASH_RICH = Animator.StringToHash("RichAlmostComplete");
    private readonly int HASH_SPECIAL = Animator.StringToHash("SpecialMove");

    private readonly AudioClip _khemSoundMale1;
    private readonly AudioClip _khemSoundMale2;
    private readonly AudioClip _khemSoundFemale1;
    private readonly AudioClip _khemSoundFemale2;
    private readonly AudioClip _grump;
    private readonly AudioClip _airheadForget;
    private readonly AudioClip _airheadRemember;
    private readonly AudioClip _comedian;

    private CustomerController _controller;
    private readonly OverseeringTutorial _tutorial;

    private Animator _anim;
    private Image _progressBarImage;

    private OrderVisuals _visuals;

    /// <summary>
    /// Each flag guards a one-shot stage effect. Tick clears the transition flags again whenever
    /// wait time is back under their threshold, while the grump flags are cleared only in OnExit.
    /// </summary>
    private bool _transitionedToYellow;
    private bool _transitionedToRed;
    private bool _grumpYellow;
    private bool _grumpRed;
    /// <summary>
    /// Accumulates frame time while the controller's TimerFroze is set, until it reaches
    /// FreezeTime.
    /// </summary>
    private float _freezeTimer;
    private float _prevTimerValue;

    /// <summary>
    /// Set through TutorialManager's input request; while it is true, Tick returns at once, so wait
    /// time does not grow.
    /// </summary>
    private bool _stopped;

    /// <summary>
    /// Read by the owner to leave this state; set once the leave threshold is reached and cleared
    /// in OnExit.
    /// </summary>
    public bool ShouldLeave { get; private set; }

    public CustomerWaitingOrderState(CustomerController controller, Slider progressBar, OverseeringTutorial tutorial,
        AudioClip khemSoundMale1, AudioClip khemSoundMale2, AudioClip khemSoundFemale1, AudioClip khemSoundFemale2,
        AudioClip grump, AudioClip airheadForget, AudioClip airheadRemember, AudioClip comedian, OrderVisuals orderVisuals)
    {
        _khemSoundMale1 = khemSoundMale1;
        _khemSoundMale2 = khemSoundMale2;
        _khemSoundFemale1 = khemSoundFemale1;
        _khemSoundFemale2 = khemSoundFemale2;
        _grump = grump;
        _airheadForget = airheadForget;
        _airheadRemember = airheadRemember;
        _comedian = comedian;

        _controller = controller;
        _tutorial = tutorial;

        _visuals = orderVisuals;
    }

    public void OnEnter()
    {
        _controller.Reachable.OnPlayerReached += _controller.FindFoodAndProcessWaitingBehaviour;
        PlayerSlots.I.OnPlayerSlotFilled += CheckFoodAvailability;
        TutorialManager.OnInputRequested += StopTimer;
        // The animator is read on each entry rather than in the constructor.
        _anim = _controller.Graphics.Animator;
    }

    private void StopTimer(bool stop) => _stopped = stop;


    private void CheckFoodAvailability(string foodName)
    {
        // If there's a rich customer, we only display a warning if the next food is the one he/she needs.
        if (_controller.CurOrder.Type == CustomerType.RICH_UNCLE)
        {
            if (_controller.CurOrder.GetFood(0) == foodName)
                _controller.OrderVisuals.Shake();
        }
        else
        {
            // If it's a regular customer, we display a warning for any kind of food that's in the order, even if it's not the 1st one.
            if (_controller.CurOrder.FindFood(foodName, true) > 0)
                _controller.OrderVisuals.Shake();
        }
    }

    public void Tick()
    {
        if (_stopped)
            return;

        // While frozen, wait time does not advance. Once the accumulated freeze reaches
        // FreezeTime, the accumulator resets, the freeze clears and ticking resumes in the same
        // frame; e.g. a FreezeTime of 3 at 60 fps returns early for about 180 frames.
        if (_controller.TimerFroze)
        {
            _freezeTimer += Time.deltaTime;

            if (_freezeTimer < _controller.FreezeTime)
                return;

            _freezeTimer = 0;
            _controller.TimerFroze = false;
        }

        // Clearing these below their thresholds lets the yellow or red stage fire again after
        // CurWaitTime is lowered from outside this state.
        if (_controller.CurWaitTime < _controller.WaitTimings.greenToYellow)
            _transitionedToYellow = false;

        if (_controller.CurWaitTime < _controller.WaitTimings.yellowToRed)
            _transitionedToRed = false;

        _controller.CurWaitTime += Time.deltaTime;
        
        // Leave is checked first and red before yellow, so one large jump past several thresholds
        // skips the effects of the stages it jumped over.
        if (_controller.CurWaitTime >= _controller.WaitTimings.leave)
        {
            // No flash when leaving.
            _controller.StopBlinker();
            _visuals.SetVisuals(0);

            // Rich uncle special animation in case he got at least 1 food
            if (_controller.CurOrder.Type == CustomerType.RICH_UNCLE &&
                _controller.CurOrder.InitialFoodCount > _controller.CurOrder.FoodOrderCount())
            {
                _anim.SetTrigger(HASH_RICH);
            }
            else
            {
                _anim.SetTrigger(CustomerController.HASH_LEAVING);
            }

            // Unlike the yellow and red stages, no one-shot flag guards this grump call.
            if (_controller.CurOrder?.Type == CustomerType.GRUMP)
                ProcessGrumpBehaviour();

            ShouldLeave = true;
        }
        else if (!_transitionedToRed && _controller.CurWaitTime > _controller.WaitTimings.yellowToRed)
        {
            ToggleAirheadFoodOrderView(true);
            TutorialManager.TriggerTutorial(_tutorial);
            _controller.Blink();

            _visuals.SetVisuals(2);

            _transitionedToRed = true;

            _anim.SetTrigger(CustomerController.HASH_WAIT_RED);

            PlayRegularSound();

            if (_controller.CurOrder?.Type == CustomerType.GRUMP && !_grumpRed)
            {
                ProcessGrumpBehaviour();
                _grumpRed = true;
            }
        }
        else if (!_transitionedToYellow && _controller.CurWaitTime > _controller.WaitTimings.greenToYellow)
        {
            _controller.StopBlinker();
            ToggleAirheadFoodOrderView(false);

            if (_controller.CurOrder?.Type == CustomerType.GRUMP && !_grumpYellow)
            {
                ProcessGrumpBehaviour();
                _grumpYellow = true;
            }

            _visuals.SetVisuals(1);

            _transitionedToYellow = true;

            _anim.SetTrigger(CustomerController.HASH_WAIT_YELLOW);

            PlayRegularSound();
        }
    }

    /// <summary>
    /// Picks the clip that matches the customer's RegularType graphics at a fixed volume; any other
    /// type plays nothing.
    /// </summary>
    private void PlayRegularSound()
    {
        switch (_controller.Graphics.CustType)
        {
            case RegularType.MALE1:
                SoundManager.I.PlaySound(_khemSoundMale1, 0.75f);
                break;
            case RegularType.MALE2:
                SoundManager.I.PlaySound(_khemSoundMale2, 0.75f);
                break;
            case RegularType.FEMALE1:
                SoundManager.I.PlaySound(_khemSoundFemale1, 0.75f);
                break;
            case RegularType.FEMALE2:
                SoundManager.I.PlaySound(_khemSoundFemale2, 0.75f);
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// Only airhead orders react. False plays the forget sound and special animation and hides the
    /// food views; true plays the remember sound and rebuilds them through UpdateOrderViews.
    /// </summary>
    private void ToggleAirheadFoodOrderView(bool toggle)
    {
        if (CustomerType.AIRHEAD == _controller.CurOrder.Type)
        {
            if (!toggle)
            {
                SoundManager.I.PlaySound(_airheadForget, 0.75f);
                _anim.SetTrigger(HASH_SPECIAL);
                _controller.HideFoodViews();
            }
            else
            {
                SoundManager.I.PlaySound(_airheadRemember, 0.75f);
                _controller.UpdateOrderViews();
            }
        }
    }

    public void OnExit()
    {
        // Resetting pending wait triggers stops them from firing after this state is left.
        _anim.ResetTrigger(CustomerController.HASH_WAIT);
        _anim.ResetTrigger(CustomerController.HASH_WAIT_RED);
        _anim.ResetTrigger(CustomerController.HASH_WAIT_YELLOW);

        _controller.Reachable.OnPlayerReached -= _controller.FindFoodAndProcessWaitingBehaviour;
        PlayerSlots.I.OnPlayerSlotFilled -= CheckFoodAvailability;
        TutorialManager.OnInputRequested -= StopTimer;

        // We don't reset the transition reset if we are waiting for food to eat
        // This is so that we don't mess resetting the wait time and making that actively wrong for grump customers
        if (!_controller.ShouldEat)
        {
            _transitionedToRed = false;
            _transitionedToYellow = false;
            _grumpRed = false;
            _grumpYellow = false;
        }

        // The tutorial stop and the leave request never carry over into the next entry.
        _stopped = false;
        ShouldLeave = false;
    }

    /// <summary>
    /// For a comedian order, every other occupied customer gets ComedianBonusWaitTime times
    /// numOfFoods through IncreaseCustomerWaitTime; e.g. 2 seconds for 3 foods passes 6.
    /// </summary>
    public void ProcessComedianBehaviour(int numOfFoods)
    {
        // Comedian effect
        if (CustomerType.COMEDIAN == _controller.CurOrder.Type)
        {
            SoundManager.I.PlaySound(_comedian, 0.75f);
            // ToList takes a snapshot of the occupied customers, excluding this one, before the
            // loop acts on them.
            var waitingCustomers = SceneSingleton<CustomerManager>.I.Customers.Where(
                (c) => { return c.Occupied && c != _controller; }).ToList();

            foreach (var c in waitingCustomers)
            {
                c.IncreaseCustomerWaitTime(SceneSingleton<CustomerManager>.I.ComedianBonusWaitTime * numOfFoods);
            }
        }
    }

    /// <summary>
    /// Adds GrumpPenaltyWaitTime directly to every other occupied customer's CurWaitTime, moving
    /// them toward their own thresholds, and plays the special animation and grump sound.
    /// </summary>
    private void ProcessGrumpBehaviour()
    {
        var waitingCustomers = SceneSingleton<CustomerManager>.I.Customers.Where(
                (c) => { return c.Occupied && c != _controller; }).ToList();

        // Show grump anim
        _anim.SetTrigger(HASH_SPECIAL);
        SoundManager.I.PlaySound(_grump, 0.75f);

        foreach (var c in waitingCustomers)
        {
            c.CurWaitTime += SceneSingleton<CustomerManager>.I.GrumpPenaltyWaitTime;
        }
    }
}
