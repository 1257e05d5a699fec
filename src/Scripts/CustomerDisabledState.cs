/*
 * Keeps an empty table idle until an order arrives. OnEnter clears any leftover order and its
 * occupied animation, and each Tick polls for a new order, raising CanInitOrder and setting the
 * occupied animation once one is present.
 */
using UnityEngine;

public class CustomerDisabledState : IState
{
    private CustomerController _controller;
    private Animator _anim;

    public bool CanInitOrder { get; private set; }

    public CustomerDisabledState(CustomerController controller)
    {
        _controller = controller;
    }

    public void OnEnter()
    {
        // Only a table that still holds an order has anything to reset, so a fresh table skips
        // this.
        if (_controller.CurOrder != null)
        {
            _anim = _controller.Graphics.Animator;
            _anim.SetBool(CustomerController.HASH_OCCUPIED, false);

            _controller.EmptyCustomerOrder();
        }

    }

    public void Tick()
    {
        CheckNewCustomerOrder();
    }

    private void CheckNewCustomerOrder()
    {
        // The animator is fetched again here because OnEnter only caches it when an order was
        // present.
        if (_controller.CurOrder != null)
        {
            CanInitOrder = true;
            _anim = _controller.Graphics.Animator;
            _anim.SetBool(CustomerController.HASH_OCCUPIED, true);
        }
    }

    public void OnExit()
    {
        CanInitOrder = false;
    }
}
