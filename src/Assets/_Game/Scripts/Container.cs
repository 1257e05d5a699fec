/*
 * Hands a FoodInfo to the player's first free slot and caches the required Reachable in Awake, so
 * subclasses overriding Awake must call base.
 */
using UnityEngine;

[RequireComponent(typeof(Reachable))]
public class Container : MonoBehaviour
{
    private Reachable _reachable;
    public Reachable Reachable => _reachable;

    public void PassFood(in FoodInfo foodInfo)
    {
        int freeIndex = SceneSingleton<PlayerSlots>.I.GetFreeSlot();

        SceneSingleton<PlayerSlots>.I[freeIndex] = foodInfo;
    }

    protected virtual void Awake()
    {
        _reachable = this.GetComponent<Reachable>();
    }
}
