/*
 * Scene object that answers events from its KitchenObjectChannel asset. It reports itself on
 * request, passes tier queries on to its own event, hands itself to tutorial sections, and
 * destroys itself on cleanup unless it was marked present or is flagged non-destroyable. It
 * subscribes in Awake and unsubscribes in OnDestroy, because the channel asset and the static
 * cleanup event outlive the object.
 */
using System;
using UnityEngine;

public class KitchenObject : MonoBehaviour
{
    [SerializeField] KitchenObjectChannel _kitchenObjectChannel;
    [SerializeField] bool _nonDestroyable;
    [SerializeField] int  _index;

    private bool _presentOnLevel;

    public event Action<KitchenObjectChannel.IconEventArgs> OnTierRequested;

    public KitchenObjectChannel KitchenObjectChannel => _kitchenObjectChannel;

    void Awake()
    {
        _kitchenObjectChannel.OnEnableSelf           += EnableSelf;
        _kitchenObjectChannel.OnTutorialSection      += ShowSelf;
        _kitchenObjectChannel.OnTierRequested        += SetImageIcon;
        MachineryEnabler.OnCleanup+= TryDestroySelf;
        _kitchenObjectChannel.OnRequestedObject      +=SendSelf;
    }

    void SendSelf(KitchenObjectChannel.KitchenObjectArgs self)
    {
        // Replies by writing into the caller's args; when several objects share one channel, the
        // last listener invoked sets the value.
        self.Object = this;
    }

    void SetImageIcon(KitchenObjectChannel.IconEventArgs args)
    {
        OnTierRequested?.Invoke(args);
    }

    void ShowSelf(TutorialSection section)
    {
        section.SetGameObjectReference(gameObject, _index);
    }

    void TryDestroySelf()
    {
        // The object survives cleanup only if the channel raised OnEnableSelf for it before
        // cleanup, or if it is non-destroyable.
        if (_presentOnLevel || _nonDestroyable) return;
        Destroy(gameObject);
    }

    void EnableSelf() { _presentOnLevel = true; }

    void OnDestroy()
    {
        _kitchenObjectChannel.OnRequestedObject      -=SendSelf;
        _kitchenObjectChannel.OnTierRequested        -= SetImageIcon;
        _kitchenObjectChannel.OnEnableSelf           -= EnableSelf;
        _kitchenObjectChannel.OnTutorialSection      -= ShowSelf;
        MachineryEnabler.OnCleanup -= TryDestroySelf;
    }
}
