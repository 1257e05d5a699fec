/*
 * Answers its KitchenObject's tier requests by writing the MachineryController's Tier into the
 * event arguments. The handler is added in Awake and removed in OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(MachineryController))]
[RequireComponent(typeof(KitchenObject))]
public class IconRequestReceiver : MonoBehaviour
{
    private KitchenObject _kitchenObject;
    private MachineryController _controller;
    
    private void Awake()
    {
        _kitchenObject = GetComponent<KitchenObject>();
        _kitchenObject.OnTierRequested += SetIcon;

        _controller = GetComponent<MachineryController>();
    }

    private void SetIcon(KitchenObjectChannel.IconEventArgs args)
    {
        args.Tier = _controller.Tier;
    }

    private void OnDestroy()
    {
        _kitchenObject.OnTierRequested -= SetIcon;
    }
}
