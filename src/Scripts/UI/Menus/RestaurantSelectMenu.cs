/*
 * Runs the restaurant selection screen. It keeps one LevelSelectMenu variant open for the current
 * restaurant index and lets the player cycle through restaurants behind a fade transition. The
 * index lives in _index and is mirrored to the active profile's "current_restaurant" entry. The
 * level manager config, upgrade-shop prefab and background sprite are all chosen by that index.
 * Event subscriptions made in PostOpenInit are removed in OnBackPressed, and those made in
 * OnEnable are removed in OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RestaurantSelectMenu : SimpleMenu<RestaurantSelectMenu>
{
    [SerializeField]
    private LevelManager _levelManager;
    [SerializeField]
    private TextMeshProUGUI _balanceText;
    /// <summary>
    /// Indexed in parallel with _upgradePrefabs and _bgGraphics by _index, so all three must have a
    /// matching order and enough entries.
    /// </summary>
    [SerializeField]
    private List<LevelSelectMenu> _restaurantPrefabs;
    [SerializeField]
    private List<UpgradeShopMenu> _upgradePrefabs;
    [SerializeField]
    private Button _shopButton;

    [Space(10)]
    [SerializeField]
    private Image _bg;

    [Space(10)]
    [SerializeField]
    private Image _achievementAlert;

    [SerializeField]
    private List<Sprite> _bgGraphics;

    private int _index;
    private TextureTransition _transition;
    private ShopTutorialManager _shopTutorial;

    public static event Action OnRestaurantTransitioned;

    private void OnEnable()
    {
        LevelManager.OnLevelSceneUnloaded += EnableUIObjects;
    }


    protected override void PostOpenInit()
    {
        Cheats.OnLevelUnlocked += UpdateLevelView;
        Blackboard.OnNewAchivementAcquired += UpdateAchievementAlert;

        CheckUpgradeShopAvailability();

        // The number of unlocked restaurants, capped at GameConstants.MAX_RESTAURANT.
        int index = (int)ProfileManager.GetDataFromActiveProfile("available_restaurants");
        if(index > GameConstants.MAX_RESTAURANT) { index = GameConstants.MAX_RESTAURANT; }

        // Brings the saved restaurant into the unlocked range and writes it back. Example: 3
        // available and a saved value of 4 give 4 % 3 = 1.
        _index = (int)ProfileManager.GetDataFromActiveProfile("current_restaurant") % index;
        ProfileManager.SaveDataToActiveProfile("current_restaurant", _index);
        VariantMenu<LevelSelectMenu>.Open(_restaurantPrefabs[_index]);
        LevelSelectMenu.I.UpgradeShopPrefab = _upgradePrefabs[_index];
        // Levels start at 0. The method ignores both arguments and works from _index.
        EnableUIObjects(_index, 0);
        _levelManager.SetRestaurantConfig(_index);
        _transition = FindObjectOfType<TextureTransition>();

        _shopTutorial = FindObjectOfType<ShopTutorialManager>(true);

        _bg.sprite = _bgGraphics[_index];
    }

    void UpdateAchievementAlert(bool achieved)
    {
        _achievementAlert.gameObject.SetActive(achieved);
    }


    void CheckUpgradeShopAvailability(bool cheat = false)
    {
        // The shop unlocks once restaurant 0, level 0 has a star value other than -1, which is
        // taken here as played.
        var firstLevel = ProfileManager.I.GetActiveProfile().LevelScoreDataCollection.FirstOrDefault(ld => ld.Restaurant == 0 && ld.Level == 0);

        bool isFirstLevelPlayed = firstLevel.Stars != -1;

        // The current restaurant must also be unlocked. Example: current 1 and available 2 give 2
        // <= 2, so the shop is enabled. Current 2 and available 2 give 3 <= 2, so it is disabled.
        _shopButton.interactable = isFirstLevelPlayed && (ProfileManager.GetDataFromActiveProfile("current_restaurant") + 1 <= ProfileManager.GetDataFromActiveProfile("available_restaurants"));
    }


    void UpdateLevelView()
    {
        LevelSelectMenu.I.UpdateLockedViews(_index, LevelSelectMenu.I.Buttons);
        CheckUpgradeShopAvailability(true);

    }
    /// <summary>
    /// Its signature matches LevelManager.OnLevelSceneUnloaded, which re-runs it after a level
    /// scene unloads to re-init the buttons and refresh locks for the stored _index.
    /// </summary>
    public void EnableUIObjects(int restaurantIndex, int levelIndex)
    {
        CheckUpgradeShopAvailability();

        foreach (var button in LevelSelectMenu.I.Buttons)
        {
            button.Init();
        }
        _bg.sprite = _bgGraphics[_index];

        LevelSelectMenu.I.UpdateLockedViews(_index, LevelSelectMenu.I.Buttons);
    }

    public void OpenUpgradeShop()
    {
        VariantMenu<UpgradeShopMenu>.OpenAnimated(_upgradePrefabs[_index]);
    }

    public void OpenAchievements()
    {
        _achievementAlert.gameObject.SetActive(false);
        FindObjectOfType<Loader>(true).Load();
        BlackboardMenu.Open();
    }

    public void OpenComicsSelect()
    {
        FindObjectOfType<Loader>(true).Load();
        ComicsSelectMenu.Open();
    }

    public void OpenDifficulty()
    {
        StartCoroutine(DifficultyMenu.OpenAnimated());
    }

    /// <summary>
    /// Wraps over all restaurant prefabs, not only unlocked ones. Example: from 0, the index
    /// becomes Count - 1.
    /// </summary>
    public void OpenLevelSelectionPrev()
    {
        _index--;
        if (_index == -1) _index = _restaurantPrefabs.Count - 1;

        StartCoroutine(Transition());
        
    }
    public void OpenLevelSelectionNext()
    {
        _index++;        
        if (_index == _restaurantPrefabs.Count) _index = 0;

        StartCoroutine(Transition());
    }

    /// <summary>
    /// The level menu is swapped and state is saved only once the screen is fully faded in, so the
    /// swap is hidden. OnRestaurantTransitioned fires before the fade out starts.
    /// </summary>
    IEnumerator Transition()
    {
        yield return StartCoroutine(_transition.SetEffect(FadeEffect.Direction.FadeIn));

        LevelSelectMenu.Close();
        ProfileManager.SaveDataToActiveProfile("current_restaurant", _index);
        _levelManager.SetRestaurantConfig(_index);
        VariantMenu<LevelSelectMenu>.Open(_restaurantPrefabs[_index]);
        LevelSelectMenu.I.UpgradeShopPrefab = _upgradePrefabs[_index];

        CheckUpgradeShopAvailability();
        LevelSelectMenu.I.UpdateLockedViews(_index, LevelSelectMenu.I.Buttons);

        _bg.sprite = _bgGraphics[_index];

        OnRestaurantTransitioned?.Invoke();

        yield return StartCoroutine(_transition.SetEffect(FadeEffect.Direction.FadeOut));
    }

    void OnDisable()
    {
        LevelManager.OnLevelSceneUnloaded -= EnableUIObjects;
    }

    /// <summary>
    /// Removes the subscriptions added in PostOpenInit before closing the shop tutorial, the level
    /// menu and this menu.
    /// </summary>
    public override void OnBackPressed()
    {
        Blackboard.OnNewAchivementAcquired -= UpdateAchievementAlert;
        Cheats.OnLevelUnlocked -= UpdateLevelView;
        _shopTutorial.Close();
        LevelSelectMenu.Close();
        Close();
    }
}
