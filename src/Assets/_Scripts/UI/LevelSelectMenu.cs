/*
 * Lists the levels of the current restaurant, shows a star counter and unlocks level buttons from
 * the active profile. The counter is recomputed on Awake, after a level scene unloads and after
 * the Loader finishes; the handlers are removed in OnDestroy. UpdateLockedViews marks played
 * levels with their stars and opens the current unplayed level.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class LevelSelectMenu : VariantMenu<LevelSelectMenu>
{
    public UpgradeShopMenu UpgradeShopPrefab { get; set; }
    [SerializeField]
    private LevelConfigsCollection _levelConfigs;
    [SerializeField]
    private TextMeshProUGUI _starCounter;
    [SerializeField]
    private LevelButton[] _buttons;
    public LevelButton[] Buttons => _buttons;

    private Profile _profile;

    [System.Obsolete]
    public void OpenBriefingMenu(int levelIndex)
    {
        LevelBriefMenu.Show(
            levelIndex,
            _levelConfigs[levelIndex],
            UpgradeShopPrefab);
    }

    public void OpenUpgradeShop(int levelIndex)
    {
        // The shop variant is opened from the stored prefab and then given the chosen level's
        // config, its index and its own prefab.
        VariantMenu<UpgradeShopMenu>.OpenAnimated(UpgradeShopPrefab);
        Menu<UpgradeShopMenu>.I.LevelSelected = _levelConfigs[levelIndex];
        Menu<UpgradeShopMenu>.I.LevelIndex = levelIndex;
        Menu<UpgradeShopMenu>.I.SelfPrefab = UpgradeShopPrefab;
    }

    public override void OnBackPressed()
    {
        base.OnBackPressed();
        MenuManager.I.CloseTopMenu();
    }

    protected override void Awake()
    {
        CalculateRestaurantStars();
        LevelManager.OnLevelSceneUnloaded += UpdateCounter;
        Loader.OnLoaded += CalculateRestaurantStarsOnReload;
        // The profile is captured once here and used by UpdateLockedViews, while the star counter
        // fetches the active profile each time it counts.
        _profile = ProfileManager.I.GetActiveProfile();
    }

    private void CalculateRestaurantStarsOnReload(BaseLevelConfig obj)
    {
        CalculateRestaurantStars();
    }

    private void UpdateCounter(int arg1, int arg2)
    {
        CalculateRestaurantStars();
    }

    private void CalculateRestaurantStars()
    {
        Profile profile = ProfileManager.I.GetActiveProfile();
        float curRest = ProfileManager.GetDataFromActiveProfile("current_restaurant")!.Value;
        int totalStars = 0;
        // Stars is a 0-based index with -1 for unplayed, so each played level adds Stars + 1. For
        // example, Stars of 2, 0 and -1 give 3 + 1 = 4.
        foreach (int s in profile.LevelScoreDataCollection.Where(ld => ld.Restaurant == curRest && ld.Stars != -1).Select(ld => ld.Stars))
        {
            totalStars += s + 1;
        }
        _starCounter.text = $"{totalStars} / {36}"; // 12 уровней на 3 ресторана
    }

    protected override void OnDestroy()
    {
        Loader.OnLoaded -= CalculateRestaurantStarsOnReload;
        LevelManager.OnLevelSceneUnloaded -= UpdateCounter;
        base.OnDestroy();
    }

    public void UpdateLockedViews(int restIndex, LevelButton[] buttons)
    {
        float availableRestaurants = ProfileManager.GetDataFromActiveProfile("available_restaurants")!.Value;
        
        // Restaurants at or beyond the unlocked count keep their buttons untouched.
        if (restIndex >= availableRestaurants)
        {
            return;
        }
        

        List<LevelData> restInfo =
            _profile.LevelScoreDataCollection.Where(s => s.Restaurant == restIndex).ToList();

        foreach (LevelData data in restInfo)
        {
            if (data.Stars != -1)
            {
                buttons[data.Level].Enable(false, data.Stars + 1);
            }
        }

        // current_level counts across all restaurants. It belongs here only from MAX_LEVEL *
        // restIndex up to, but not including, MAX_LEVEL * (restIndex + 1), and its remainder picks
        // the button. If MAX_LEVEL were 12, level 14 in restaurant 1 would open button 2.
        int curLevel = (int)ProfileManager.GetDataFromActiveProfile("current_level")!;
        int minCurRestLevels = GameConstants.MAX_LEVEL * restIndex;
        int maxCurRestLevels = GameConstants.MAX_LEVEL * (restIndex + 1);

        if (curLevel >= minCurRestLevels && curLevel < maxCurRestLevels)
        {
            if (restIndex < availableRestaurants)
            {
                // The same remainder indexes restInfo, so that list must hold this restaurant's
                // levels in level order.
                if (restInfo[curLevel % GameConstants.MAX_LEVEL].Stars == -1)
                {
                    buttons[curLevel % GameConstants.MAX_LEVEL].Enable(true, -1);
                }
            }
        }
        
    }
}
