/*
 * Concrete level config that keeps its customer orders in a serialized list and answers the base
 * class queries from it. Ticking an inspector checkbox triggers a one-time recount of the total
 * possible score from the orders' food costs.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "Game/LevelConfig")]
public class LevelConfig : BaseLevelConfig
{
    [SerializeField] private bool               _validate;
    [SerializeField] private int                _totalPossible;
    [SerializeField] private FoodDB             _foodDB;
    [SerializeField] private List<CustomerOrder> _customerOrders = new List<CustomerOrder>();
    public List<CustomerOrder> CustomerOrders => _customerOrders;


    public override int CustomerOrderCount()
    {
        return _customerOrders.Count;
    }

    public override BaseCustomerOrder GetOrder(int j)
    {
        return _customerOrders[j];
    }

    public override float[] GetOrderTimings()
    {
        // Timings come out in current list order, so they are ascending only after SortOrders has
        // run.
        return CustomerOrders.Select(order => order.ArrivalTime).ToArray();
    }

    public override void GetUniqueFoodInOrders(HashSet<string> possibleFoodInOrders)
    {
        foreach (var order in CustomerOrders)
        {
            order.GetUniqueFood(possibleFoodInOrders);
        }
    }

    public override void SortOrders() => CustomerOrders.Sort((c1, c2) => c1.ArrivalTime.CompareTo(c2.ArrivalTime));

    private void OnValidate()
    {
        if (!_validate)
            return;

        // The flag is cleared first so the recount runs once per tick rather than on every later
        // inspector change.
        _validate = false;

        _totalPossible = 0;

        // Each alias counts every time it appears; for example, two orders of a food costing 10
        // add 20. This needs _foodDB assigned and every alias present in it.
        foreach (CustomerOrder order in _customerOrders)
            foreach (FoodAlias foodAlias in order.FoodList)
                _totalPossible += _foodDB.GetCost(foodAlias);
    }
}
