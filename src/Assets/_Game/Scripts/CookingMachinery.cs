/*
 * Cooking machine controller that owns the food currently being cooked (CookingFoodInfo) and
 * builds a state machine of idle, cooking and, optionally, overcook states around it. The states
 * call back into PrepareCookingProcess, PassFood, MoveCookedFoodToStash and PassTrash to move food
 * between the player's slots, this machine and its stashes. InitPersistentData reads an upgrade
 * tier that sets cooking time, graphics and animator. On the primary instance it also sets how
 * many stashes are active and how many same-type machines stay in the scene.
 */
using System;
using System.Linq;
using UnityEngine;

public class CookingMachinery : MachineryController
{

	#region Data Members
	/// <summary>
	/// Only the primary instance applies the stash and instance counts from the tier; other
	/// instances take just cooking time and graphics.
	/// </summary>
	[SerializeField] bool _primaryInstance;
	[SerializeField] string _machineryType;
	/// <summary>
	/// -1 means no overcook state: InitPersistentData skips building it and CookingState finishes
	/// directly instead of overcooking.
	/// </summary>
	[SerializeField][Range(-1f, 100f)] float _overcookTime = 1f;
    [SerializeField] FoodStash[] _foodStashes;
    [SerializeField] FoodView _cookingView;
    [SerializeField] AudioClip _foodCookedClip;
    [SerializeField] AudioClip _cookingClip;
    [SerializeField] AudioClip _overcookedClip;
    [SerializeField] OverseeringTutorial _tutorial;

    int _numOfStashes = 0;
    int _numOfInstances = 1;
    float _cookingTime;
    CookingIdleState _idle;
    CookingMachinery[] _otherInstancesInScene;
    FoodStash _assignedStash;

    #endregion

    public static readonly int HASH_WORK = Animator.StringToHash("Working");
    public static readonly int HASH_END = Animator.StringToHash("WorkEnd");

    public event Action<bool> OnCookingStateChanged;

    #region Properties
    public float CookingTime => _cookingTime;

    public float OvercookTime => _overcookTime;

    public FoodStash[] Stashes => _foodStashes;

    public string MachineryType => _machineryType;

    public FoodInfo CookingFoodInfo { get; set; }

    public FoodView CookingView => _cookingView;

    public CookingMachinery[] MachineryWithSameSpec => _otherInstancesInScene;

    public FoodStash AssignedStash => _assignedStash;
    #endregion

    public void ToggleCookingState(bool cooking)
    {
        OnCookingStateChanged?.Invoke(cooking);
    }

    #region Public Methods
    /// <summary>
    /// The incoming argument is not used to pick the food. If the player holds an ingredient for
    /// this machine that appears in a current order, it is swapped in for cooking and the previous
    /// food is passed on. Otherwise the current food is handed out while the player has room.
    /// </summary>
    public override void PassFood(in FoodInfo food)
    {
        var (foodName, index) = FindProcessableFoodInPlayerSlots(in _machineryType);

        if (IsProcessableFoodInOrders(in foodName))
        {
            var previousFood = CookingFoodInfo;

            CookingFoodInfo = SceneSingleton<PlayerSlots>.I[index];
            CookingFoodInfo.FoodName = foodName;
            // Emptying the ingredient's slot before base.PassFood leaves at least that slot free
            // for the previous food.
            SceneSingleton<PlayerSlots>.I.EmptySlot(index);

            // Setting StartedCooking lets the idle state, or the overcook state via
            // StartedCookingAgain, move into cooking with the new ingredient.
            _idle.StartedCooking = true;

            CookingView.SetView(null);
            _foodProgressView.Toggle(true);
            _foodProgressView.Init(CookingFoodInfo.FoodName, false);
            base.PassFood(previousFood);
            return;
        }

        // With full hands nothing happens, so the cooked food stays in the machine.
        if (!SceneSingleton<PlayerSlots>.I.Full)
        {
            base.PassFood(CookingFoodInfo);
            CookingFoodInfo = null;

            CookingView.SetView(null);
            _foodProgressView.Toggle(false);
        }
    }

    bool IsProcessableFoodInOrders(in string processableFood)
    {
        if (string.IsNullOrEmpty(processableFood))
            return false;

        // A non-zero result from FindFoodInCurrentOrders counts as the food being ordered.
        if (SceneSingleton<CustomerManager>.I.FindFoodInCurrentOrders(processableFood, false) != 0)
        {
            return true;
        }

        return false;
    }

    public bool PrepareCookingProcess()
    {
        // A machine that already holds food (cooking, cooked or overcooked) never starts another.
        if (CookingFoodInfo != null)
            return false;

        var (foodName, index) = FindProcessableFoodInPlayerSlots(in _machineryType);

        if (string.IsNullOrEmpty(foodName))
            return false;

        CookingFoodInfo = SceneSingleton<PlayerSlots>.I[index];
        CookingFoodInfo.FoodName = foodName;
        // Clearing the assigned stash means the idle state stops serving from a stash this machine
        // filled earlier.
        _assignedStash = null;
        SceneSingleton<PlayerSlots>.I.EmptySlot(index);

        return true;
    }

