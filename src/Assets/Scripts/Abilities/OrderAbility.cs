/*
 * Ability that lets the player pick one customer and have their order served at once. Init copies
 * the scene's customers into a list. PlayEffect starts a waiting particle effect, subscribes each
 * customer's Clickable to FulfillCustomerOrder, turns off their reachability and lights the order
 * particles on those with food still pending. A click on a customer with pending food serves it
 * and then undoes all of this for every customer, so the effect ends after one successful pick.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OrderAbility : Ability
{
    private readonly List<CustomerController> _customerClickables = new();

    [SerializeField] private ParticleSystem _orderWaitUI;

    public override void Init()
    {
        foreach (var customer in SceneSingleton<CustomerManager>.I.Customers)
        {
            _customerClickables.Add(customer);
        }
    }

    protected override void PlayEffect()
    {
        _orderWaitUI.Play();

        foreach (var c in _customerClickables)
        {
            Clickable click = c.GetComponent<Clickable>();
            
            click.OnClicked += FulfillCustomerOrder;

            if (c.GetComponent<Reachable>() != null)
            {
                c.GetComponent<Reachable>().ToggleReachability(false);
            }
        }

        List<CustomerController> targetsWithOrdersLeft = _customerClickables.Where(c => c.CurOrder != null && c.CurOrder.FoodOrderCount() != 0).ToList();

        foreach (var c in targetsWithOrdersLeft)
        {
            c.GetComponentInChildren<ParticlePlayer>(true).ToggleParticles(ParticlePlayer.ParticleType.ORDER, true);
        }

        return;
    }

    private void FulfillCustomerOrder(Clickable target)
    {
        CustomerController customer = target.GetComponent<CustomerController>();
        // Clicks on customers with nothing to serve return early, leaving the handlers and
        // particles in place so the player can pick again.
        if (customer.CurOrder == null || customer.CurOrder.FoodOrderCount() == 0) return;

        customer.SetFirstFoodServed(SceneSingleton<GameManager>.I.FoodDB.FindFood(customer.CurOrder.GetFood(0)));

        // Rich uncle orders lose only their first dish and the counter shows what remains; any
        // other order is cleared whole.
        if (customer.CurOrder.Type == CustomerType.RICH_UNCLE)
        {
            customer.CurOrder.FulfillOrder(0);
            customer.ShouldEat = true;
            customer.OrderVisuals.UpdateRichmanCounter(customer.CurOrder.FoodOrderCount(), true);
        }
        else
        {
            customer.CurOrder.Clear();
            customer.ShouldEat = true;
            customer.OrderVisuals.UpdateRichmanCounter(customer.CurOrder.FoodOrderCount(), false);
        }

        customer.UpdateOrderViews();

        _orderWaitUI.Stop();

        // Cleanup runs over every customer, not just the one served, so no handler stays
        // subscribed and reachability is restored everywhere.
        foreach (var c in _customerClickables)
        {
            ParticlePlayer particlePlayer = c.GetComponentInChildren<ParticlePlayer>(true);
            particlePlayer.ToggleParticles(ParticlePlayer.ParticleType.ORDER, false);

            Clickable click = c.GetComponent<Clickable>();

            click.OnClicked -= FulfillCustomerOrder;
            if (c.GetComponent<Reachable>() != null)
            {
                c.GetComponent<Reachable>().ToggleReachability(true);
            }
        }
    }
}
