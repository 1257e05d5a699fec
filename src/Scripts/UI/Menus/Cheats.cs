/*
 * Raises the active profile's current_level by one and then notifies OnLevelUnlocked subscribers.
 */
using System;
using UnityEngine;

public class Cheats : MonoBehaviour
{
    public static event Action OnLevelUnlocked;

    public void UnlockNextLevel()
    {
        ProfileManager.SaveDataToActiveProfile("current_level", ProfileManager.GetDataFromActiveProfile("current_level").Value + 1);
        OnLevelUnlocked?.Invoke();
    }
}