    public void MoveCookedFoodToStash()
    {
        // Takes the first active stash that is empty; when none exists the food stays in
        // CookingFoodInfo and the animation is left as is.
        _assignedStash = _foodStashes.FirstOrDefault(stash => stash.gameObject.activeSelf == true && stash.FoodStashed == false);

        if (_assignedStash == null) { return; }

        _assignedStash.FillStash(CookingFoodInfo);

        CookingFoodInfo = null;

        CookingView.SetView(null);
        _foodProgressView.Toggle(false);
        _anim.SetBool(HASH_WORK, false);
        _anim.SetTrigger(HASH_END);
    }

    public void PassTrash()
    {
        var freeIndex = SceneSingleton<PlayerSlots>.I.GetFreeSlot();
        // GetFreeSlot returns -1 when hands are full; returning here keeps the trash in the
        // machine instead of writing to slot -1.
        if (freeIndex == -1) { return; }
        SceneSingleton<PlayerSlots>.I[freeIndex] = CookingFoodInfo;
        CookingFoodInfo = null;
        CookingView.SetView(null);
    }

    /// <summary>
    /// CookingState captures _cookingTime by value, so InitPersistentData must have set it before
    /// this runs for the tier's cooking time to apply.
    /// </summary>
    protected override void InitStateMachine()
    {
        _idle = new CookingIdleState(this, _anim, _foodProgressView);

        var cooking = new CookingState(this, _anim, _cookingClip, _foodCookedClip, _cookingTime, _foodProgressView);
        _stateMachine.AddTransition(_idle, cooking, () => _idle.StartedCooking);
        _stateMachine.AddTransition(cooking, _idle, () => cooking.FinishedCooking);

        //if food has overcook state
        CookingOvercookState overcook = null;
        // Without an overcook state, cooking only ever returns to idle; with one, overcook can
        // return to idle or restart cooking after a swap.
        if (_overcookTime != -1)
        {
            overcook = new CookingOvercookState(this, _anim, _foodProgressView, _tutorial, _foodCookedClip, _overcookedClip);
            _stateMachine.AddTransition(cooking, overcook, () => cooking.OverCooking);
            _stateMachine.AddTransition(overcook, _idle, () => overcook.GoingIdle);
            _stateMachine.AddTransition(overcook, cooking, () => overcook.StartedCookingAgain);
        }

        _stateMachine.SetState(_idle);
    }

    // Get some data from Upgrade Tier
    protected override void InitPersistentData()
    {
        base.InitPersistentData();

        var currentRestaurant = ProfileManager.GetDataFromActiveProfile("current_restaurant");
        currentRestaurant += 1;

        // The "man" machine type gets a per-restaurant key: with current_restaurant 0 the key ends
        // in "_1". Other types share one key across restaurants.
        var key = _machineryType == "man" ?  (typeof(CookingMachinery).ToString() + "_" + _machineryType + "_cookingTime_numOfStashes_numOfInstances_" + currentRestaurant) :
                                                    typeof(CookingMachinery).ToString() + "_" + _machineryType + "_cookingTime_numOfStashes_numOfInstances";

        var (tier, _, tierNum) = SceneSingleton<GameManager>.I.RestaurantUpgradeTable.GetUpgradeTier(key);

        this.Tier = tierNum;
        _graphicsProvider.SetGraphics(tierNum);
        _anim = _graphicsProvider.GetAnimator(tierNum);
        // The tier array is read as [0] cooking time, [1] number of stashes, [2] number of
        // instances.
        _cookingTime = tier[0];

        // this becomes the main instance if this machine supports multiple instances
        if (!_primaryInstance)
            return;

        _numOfStashes = (int)tier[1];
        _numOfInstances = (int)tier[2];


        // All stashes are switched off first. The first _numOfStashes are re-enabled only if the
        // array has that many; otherwise none stay active.
        foreach (var stash in _foodStashes)
        {
            stash.gameObject.SetActive(false);
        }

        if (_foodStashes.Length >= _numOfStashes)
        {
            for (int i = 0; i < _numOfStashes; i++)
            {
                _foodStashes[i].gameObject.SetActive(true);
            }
        }

        _otherInstancesInScene = FindObjectsOfType<CookingMachinery>()
            .Where(m => m != this && m.MachineryType.Equals(_machineryType))
            .ToArray();

        // This machine counts as one instance, so the loop keeps _numOfInstances - 1 of the
        // others. Example: _numOfInstances 2 with three others destroys indices 1 and 2 and keeps
        // index 0.
        for (int i = _numOfInstances - 1; i < _otherInstancesInScene.Length; i++)
        {
            _otherInstancesInScene[i].gameObject.SetActive(false);
            Destroy(_otherInstancesInScene[i].gameObject);
        }
    }

    #endregion
}
