/*
 * An order stored as a list of food references, which mirrors the alias-based order: names and
 * costs come from the game's food database. Items are fulfilled by removing them by slot, and the
 * order is complete once the list is empty. Copies get their own list and add the food costs to
 * TipAmount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ReferencableCustomerOrder : BaseCustomerOrder
{
    [SerializeField]
    private List<FoodReference> _references = new List<FoodReference>();

    public List<FoodReference> FoodList => _references;

    public override bool OrderComplete() => _references.Count == 0;

    public ReferencableCustomerOrder(ReferencableCustomerOrder order) : base(order)
    {
        // The new list keeps FulfillOrder on this copy from changing the source order's
        // references.
        _references = new List<FoodReference>(order.FoodList);

        foreach (FoodReference food in _references)
        {
            // Costs of 10 and 15 would add 25 to the tip.
            TipAmount += GameManager.I.FoodDB.GetCost(food);
        }
    }

    /// <summary>
    /// The set drops repeated names, so the same food in several orders is stored once.
    /// </summary>
    public void GetUniqueFood(HashSet<string> possibleFoodInOrders)
    {
        foreach (FoodReference foodAlias in FoodList)
        {
            possibleFoodInOrders.Add(GameManager.I.FoodDB.GetName(foodAlias));
        }
    }

    public override void Clear()
    {
        _references.Clear();
    }

    public override int CalculateCost()
    {
        int ret = 0;
        foreach (FoodReference f in FoodList)
        {
            ret += GameManager.I.FoodDB.GetCost(f);
        }

        return ret;
    }

    public override int FoodOrderCount() => _references.Count;

    public override string GetFood(int i) => GameManager.I.FoodDB.GetName(FoodList[i]);

    /// <summary>
    /// The slot is an index into the current list, so later slots shift down by one after each
    /// removal.
    /// </summary>
    public override void FulfillOrder(int orderFoodSlot)
    {
        _references.RemoveAt(orderFoodSlot);
    }

    /// <summary>
    /// Exact mode counts equal names; otherwise any name containing the given text counts.
    /// </summary>
    public override int FindFood(string foodName, bool exactOrder)
    {
        int number = 0;
        foreach (FoodReference falias in _references)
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

    public override BaseCustomerOrder Copy() => new ReferencableCustomerOrder(this);

    public override Food GetFoodRef(int i) => GameManager.I.FoodDB.FindFood(FoodList[i]);
}
