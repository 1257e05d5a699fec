/*
 * Defines a level config asset whose customer orders are a serialized list. Each base-class
 * override indexes, counts, sorts or reads that list. Ticking _validate in the inspector makes
 * OnValidate recompute _totalPossible and then clear the flag. That value is the sum of FoodDB
 * costs over every food in every order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "Game/ReferencedLevelConfig")]
public class ReferencedLevelConfig : BaseLevelConfig
{
    public List<ReferencableCustomerOrder> CustomerOrders => _foodCustomerOrders;
    
    [SerializeField] private List<ReferencableCustomerOrder> _foodCustomerOrders = new List<ReferencableCustomerOrder>();
    [SerializeField] private bool _validate;
    [SerializeField] private int _totalPossible;
    [SerializeField] private FoodDB _foodDB;

    public override BaseCustomerOrder GetOrder(int j)
    {
        return _foodCustomerOrders[j];
    }

    public override int CustomerOrderCount()
    {
        return _foodCustomerOrders.Count;
    }

    public override void SortOrders()
    {
        // Sorts in place by ascending arrival time, so later GetOrder indices and GetOrderTimings
        // follow arrival order.
        CustomerOrders.Sort((c1, c2) => c1.ArrivalTime.CompareTo(c2.ArrivalTime));
    }

    public override float[] GetOrderTimings()
    {
        return CustomerOrders.Select(order => order.ArrivalTime).ToArray();
    }

    public override void GetUniqueFoodInOrders(HashSet<string> possibleFoodInOrders)
    {
        foreach (var order in CustomerOrders)
        {
            order.GetUniqueFood(possibleFoodInOrders);
        }
    }

    private void OnValidate()
    {
        // Works as a one-shot trigger: clearing the flag stops the total being recomputed on each
        // later inspector edit.
        if(!_validate) return;
        _validate = false;
        _totalPossible = 0;
        foreach (var order in _foodCustomerOrders)
        {
            foreach (var food in order.FoodList)
            {
                // Repeated foods are counted each time. For example, two orders that each contain
                // one food costing 5 give a total of 10.
                _totalPossible += _foodDB.GetCost(food);
            }
        }
    }
}
