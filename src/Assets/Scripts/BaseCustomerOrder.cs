/*
 * Serializable base for customer orders, holding the customer type, the table number (limited to 0
 * to 4 in the inspector), the arrival time and the tip. Subclasses implement the food list
 * operations. The copy constructor takes the type, arrival time and food count from another order
 * and resets the tip to zero.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class BaseCustomerOrder
{
    [SerializeField]
    protected CustomerType _type;

    public int TipAmount
    {
        get;
        set;
    }

    [SerializeField, Range(0, 4)]
    protected int _tableNumber;
    
    private int _initFoodCount;

    [SerializeField]
    protected float _arrivalTime = 1f;

    public abstract bool OrderComplete();
    public abstract void Clear();
    public abstract int FoodOrderCount();
    public abstract int CalculateCost();
    public abstract string GetFood(int i);
    public abstract Food GetFoodRef(int i);
    public abstract void FulfillOrder(int orderFoodSlot);
    public abstract int FindFood(string foodName, bool exactOrder);
    public abstract BaseCustomerOrder Copy();

    public BaseCustomerOrder(BaseCustomerOrder order)
    {

        // Recorded at copy time, so InitialFoodCount keeps the starting count after dishes are
        // fulfilled or cleared.
        _initFoodCount = order.FoodOrderCount();
        _arrivalTime = order._arrivalTime;
        _type = order._type;
        TipAmount = 0;
    }

    public float ArrivalTime => _arrivalTime;
    public CustomerType Type => _type;
    public int AssignedTableNumber => _tableNumber;

    public int InitialFoodCount => _initFoodCount;
}
