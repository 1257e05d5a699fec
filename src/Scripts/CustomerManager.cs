/*
 * Feeds level orders to customer tables over time and tracks how many customers are still to come.
 * SetLevelConfig starts everything: it counts the level's orders, collects the food names they
 * use, gathers the enabled tables sorted by number and starts a coroutine that moves orders into
 * per-table queues at their scheduled times. A freed table, reported through an event, is served
 * from its own queue, and the level ends once the queues run dry and every table is empty. A
 * tutorial event can pause the schedule.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CustomerManager : SceneSingleton<CustomerManager>
{
    [SerializeField]
    private int _abilityPointAmount = 50;
    [SerializeField]
    private float _comedianBonusWaitTime = 1.0f;
    [SerializeField]
    private float _grumpPenaltyWaitTime = 1.0f;
    [SerializeField]
    private float _bonusWaitTime = 1.0f;
    [SerializeField]
    private float _secondsTimeForImmediateCustomer = 0.6f;
    [SerializeField]
    private List<CustomerWaitTime> _customerWaitTimes = new List<CustomerWaitTime>();

    /// <summary>
    /// There is one queue per enabled table, and the queue index is the table number.
    /// </summary>
    private List<Queue<BaseCustomerOrder>> _customerQueues = new List<Queue<BaseCustomerOrder>>();
    private BaseLevelConfig _config;
    private CustomerController[] _customers;
    private Dictionary<CustomerType, CustomerWaitTime> _customerTimings = new Dictionary<CustomerType, CustomerWaitTime>();

    /// <summary>
    /// Counts down as orders are handed to tables; it never goes below zero and is broadcast on
    /// each change.
    /// </summary>
    private int _customersToCome;

    private bool _stopped;

    /// <summary>
    /// Holds the distinct food names of the level's orders, filled once from the config.
    /// </summary>
    private HashSet<string> _possibleFoodInOrders = new HashSet<string>();

    /// <summary>
    /// Built from the serialized delay when a level config is set, and used before releasing orders
    /// while no table holds food.
    /// </summary>
    private WaitForSeconds _waitForNewImmediateCustomer;

    public static event Action<int> OnNumberOfCustomersChanged;

    public Dictionary<CustomerType, CustomerWaitTime> CustomerTimings => _customerTimings;

    public CustomerController[] Customers => _customers;
    public float ComedianBonusWaitTime => _comedianBonusWaitTime;
    public float GrumpPenaltyWaitTime => _grumpPenaltyWaitTime;
    public float BonusWaitTime => _bonusWaitTime;
    public int AbilityPointIncrease => _abilityPointAmount;

    public bool TablesEmpty => _customers.All(c => c.Occupied == false);

    /// <summary>
    /// Matches by substring, so a name is found if it appears inside any stored food name.
    /// </summary>
    public bool IsFoodInAnyOrder(string foodName) =>
        !string.IsNullOrEmpty(_possibleFoodInOrders.FirstOrDefault(foodCodeName => foodCodeName.Contains(foodName)));

    /// <summary>
    /// Counts matching items only over occupied tables that hold an order, adding each order's own
    /// FindFood count.
    /// </summary>
    public int FindFoodInCurrentOrders(string foodName, bool exactOrder = true)
    {
        int number = 0;
        IEnumerable<BaseCustomerOrder> orders = _customers.Where(c => c.Occupied && c.CurOrder != null).Select(c => c.CurOrder);
        foreach (BaseCustomerOrder order in orders)
        {
            number += order.FindFood(foodName, exactOrder);
        }

        return number;
    }

    /// <summary>
    /// The order matters: the config must be stored before counting, and the tables must be
    /// gathered before their queues start filling.
    /// </summary>
    public void SetLevelConfig(BaseLevelConfig levelConfig)
    {
        _config = levelConfig;
        _waitForNewImmediateCustomer = new WaitForSeconds(_secondsTimeForImmediateCustomer);

        // Store the number of customers that will come for the level
        _customersToCome = _config.CustomerOrderCount();
        OnNumberOfCustomersChanged?.Invoke(_customersToCome);

        InitCustomerOrderSet();
        InitCustomerTables();
    }

    private void InitCustomerOrderSet() => _config.GetUniqueFoodInOrders(_possibleFoodInOrders);

    private void InitCustomerTables()
    {
        var customers = new List<CustomerController>(FindObjectsOfType<CustomerController>(includeInactive: true));
        // Remove customers that are supposed to be disabled
        for (int i = customers.Count - 1; i >= 0; i--)
        {
            // Tables with a number at or above the level's table count are dropped, so NumOfTables
            // 3 keeps tables 0, 1 and 2.
            if (customers[i].TableNumber + 1 > _config.NumOfTables)
            {
                customers.RemoveAt(i);
            }
        }

        _customers = customers.ToArray();
        // Sort customers by their table number
        Array.Sort(_customers, CompareCustomerController);

        // Queues are indexed by table number, which relies on the kept tables being numbered 0 to
        // n-1 without gaps after sorting.
        InitCustomerQueues();
    }

    private void InitCustomerQueues()
    {
        foreach (var c in _customers)
        {
            _customerQueues.Add(new Queue<BaseCustomerOrder>());
        }

        // Sorting before reading the timings is what makes the release loop and the equal-timing
        // count see orders in time order.
        _config.SortOrders();
        float[] timings = _config.GetOrderTimings();

        StartCoroutine(FillCustomerQueue(timings));
    }

    /// <summary>
    /// Steps every 0.4 seconds, adding 0.4 to a simulated clock, and releases the next group of
    /// orders when the clock reaches its time, or early (after the first group) when no table is
    /// occupied or none still holds food. For example, with timings {0, 0, 5, 5, 5, 12}, the first
    /// step releases orders 0 and 1 together and the clock reaching 5 releases orders 2 to 4. The
    /// index only advances by the group size, so the loop ends after the last group.
    /// </summary>
    IEnumerator FillCustomerQueue(float[] timings)
    {
        var wait = new WaitForSeconds(0.4f);
        float timer = 0.0f;
        // We want to have a layer of control(no pun intended) on how we deliver the different order for each time
        for (int i = 0; i < timings.Length;)
        {
            // If paused
            if (_stopped)
            {
                // While paused, the coroutine yields one frame at a time without advancing the
                // clock.
                yield return null;
            }
            else
            {
                timer += 0.4f;
                // If all the customers are empty right now
                bool allEmpty = _customers.All(c => c.Occupied == false);
                // If the customers are not empty, but they have no orders
                bool noOrdersInCustomers = _customers.All(c => c.CurOrder == null || (c.CurOrder != null &&
                                            c.CurOrder.FoodOrderCount() == 0)); 
                if (timer >= timings[i] || i != 0 && (allEmpty == true || noOrdersInCustomers == true))
                {
                    // This condition also holds when every table is empty, so an early release
                    // always waits the extra delay first.
                    if (noOrdersInCustomers)
                    {
                        yield return _waitForNewImmediateCustomer;
                    }

                    // Try and figure out how many customers are to come right now
                    int amount = FindCustomersWithSameTimings(timings, i);

                    // Go ahead and fill them into the queue
                    for (int j = i; j < i + amount; j++)
                    {
                        BaseCustomerOrder order = _config.GetOrder(j);
                        if (order.AssignedTableNumber + 1 > _config.NumOfTables)
                        {
                            Debug.LogErrorFormat("Level config {0} has either wrong order tableNumber or wrong number of maximum tables", _config.name);
                        }

                        // An order is always queued on its assigned table, but a customer is
                        // requested directly only if that table is free; busy tables pick it up
                        // when they free up.
                        _customerQueues[order.AssignedTableNumber].Enqueue(order);
                        if (!_customers[order.AssignedTableNumber].Occupied)
                        {
                            AssignCustomerToTable(order.AssignedTableNumber);
                        }
                    }

                    i += amount;
                }

                yield return wait;
            }
        }
    }

    /// <summary>
    /// Counts every entry from start onward equal to the start timing, which groups consecutive
    /// equal times once the orders are sorted.
    /// </summary>
    private int FindCustomersWithSameTimings(float[] timings, int start)
    {
        int ret = 1;

        for (int i = start + 1; i < timings.Length; i++)
        {
            if (timings[i] == timings[start])
            {
                ret++;
            }
        }

        return ret;
    }

    /// <summary>
    /// Freed tables come through this event; OnDisable removes the same handler.
    /// </summary>
    private void OnEnable() => CustomerController.OnTableFreed += AssignCustomerToTable;

    private void AssignCustomerToTable(int tableNumber) => StartCoroutine(StartAssigning(tableNumber));

    /// <summary>
    /// Waits one frame, then serves the table's next queued order if there is one. Otherwise it
    /// ends the level when no customers remain to come and all tables are empty.
    /// </summary>
    IEnumerator StartAssigning(int tableNumber)
    {
        yield return null;
        if (_customerQueues[tableNumber].Count != 0)
        {
            CustomerController c = _customers.FirstOrDefault(cust => cust.TableNumber == tableNumber);
            if (c.Occupied == true)
            {
                Debug.LogErrorFormat("Table {0} should be empty", tableNumber);
                yield break;
            }
            _customersToCome = Mathf.Max(0, _customersToCome - 1);
            OnNumberOfCustomersChanged?.Invoke(_customersToCome);
            

            BaseCustomerOrder ord = _customerQueues[tableNumber].Dequeue();
            BaseCustomerOrder fin = null;

            if (ord is CustomerOrder)
            {
                // The order is handed over as a new instance built from the queued one, with its
                // own food list, so fulfilling items does not change the config's order. The copy
                // constructors also add the food costs to TipAmount.
                fin = new CustomerOrder(ord as CustomerOrder);
            }
            else if (ord is ReferencableCustomerOrder)
            {
                fin = new ReferencableCustomerOrder(ord as ReferencableCustomerOrder);
            }

            c.AssignCustomerOrder(fin);
        }
        else
        {
            bool allEmpty = _customers.All(c => c.Occupied == false);
            if (_customersToCome == 0 && allEmpty)
            {
                // Level should finish
                GameManager.I.FinishGame();
            }
        }
    }

    /// <summary>
    /// Builds the per-type timing lookup from the serialized list; Dictionary.Add throws if a type
    /// appears twice.
    /// </summary>
    protected override void Init()
    {
        foreach (CustomerWaitTime waitTime in _customerWaitTimes)
        {
            _customerTimings.Add(waitTime.type, waitTime);
        }
        TutorialManager.OnInputRequested += StopTimer;
    }

    private void StopTimer(bool stop) => _stopped = stop;

    private void OnDisable()
    {
        CustomerController.OnTableFreed -= AssignCustomerToTable;
        TutorialManager.OnInputRequested -= StopTimer;
    }

    /// <summary>
    /// Ascending by table number, so after sorting index 0 holds the lowest table.
    /// </summary>
    static int CompareCustomerController(CustomerController c1, CustomerController c2) => c1.TableNumber - c2.TableNumber;
}

/// <summary>
/// An order stored as a list of food aliases, with names and costs resolved through the game's food
/// database. Fulfilling an item removes it by slot, and the order counts as complete once the list
/// is empty.
/// </summary>
[Serializable]
public class CustomerOrder : BaseCustomerOrder
{
    [SerializeField]
    private List<FoodAlias> _foodList;

    public List<FoodAlias> FoodList => _foodList;

    public override bool OrderComplete() => _foodList.Count == 0;

    public CustomerOrder(CustomerOrder order) : base(order)
    {
        // The list is copied, so removing fulfilled items leaves the source order's list intact.
        _foodList = new List<FoodAlias>(order._foodList);

        foreach (FoodAlias food in _foodList)
        {
            // Each item's cost is added to TipAmount, so with items costing 10 and 15 the tip
            // grows by 25.
            TipAmount += GameManager.I.FoodDB.GetCost(food);
        }
    }

    public void GetUniqueFood(HashSet<string> possibleFoodInOrders)
    {
        foreach (FoodAlias foodAlias in FoodList)
        {
            possibleFoodInOrders.Add(GameManager.I.FoodDB.GetName(foodAlias));
        }
    }

    public override void Clear()
    {
        _foodList.Clear();
    }

    public override int CalculateCost()
    {
        int ret = 0;
        foreach (FoodAlias f in FoodList)
        {
            ret += GameManager.I.FoodDB.GetCost(f);
        }

        return ret;
    }

    public override int FoodOrderCount() => _foodList.Count;

    public override string GetFood(int i) => GameManager.I.FoodDB.GetName(FoodList[i]);

    public override void FulfillOrder(int orderFoodSlot)
    {
        _foodList.RemoveAt(orderFoodSlot);
    }

    /// <summary>
    /// Exact mode counts equal names; otherwise any name containing the text counts, so "tea" would
    /// also match "green tea".
    /// </summary>
    public override int FindFood(string foodName, bool exactOrder)
    {
        int number = 0;
        foreach (FoodAlias falias in _foodList)
        {
            string name = GameManager.I.FoodDB.GetName(falias);
            if (exactOrder && name.Equals(foodName))
            {
                number++;
            }
            else if (!exactOrder && name.Contains(foodName))
            {
                number++;
            }
        }

        return number;
    }

    public override BaseCustomerOrder Copy() => new CustomerOrder(this);

    public override Food GetFoodRef(int i) => GameManager.I.FoodDB.FindFood(FoodList[i]);
}
