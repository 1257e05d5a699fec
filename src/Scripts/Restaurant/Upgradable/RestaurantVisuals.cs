using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class RestaurantVisuals : MonoBehaviour
{
    [Serializable]
    public class UpgradeGraphics
    {
        [SerializeField] private SpriteRenderer _renderer;
        [SerializeField] private List<Sprite> _graphics;

        /// <summary>
        /// The tier must be a valid index into _graphics.
        /// </summary>
        public void Set(int tier)
        {
            _renderer.sprite = _graphics[tier];
        }
    }
    
    [SerializeField] private List<UpgradeGraphics> _upgradables; 
    public static RestaurantVisuals I;
    private int _bonusWaitTime;
    public int BonusWaitTime => _bonusWaitTime; 
    
    private void Awake()
    {
        I = this;
        // The key uses current_restaurant + 1, so restaurant 0 reads
        // "Interior_Restaurant_bonusWaitTime_1".
        var restaurantNumber = ProfileManager.GetDataFromActiveProfile("current_restaurant") + 1;
        var data = SceneSingleton<GameManager>.I.RestaurantUpgradeTable.GetUpgradeTier($"Interior_Restaurant_bonusWaitTime_{restaurantNumber}");
        // Item1[0] is truncated to int, and Item3 picks the sprite for every upgradable.
        _bonusWaitTime = (int)data.Item1[0];

        foreach (var upgradable in _upgradables)
        {
            upgradable.Set(data.Item3);
        }
    }
}
