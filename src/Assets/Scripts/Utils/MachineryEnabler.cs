/*
 * When the Loader reports a level config, calls SaveInstanceObject on each of its kitchen objects
 * and then raises OnCleanup once, after all of them are saved.
 */
using System;
using UnityEngine;

public class MachineryEnabler : MonoBehaviour
{
    public static event Action OnCleanup;

    private void Awake()
    {
        Loader.OnLoaded += TagObjectsInScene;
    }

    private void TagObjectsInScene(BaseLevelConfig config)
    {
        foreach (var chan in config.KitchenObjects)
        {
            chan.SaveInstanceObject();
        }

        OnCleanup?.Invoke();
    }

    private void OnDestroy()
    {
        Loader.OnLoaded -= TagObjectsInScene;
    }
}
