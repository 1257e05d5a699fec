/*
 * Lets the player take food from the parent GeneratorManual by reaching this stash; while enabled,
 * the stash's Reachable event calls TryPlaceFoodInEmptySlot.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D), typeof(Reachable))]
public class GeneratorManualFoodStash : MonoBehaviour
{
    private Reachable _reachable;
    private GeneratorManual _generator;
    public Reachable Reachable => _reachable;

    protected virtual void Awake()
    {
        _reachable = GetComponent<Reachable>();
        // Resolved in Awake so the generator exists before OnEnable subscribes to it.
        _generator = GetComponentInParent<GeneratorManual>();
    }

    private void OnEnable()
    {
        Reachable.OnPlayerReached += _generator.TryPlaceFoodInEmptySlot;
    }

    private void OnDisable()
    {
        Reachable.OnPlayerReached -= _generator.TryPlaceFoodInEmptySlot;
    }
}
