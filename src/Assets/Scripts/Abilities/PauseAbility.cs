/*
 * Ability that freezes every customer's wait timer and the game timer for _freezeTime. Init must
 * run first so the customer array is set before PlayEffect reads it.
 */
using System.Linq;
using UnityEngine;

public class PauseAbility : Ability
{
    [SerializeField] private float _freezeTime = 2f;
    private CustomerController[] _customerSeats;

    protected override void PlayEffect()
    {
        foreach (CustomerController customer in _customerSeats.ToList())
        {
            customer.FreezeWaitTimer(_freezeTime);
        }

        SceneSingleton<GameTimer>.I.FreezeTimer(_freezeTime);
    }

    public override void Init()
    {
        _customerSeats = SceneSingleton<CustomerManager>.I.Customers;
    }
}
