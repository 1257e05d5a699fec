using System.Linq;
using System.Text;
using UnityEngine;

[RequireComponent(typeof(Reachable))]
public abstract class MachineryController : MonoBehaviour
{
    [SerializeField] protected MachineryFoodRelation _processedFoods;

    protected Animator _anim;
    protected StateMachine _stateMachine;
    protected FoodProgressView _foodProgressView;
    protected MachineryGraphicsProvider _graphicsProvider;

    private Reachable _reachable;
    private ObjectDisabler _objectDisabler;

    public int Tier { get; protected set; }
    public Reachable Reachable => _reachable;

    protected abstract void InitStateMachine();

    public virtual void PassFood(in FoodInfo food)
    {
        int freeSlot = SceneSingleton<PlayerSlots>.I.GetFreeSlot();
        // With no free slot the food is dropped without any signal to the caller.
        if (freeSlot == -1)
        {
            return;
        }
        SceneSingleton<PlayerSlots>.I[freeSlot] = food;
    }

    /// <summary>
    /// Returns (food id, slot index), or (null, -1) when nothing is processable. The last slot
    /// taken wins if it matches a current order. Otherwise the first other slot in a current order
    /// wins, and failing that the first processable food found.
    /// </summary>
    public (string, int) FindProcessableFoodInPlayerSlots(in string machineryType)
    {
        (string, int) resultFoodId = (null, -1);
        FoodInfo foodSlot = SceneSingleton<PlayerSlots>.I[SceneSingleton<PlayerSlots>.I.LastFoodSlotTaken];

        // If the last food taken from the slots has the correct transformation,
        // and it is within an order, this should be processed automatically and
        // take precedence over everything else
        StringBuilder foodSB = new StringBuilder();
        string foodId;
        if (foodSlot != null)
        {
            // Builds the id "<FoodName>_<machineryType>", for example "Bread_Toaster".
            foodId = HashFoodAndMachineryType(machineryType, foodSlot, foodSB);
            if (_processedFoods.FoodExists(foodId) && SceneSingleton<CustomerManager>.I.IsFoodInAnyOrder(foodId))
            {
                resultFoodId = (foodId, SceneSingleton<PlayerSlots>.I.LastFoodSlotTaken);
            }
            // If LastFoodSlotTaken is what we're going to process and the food id is in the queued orders
            if (SceneSingleton<CustomerManager>.I.FindFoodInCurrentOrders(foodId) != 0)
            {
                return resultFoodId;
            }
        }
        // Loop through the player slots to find any foods that can be transformed
        // use LastFoodSlotTaken to skip checking for last since it should be already done
        for (int i = 0; i < SceneSingleton<PlayerSlots>.I.Length; i++)
        {
            // The last slot taken was already checked above, so it is skipped here.
            if (i != SceneSingleton<PlayerSlots>.I.LastFoodSlotTaken)
            {
                // The builder is shared and the hash only appends, so it must be emptied before
                // each id.
                foodSB.Clear();
                foodSlot = SceneSingleton<PlayerSlots>.I[i];
                if (foodSlot != null)
                {
                    foodId = HashFoodAndMachineryType(machineryType, foodSlot, foodSB);
                    if (_processedFoods.FoodExists(foodId) && SceneSingleton<CustomerManager>.I.IsFoodInAnyOrder(foodId))
                    {
                        // Tuple equality compares both elements, so this holds only until a first
                        // match is stored.
                        if (resultFoodId == (null, -1)) // Save the first processable food found
                        {
                            resultFoodId = (foodId, i);
                        }
                        // If the found food is in the queued orders
                        if (SceneSingleton<CustomerManager>.I.FindFoodInCurrentOrders(foodId) != 0)
                        {
                            return (foodId, i);
                        }
                    }
                }
            }
        }
        return resultFoodId;
    }

    // If there's not dialogue going, start the state machine. If there's dialogue, prevent the state machine starting until the dialogue is no longer happening
    // Reason: While dialogue is happenign, if you walk to a machine, the cooking animation will go off and players will forget about the machine.
    protected virtual void OnEnable()
    {
        DialogueManager.OnDialogueStateChanged += CheckWaitingForDialogue;
    }

    protected virtual void OnDisable()
    {
        DialogueManager.OnDialogueStateChanged -= CheckWaitingForDialogue;
    }

    void CheckWaitingForDialogue(bool waitingForDialogue, BaseLevelConfig config)
    {
        if (!waitingForDialogue)
        {
            // Runs every time a dialogue reports it has ended.
            InitStateMachine();
        }
    }

    protected virtual void Awake()
    {
        _graphicsProvider = GetComponentInChildren<MachineryGraphicsProvider>();
        _foodProgressView = GetComponentInChildren<FoodProgressView>(true);
        _stateMachine = new StateMachine();
        _reachable = GetComponent<Reachable>();
        _objectDisabler = GetComponent<ObjectDisabler>();
        // Persistent data is loaded when the kitchen object's channel raises OnEnableSelf, not in
        // Awake; the handler is removed in OnDestroy.
        GetComponent<KitchenObject>().KitchenObjectChannel.OnEnableSelf += InitPersistentData;
    }

    void OnDestroy()
    {
        GetComponent<KitchenObject>().KitchenObjectChannel.OnEnableSelf -= InitPersistentData;
    }

    protected virtual void Update()
    {
        // Tolerates a missing state machine.
        _stateMachine?.Tick();
    }

    protected virtual void InitPersistentData()
    {
        // ObjectDisabler is optional on this object.
        _objectDisabler?.Disable();
    }

    /// <summary>
    /// Appends to the builder without clearing it, so callers must pass an empty one.
    /// </summary>
    internal static string HashFoodAndMachineryType(in string machineryType, FoodInfo foodSlot, StringBuilder foodSB)
    {
        foodSB.Append(foodSlot.FoodName);
        foodSB.Append("_");
        foodSB.Append(machineryType);
        return foodSB.ToString();
    }
}
