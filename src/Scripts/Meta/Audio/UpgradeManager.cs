/*
 * Lists and buys upgrades for the active profile, using the upgrade table that LevelManager has
 * selected. Purchases spend the profile's "Balance" and broadcast the new balance through
 * OnBalanceChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class UpgradeManager : MonoBehaviour
{
    public static event Action<int> OnBalanceChanged;
    [SerializeField] private LevelManager _levelManager;
    [SerializeField] private AudioClip _boughtClip;
    private Profile _profile;

    public void Awake()
    {
        _profile = ProfileManager.I.GetActiveProfile();
    }

    public List<(PersistentData, UpgradeEntry)> GetUpgrades(Func<string, bool> predicate)
    {
        var table = _levelManager.UpgradeTable;
        // The predicate picks which table names, and so which upgrades, are returned.
        var foodKeys = table.Names.Where(predicate);
        var data = _profile.PersistentDataCollection
            .Where(data => foodKeys.Contains(data.Name))
            .ToArray();
        
        var upgradeEntries = table.GetUpgradesBy(foodKeys.ToArray());

        // Pairs entries by position. The i-th profile entry goes with the i-th upgrade entry, so
        // both sequences must come in the same order, and upgradeEntries needs at least as many
        // items as data.
        var list = new List<(PersistentData, UpgradeEntry)>();
        for (var i = 0; i < data.Length; i++)
        {
            list.Add((data[i], upgradeEntries[i]));
        }
        return list;
    }
    
    /// <summary>
    /// Saves count + 1 under the upgrade name and deducts the cost. The new balance is clamped at 0
    /// and truncated to int, so balance 100 and cost 30.5 gives 69. It returns false when funds are
    /// short or the profile has no balance.
    /// </summary>
    public bool AcquireUpgrade(string name, float count, float cost)
    {
        var bal = ProfileManager.GetDataFromActiveProfile("Balance");
        if (bal.HasValue)
        {
            if (cost <= bal.Value)
            {
                ProfileManager.SaveDataToActiveProfile(name, count + 1);
                var newBalance = (int)Mathf.Max(0, bal.Value - cost);
                ProfileManager.SaveDataToActiveProfile("Balance", newBalance);
                OnBalanceChanged?.Invoke(newBalance);
                SceneSingleton<SoundManager>.I.PlaySound(_boughtClip, 0.85f);
                return true;
            }
            Debug.LogWarning("Not sufficient funds.");
        }
        else
        {
            Debug.LogError("There's no balance yet on this profile.");
        }
        return false;
    }
}
