/*
 * Runs one table's customer through a state machine built in Awake (disabled, ordering, waiting,
 * eating, completing, leaving, tipping), whose transitions are polled every frame by Update.
 * AssignCustomerOrder starts a visit: it copies the type's wait timings plus the restaurant bonus,
 * sizes the progress bar and picks graphics. Serving pulls matching foods out of PlayerSlots, adds
 * their premium and bonus costs to the tip and lowers CurWaitTime, where lower values mean calmer
 * visuals. EmptyCustomerOrder hides the customer, and a coroutine then waits for the animator to
 * reach Disabled before it frees the table and raises OnTableFreed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RotaryHeart.Lib.SerializableDictionary;
using UnityEngine.UI;

/// <summary>
/// Awake reads Reachable with GetComponent and uses it right away, so the attribute makes sure it
/// exists.
/// </summary>
[RequireComponent(typeof(Reachable))]
public class CustomerController : MonoBehaviour
{
    // Singular state strings
    public static readonly string STATE_DISABLED = "Disabled";

    // Custom Hashes
    public static readonly int HASH_WAIT = Animator.StringToHash("CustomerWaiting");
    public static readonly int HASH_WAIT_YELLOW = Animator.StringToHash("CustomerWaitingYellow");
    public static readonly int HASH_WAIT_RED = Animator.StringToHash("CustomerWaitingRed");
    public static readonly int HASH_EATING = Animator.StringToHash("CustomerEating");
    public static readonly int HASH_DRINKING = Animator.StringToHash("CustomerDrinking");
    public static readonly int HASH_COMPLETE = Animator.StringToHash("CustomerComplete");
    public static readonly int HASH_OCCUPIED = Animator.StringToHash("Occupied");
    public static readonly int HASH_LEAVING = Animator.StringToHash("CustomerLeaving");

    [SerializeField] OverseeringTutorial _overseeringTutorial;

    [SerializeField] SerializableDictionaryBase<CustomerType, Color> _tempColors = new SerializableDictionaryBase<CustomerType, Color>();
    /// <summary>
    /// Tmp arrow used to show where CustomerController is.
    /// </summary>
    [SerializeField] SpriteRenderer _tempPipka;
    [SerializeField] private CustomerGraphicsProvider _graphicsProvider;
    /// <summary>
    /// Customer response brought food from player slots based on wait time progress visuals at orderVisuals.
    /// </summary>
    [SerializeField] OrderVisuals _orderVisuals;
    /// <summary>
    /// Graphics for this table if one exists
    /// </summary>
    [SerializeField] private RestaurantVisuals.UpgradeGraphics _tableGraphics;
    /// <summary>
    /// Graphics and sounds showing how much tip is gathered by overseeing
    /// </summary>
    [SerializeField] private CoinClicker _tipGraphics;
    /// <summary>
    /// Passed to CustomerTippingState in Awake and used only there.
    /// </summary>
    [SerializeField] private float _waitBeforeTip = 1f;
    /// <summary>
    /// Table/customer number
    /// </summary>
    [SerializeField] private int _tableNumber;
    [SerializeField] AudioClip _eatSound;
    [SerializeField] AudioClip _drinkSound;
    [SerializeField] AudioClip _khemSoundMale1, _khemSoundMale2;
    [SerializeField] AudioClip _khemSoundFemale1, _khemSoundFemale2;
    [SerializeField] AudioClip _coinPickup;
    [SerializeField] AudioClip _grumpEnter;
    [SerializeField] AudioClip _grumpSpecial;
    [SerializeField] AudioClip _richSpecial;
    [SerializeField] AudioClip _humorEnter;
    [SerializeField] AudioClip _humorSpecial;
    [SerializeField] AudioClip _airheadForget;
    [SerializeField] AudioClip _airheadRemember;
    [SerializeField] AudioClip _bringFoodClip;
    [SerializeField] AnimationClip _eatClip, _leaveClip, _completeClip;
    /// <summary>
    /// Raised with this table's number after the animator reaches Disabled, but only while the game
    /// timer is still running.
    /// </summary>
    public static event System.Action<int> OnTableFreed;

    private Reachable _reachable;
    private StateMachine _stateMachine;
    private CustomerGraphics _graphics;
    private Slider _progressBar;
    /// <summary>
    /// The progress bar shows leave minus this value, so as it grows the bar drains; serving and
    /// power-ups lower it, clamped at 0.
    /// </summary>
    public float CurWaitTime { get; set; }
    private FoodView[] _orderViews;
    private List<Transform> _children;
    /// <summary>
    /// Set once in InitPersistentData from the table upgrade tier.
    /// </summary>
    private int _bonusTip;
    /// <summary>
    /// Kept as a field, unlike the other states, because FindFoodAndProcessWaitingBehaviour calls
    /// into it directly.
    /// </summary>
    private CustomerWaitingOrderState _waitOrder;
    private Food _firstFoodServed;

    public void Blink()
    {
        // Blinks whatever graphics AssignCustomerOrder last picked.
        _blinker.Blink(Graphics);
    }

    public void StopBlinker()
    {
        _blinker.Stop();
    }   
    
    public bool TimerFroze { get; set; }
    public bool ShouldEat { get; set; }
    public float FreezeTime { get; private set; }
    public BaseCustomerOrder CurOrder { get; private set; }
    public bool Occupied { get; private set; }
    public CustomerWaitTime WaitTimings { get; private set; }
    public Reachable Reachable { get => _reachable; }
    public int TableNumber { get => _tableNumber; }
    public OrderVisuals OrderVisuals { get => _orderVisuals; }
    public CoinClicker TipGraphics { get { return _tipGraphics; } }
    public CustomerGraphics Graphics { get => _graphics; }
    public void SetFirstFoodServed(Food food) => _firstFoodServed = food;
    public Food FirstFoodServed { get { return _firstFoodServed; } }
    public SpriteRenderer FoodGraphics { get => _graphics.FoodGraphics; }
    /// <summary>
    /// True when every FoodView is inactive, and also true when there are none.
    /// </summary>
    public bool AreOrderViewsHidden { get => _orderViews.All((ov => !ov.gameObject.activeSelf)); }
    public int BonusTip { get => _bonusTip; }

    private Blinker _blinker;
    private CustomerTippingState _tipping;

    /// <summary>
    /// Only sets TimerFroze and FreezeTime; this method does not count the duration down.
    /// </summary>
    public void FreezeWaitTimer(float freezeTime)
    {
        TimerFroze = true;
        FreezeTime = freezeTime;
    }

    public void IncreaseCustomerWaitTime(float powerupDuration)
    {
        // Rolls the wait back and resets the visual stage; for example greenToYellow 10,
        // yellowToRed 20, CurWaitTime 12 and a duration of 5 gives 7, which is back to green.
        // Going from 25 to 22 stays at or above yellowToRed, so neither branch runs and red is
        // kept.
        CurWaitTime = Mathf.Max(0, CurWaitTime - powerupDuration);
        if (CurWaitTime < WaitTimings.greenToYellow)
        {
            _graphics.Animator.SetTrigger(HASH_WAIT);
            _blinker.Stop();
            OrderVisuals.SetVisuals(0);
        }
        else if (CurWaitTime < WaitTimings.yellowToRed)
        {
            _graphics.Animator.SetTrigger(HASH_WAIT_YELLOW);
            _blinker.Stop();
            OrderVisuals.SetVisuals(1);
        }
    }

    public int TakeFoodOrdersFromPlayerSlots()
    {
        int foodCount = 0;
        // i is not advanced after a match, so the same index is read again against the current
        // FoodOrderCount() on the next pass.
        for (int i = 0; i < CurOrder.FoodOrderCount() && CurOrder.FoodOrderCount() > 0;)
        {
            string foodOrderToSearch = CurOrder.GetFood(i);
            (FoodInfo, int) foundFood = PlayerSlots.I.FindFood(foodOrderToSearch);
            if (foundFood.Item1 != null)
            {
                foodCount++;
                if(foodCount == 1)
                {
                    // Only the first match in a call sets this, resolved by name through FoodDB; a
                    // later call overwrites it again.
                    _firstFoodServed = GameManager.I.FoodDB.FindFood(foundFood.Item1.FoodName);
                }
                PlayerSlots.I.EmptySlot(foundFood.Item2);
                // deduct food from order
                // take tip from food
                CurOrder.TipAmount += foundFood.Item1.PremiumCost;
                CurOrder.TipAmount += foundFood.Item1.BonusCost;
                CurOrder.FulfillOrder(i);
            }
            else
            {
                i++;
            }
            // For RICH_UNCLE the loop stops after one pass, so only entry 0 is tried and at most
            // one food is taken per call.
            if (CurOrder.Type == CustomerType.RICH_UNCLE) break;
        }
        // The sound and the view refresh happen only if at least one food was taken.
        if (foodCount > 0)
        {
            SoundManager.I.PlaySound(_bringFoodClip, 0.75f);
            UpdateOrderViews();
        }
        return foodCount;
    }

    public void Tip()
    {
        _tipping.Tip();
    }

    /// <summary>
    /// Ends current order by nulling it from customer and resets all indicators and ends all coroutines.
    /// </summary>
    public void EmptyCustomerOrder()
    {
        // Captured before anything else so the coroutine keeps watching this animator even if
        // AssignCustomerOrder later replaces _graphics.
        var anim = _graphics.Animator;
        _blinker.Stop();
        _graphics.ToggleGraphics(false);
        _orderVisuals.SetVisuals(0);
        // Code after this point has to cope with a null CurOrder, which is why UpdateOrderViews
        // and the leaving-to-tipping transition check for it.
        CurOrder = null;

        _reachable.ToggleReachability(false);
        StartCoroutine(WaitUntilStateCustControllerDisabled(anim));
    }

    /// <summary>
    /// Assigns a new order to the customer from what Customer Manager sent over using random order generation.
    /// Otherwise it could be used to override an order.
    /// </summary>
    /// <param name="customerOrder">A new customer order.</param>
    public void AssignCustomerOrder(BaseCustomerOrder customerOrder)
    {
        CurOrder = customerOrder;
        // CustomerWaitTime is a struct, so this is a copy and the bonus does not build up in the
        // shared table; for example leave 30 with a bonus of 5 gives a bar maximum of 35.
        var waitTimings = CustomerManager.I.CustomerTimings[CurOrder.Type];
        waitTimings.AddBonusWaitTime(RestaurantVisuals.I.BonusWaitTime);
        WaitTimings = waitTimings;
        _progressBar.maxValue = WaitTimings.leave;
        _progressBar.minValue = 0;
        
        Occupied = true;
        // Must run after CurOrder and Occupied are set, because GetUniqueGraphics reads this
        // customer's order type and leaves this customer out of its scan.
        _graphics = _graphicsProvider.Graphics[CurOrder.Type].GetUniqueGraphics(this, CustomerManager.I);
        _reachable.ToggleReachability(true);
    }
    /// <summary>
    /// Toggles progress bar. Mainly every customer would have it set to false, except those in /overseer mode.
    /// </summary>
    /// <param name="toggle">Whether progress bar is visible or not</param>
    public void ToggleProgressBar(bool toggle)
    {
        // The order visuals are shown and hidden together with the bar.
        _progressBar.gameObject.SetActive(toggle);
        _orderVisuals.gameObject.SetActive(toggle);
    }

    /// <summary>
    /// Toggles all food views, i.e. food views are numbered after amount of foods.
    /// </summary>
    public void HideFoodViews()
    {
        foreach (var view in _orderViews)
        {
            view.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles food views relative to food order.
    /// Example if there are 2 foods in order, it will toggle only first 2 food views.
    /// </summary>
    public void UpdateOrderViews()
    {
        // Every view is hidden first, so views left over from a larger earlier order don't stay
        // visible. The first FoodOrderCount() views are then filled in, which assumes there are at
        // least that many; RICH_UNCLE shows only the first.
        HideFoodViews();
        for (int i = 0; CurOrder != null && i < CurOrder.FoodOrderCount(); i++)
        {
            string foodEntry = CurOrder.GetFood(i);
            _orderViews[i].gameObject.SetActive(true);
            _orderViews[i].SetView(foodEntry, true);

            if (CurOrder.Type == CustomerType.RICH_UNCLE) break;
        }
    }

    /// <summary>
    /// Wait for destruction of current food order.
    /// </summary>
    /// <returns>Coroutine enumerator</returns>
    IEnumerator WaitUntilStateCustControllerDisabled(Animator anim)
    {
        // Polls once per frame until layer 0 plays the Disabled state.
        while (!anim.GetCurrentAnimatorStateInfo(0).IsName(STATE_DISABLED))
        {
            yield return null;
        }
        // The wait, occupancy and food views are cleared only after the animation ends, so the
        // table is not reported free while the customer is still visible.
        CurWaitTime = 0f;
        Occupied = false;
        HideFoodViews();
        if(GameTimer.I.HasTimerEnded == false)
        {
            OnTableFreed(_tableNumber);
        }
    }

    public void FindFoodAndProcessWaitingBehaviour()
    {
        // Does nothing when the player carries nothing.
        if (PlayerSlots.I.Empty) return;

        int foodTaken = TakeFoodOrdersFromPlayerSlots();
        if (foodTaken != 0)
        {
            _waitOrder.ProcessComedianBehaviour(foodTaken);
            // The wait is lowered only while items are still pending; for example taking 2 foods
            // with BonusWaitTime 3 moves CurWaitTime from 15 to 9.
            if (CurOrder.FoodOrderCount() > 0)
            {
                CurWaitTime = Mathf.Max(0, CurWaitTime - foodTaken * CustomerManager.I.BonusWaitTime);
                if (CurWaitTime < WaitTimings.greenToYellow)
                {
                    OrderVisuals.SetVisuals(0);
                }
                else if (CurWaitTime < WaitTimings.yellowToRed)
                {
                    OrderVisuals.SetVisuals(1);
                }
            }
            // Fires the waiting-to-eating transition and, while it stays true, blocks eating from
            // moving on to completing the order.
            ShouldEat = true;
        }
    }

    private void Awake()
    {
        // Runs first, so the table graphics and _bonusTip are set before any state is built.
        InitPersistentData();

        _blinker = GetComponent<Blinker>();
        _reachable = GetComponent<Reachable>();
        _reachable.ToggleReachability(false);
        // The search includes inactive objects, so the bar is found even while the order visuals
        // are hidden.
        _progressBar = _orderVisuals.GetComponentInChildren<Slider>(true);
        _progressBar.gameObject.SetActive(false);
        // Collects every FoodView under this customer, inactive ones included; UpdateOrderViews
        // indexes them in this order.
        _orderViews = GetComponentsInChildren<FoodView>(true);
        _children = new List<Transform>(GetComponentsInChildren<Transform>(true));
        _children.Remove(transform);

        _stateMachine = new StateMachine();
        var initOrder = new CustomerInitOrderState(this, _orderVisuals, _grumpEnter, _humorEnter);
        _waitOrder = new CustomerWaitingOrderState(this, _progressBar, _overseeringTutorial, _khemSoundMale1, _khemSoundMale2, _khemSoundFemale1, _khemSoundFemale2, _grumpSpecial, _airheadForget, _airheadRemember, _humorSpecial, _orderVisuals);
        // The durations of the eat, leave and complete clips are read here, so those clips must be
        // assigned in the inspector.
        var eating = new CustomerEatingState(this, _eatSound, _drinkSound, _eatClip.length, _orderVisuals);
        var leaving = new CustomerLeavingState(this, _leaveClip.length);
        var disabled = new CustomerDisabledState(this);
        var completingOrder = new CustomerCompletingOrderState(this, _completeClip.length, _richSpecial);
        _tipping = new CustomerTippingState(this, _tipGraphics, _coinPickup, _waitBeforeTip);

        _stateMachine.AddTransition(initOrder, _waitOrder, () => initOrder.ShouldWait);
        _stateMachine.AddTransition(_waitOrder, eating, () => ShouldEat);
        _stateMachine.AddTransition(_waitOrder, leaving, () => _waitOrder.ShouldLeave);
        // Only RICH_UNCLE leaves through tipping. This transition uses the same LeaveAnimEnded
        // condition as the one to disabled, and it is added first.
        _stateMachine.AddTransition(leaving, _tipping, () => CurOrder?.Type == CustomerType.RICH_UNCLE && leaving.LeaveAnimEnded);
        _stateMachine.AddTransition(leaving, disabled, () => leaving.LeaveAnimEnded);
        _stateMachine.AddTransition(eating, _waitOrder, () => eating.ShouldKeepWaiting);
        _stateMachine.AddTransition(eating, completingOrder, () => eating.ShouldCompleteOrder && !ShouldEat);
        _stateMachine.AddTransition(completingOrder, _tipping, () => completingOrder.ShouldTip);
        _stateMachine.AddTransition(_tipping, disabled, () => _tipping.TipTaken);
        _stateMachine.AddTransition(disabled, initOrder, () => disabled.CanInitOrder);
        // Every customer starts disabled and moves to ordering once disabled.CanInitOrder is true.
        _stateMachine.SetState(disabled);
    }

    private void InitPersistentData()
    {
        float? restIndex = ProfileManager.GetDataFromActiveProfile("current_restaurant");
        // The profile's restaurant index is wrapped by MAX_RESTAURANT, and 1 is added to it below
        // to form the key suffix.
        float? restVisualIndex = restIndex % GameConstants.MAX_RESTAURANT;
        string tableInteriorKey = "Interior_Tables_bonusTip_" + (restVisualIndex + 1);

        var (upgradeTier, _,  quantity) = GameManager.I.RestaurantUpgradeTable.GetUpgradeTier(tableInteriorKey);
        _tableGraphics.Set(quantity);
        // The first value of the upgrade tier is truncated to an int and becomes the bonus tip.
        _bonusTip = (int)upgradeTier[0];
    }

    private void Update()
    {
        _stateMachine?.Tick();
        // For example, leave 35 and CurWaitTime 10 set the bar to 25.
        _progressBar.value = WaitTimings.leave - CurWaitTime;
    }
}
