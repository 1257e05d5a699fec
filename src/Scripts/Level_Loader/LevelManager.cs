using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
[CreateAssetMenu(menuName = "Game/Managers/Level")]
public class LevelManager : ScriptableObject
{
    [SerializeField] private List<RestaurantUpgradeTable> _upgradeTables;
    public RestaurantUpgradeTable UpgradeTable { get; private set; }
    
    public static event Action<BaseLevelConfig> OnLevelSceneLoaded;
    public static event Action<int, int> OnLevelSceneUnloaded;
    
    private BaseLevelConfig _levelConfig;
    private int _restaurantIndex = -1;
    
    /// <summary>
    /// This method is public so that we can call it by reference in the inspector, on GameManager initialization.
    /// </summary>
    /// <param name="index">The index of the restaurant whose upgrade table we want to set up for usage.</param>
    public void SetRestaurantConfig(int index)
    {
        UpgradeTable = _upgradeTables[index];
    }
    /// <summary>
    /// So that we can associate the loaded scene to an instance.
    /// </summary>
    public void SetLevelConfig(BaseLevelConfig config)
    {
        _levelConfig = config;
    }
    private void OnEnable()
    {
        // Subscriptions live on the asset. OnDisable removes them so a re-enabled asset does not
        // add the handlers twice.
        SceneManager.sceneLoaded += OnLevelLoaded;
        SceneManager.sceneUnloaded += OnLevelUnloaded;
    }
    private void OnLevelLoaded(Scene scene, LoadSceneMode mode)
    {
        if (!scene.name.Contains("Restaurant"))
        {
            return;
        }
        // Only the final character of the scene name is parsed, so "Restaurant2" gives 2. If it is
        // not a digit, TryParse stores 0.
        int.TryParse(scene.name.Last().ToString(), out _restaurantIndex);
        OnLevelSceneLoaded?.Invoke(_levelConfig);
    }
    private void OnLevelUnloaded(Scene scene)
    {
        if (_levelConfig == null || !scene.name.Contains("Restaurant"))
        {
            return;
        }
        // The config asset's name must end in a space and an integer, e.g. "Level 3" gives 3.
        // int.Parse throws otherwise.
        var sceneInScopeIndex = int.Parse(_levelConfig.name.Split(' ').Last());
        // Both indices are shifted to zero-based before listeners get them.
        OnLevelSceneUnloaded?.Invoke(_restaurantIndex - 1, sceneInScopeIndex - 1);
    }
    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelLoaded;
        SceneManager.sceneUnloaded -= OnLevelUnloaded;
    }
}
