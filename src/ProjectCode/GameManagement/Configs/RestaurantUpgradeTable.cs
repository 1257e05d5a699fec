/*
 * Maps upgrade keys to entries. Each entry holds localization keys, icons and an ordered list of
 * tiers with a price, level gates and float values. GetUpgradeTier reads the active profile's
 * stored value for a key and truncates it to a tier index. It returns that tier, the icon at the
 * same index and the index itself. StartupManager seeds every key to 0 for a new profile, so tier
 * 0 is the starting tier.
 */
using System;
using System.Collections.Generic;
using RotaryHeart.Lib.SerializableDictionary;
using Belmera.Common.Localization;
using UnityEngine;

[Serializable]
public class UpgradeTier
{
    public List<float> UpgradeValues => _collection;
    public int Price;
    public int LevelRequirement;
    public int LevelRecommend;
    [SerializeField] private List<float> _collection = new List<float>();
    /// <summary>
    /// An out-of-range index throws from the underlying list.
    /// </summary>
    public float this[int i] => _collection[i];
}
[Serializable]
public class UpgradeEntry
{
    public string[] Descriptions => _descriptionLocalKey;
    public Sprite[] DescIcons => _descIcons;
    public string Name => _nameLocalKey;
    public List<Sprite> UpgradeIcons => _graphics;
    public int TiersCount => _upgradeTiers.Count;
    public List<UpgradeTier> UpgradeTiers => _upgradeTiers;
    public List<int> DisabledInfoViews => _disableInfoViews;
    public UpgradeTier this[int i] => _upgradeTiers[i];

    [SerializeField, LocalizationKey] private string _nameLocalKey;
    [SerializeField, LocalizationKey] private string[] _descriptionLocalKey;

    [SerializeField] private Sprite[] _descIcons;
    [SerializeField] private List<UpgradeTier> _upgradeTiers = new List<UpgradeTier>();
    [SerializeField] private List<Sprite> _graphics;
    [SerializeField] private List<int> _disableInfoViews;
}

[Serializable]
[CreateAssetMenu (menuName = "Game/RestaurantUpgrade")]
public class RestaurantUpgradeTable : ScriptableObject 
{
    public ICollection<string> Names => _table.Keys;
    /// <summary>
    /// The float tier is truncated toward zero, so 1.9 selects tier 1.
    /// </summary>
    public int GetPrice(string key, float tier) => _table[key][(int) tier].Price;

    public (UpgradeTier, Sprite, int) GetUpgradeTier(string spec)
    {
        var tier = ProfileManager.I.GetActiveProfile().GetPersistentData(spec);
        // An unknown key is only logged. Execution still continues to the lookups below, which
        // need the key to exist.
        if (!_table.ContainsKey(spec))
        {
            Debug.LogError(spec);
        }
        var intTier = (int) tier.Value;
        // UpgradeIcons is indexed by the same tier number, so it needs at least one sprite per
        // reachable tier.
        return (_table[spec][intTier], _table[spec].UpgradeIcons[intTier], intTier);
    }
    
    [SerializeField] private SerializableDictionaryBase<string, UpgradeEntry> _table = 
        new SerializableDictionaryBase<string, UpgradeEntry>();
    
    public List<UpgradeEntry> GetUpgradesBy (ICollection<string> keys)
    {
        List<UpgradeEntry> entries = new List<UpgradeEntry>();
        foreach (var key in keys)
        {
            // Keys absent from the table are skipped. The result follows the input order, and a
            // repeated key adds its entry again.
            if (_table.ContainsKey(key))
            {
                entries.Add(_table[key]);
            }
        }

        return entries;
    }
}
