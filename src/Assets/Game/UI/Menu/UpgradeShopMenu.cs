/*
 * Drives the upgrade shop. Each Show*Upgrades call filters the UpgradeManager's upgrades by key,
 * hides every row, sizes the scroll content, fills one UpgradeButtonUI row per upgrade, and then
 * selects the first row. All rows share one detail panel (counter, cost, purchase button, info
 * image and info views). UpdateUpgradeInfoView and UpdateDescription overwrite that panel on every
 * call, so the last row refreshed is the one shown. PurchaseSelected spends through the manager,
 * refreshes the row and saves the profile. PlayLevel hands the chosen level to LevelManager and
 * opens the brief menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Localization = Belmera.Common.Localization;

public class UpgradeShopMenu : VariantMenu<UpgradeShopMenu>
{
    /// <summary>
    /// Setting a level also reveals the play button. PlayLevel refuses to run while this is null.
    /// </summary>
    public BaseLevelConfig LevelSelected
    {
        get { return _config;}
        set
        {
            _config = value;
            _playButton.SetActive(true);
        }
    }
    
    public int SelectedIndex => _selectedIndex;
    public int LevelIndex { get; set; }

    public UpgradeShopMenu SelfPrefab { get; set; }

    [SerializeField] private LevelManager _levelManager;
    [SerializeField] private RectTransform _content;
    [SerializeField] private float _infoImageTargetHeight = 190;
    [SerializeField] private Sprite _boughtIcon;
    [SerializeField] private Sprite _unpurchasedIcon;
    [SerializeField] private Sprite _fullPurchaseIcon;
    [SerializeField] private GameObject _playButton;
    [SerializeField] private UpgradeButtonUI[] _upgradeSelectables;

    [Space(10)]
    [SerializeField] private Image _infoImage;
    [SerializeField] private UpgradeInfoView[] _infoViews;

    [Space(15)]
    [SerializeField] private TextMeshProUGUI _upgradeCounter;
    [Space(15)]
    [SerializeField] private TextMeshProUGUI _upgradeCost;
    [SerializeField] [Localization.LocalizationKey] private string _upgradeCounterKey;
    [SerializeField] [Localization.LocalizationKey] private string _upgradeCostKey;
    [SerializeField] [Localization.LocalizationKey] private string _upgradeMaxedKey;
    [SerializeField] private Button _purchaseButton;

    [SerializeField] private Color _regularDescColor;
    [SerializeField] private Color _upgradeColor;

    private ScrollRect _scrollRect;
    
    /// <summary>
    /// -1 means no row is selected. DisableSelectables resets it to -1 so that SelectItem skips
    /// restoring the old row's visuals.
    /// </summary>
    private int _selectedIndex = -1;
    /// <summary>
    /// Height in content units of one row. The content height is this value times the row count.
    /// </summary>
    private const int UPGRADE_SELECTABLE_WIDTH = 130;

    private UpgradeManager _manager;
    /// <summary>
    /// The rows currently listed. Item1.Count holds the owned tier index, and Item2 holds the
    /// upgrade's tier definitions.
    /// </summary>
    private List<(PersistentData, UpgradeEntry)> _allUpgrades;
    private BaseLevelConfig _config;
    private Profile _profile;
    private ShopTutorialManager _shopTutorial;

    /// <summary>
    /// Canvas.ForceUpdateCanvases runs first so positions reflect the latest layout. The content is
    /// then shifted by the target's offset from the scroll rect, with both positions measured in
    /// the scroll rect's local space, which brings the target to that rect's local origin.
    /// </summary>
    public void SnapTo(RectTransform target)
    {
        Canvas.ForceUpdateCanvases();
        _content.anchoredPosition = (Vector2) _scrollRect.transform.InverseTransformPoint( _content.position ) 
                                    - (Vector2) _scrollRect.transform.InverseTransformPoint( target.position );
    }

    public void ShowFoodUpgrades()
    {
        // Food upgrades are the keys with no underscore, unlike the other categories, whose
        // filters match a substring.
        _allUpgrades = _manager.GetUpgrades((upgradeKey) => !upgradeKey.Contains('_'));

        DisableSelectables();
        // For example, five upgrades give a content height of 650.
        _content.sizeDelta = new Vector2(_content.sizeDelta.x, UPGRADE_SELECTABLE_WIDTH * _allUpgrades.Count);
        
        for (int i = 0; i < _allUpgrades.Count; i++)
        {
            UpdateUpgradeInfoView(i);
        }
        
        // The loop refreshed rows in order, so the shared panel holds the last row. Selecting row
        // 0 rewrites the panel for the first row.
        SelectItem(0);
    }

    public void ShowMachineryUpgrades()
    {
        _allUpgrades = _manager.GetUpgrades((key) => key.Contains("Machinery"));

        DisableSelectables();
        _content.sizeDelta = new Vector2(_content.sizeDelta.x, UPGRADE_SELECTABLE_WIDTH * _allUpgrades.Count);
        
        for(int i = 0; i < _allUpgrades.Count; i++)
        {
            UpdateUpgradeInfoView(i);
        }
        
        SelectItem(0);
    }

    public void ShowInteriorUpgrades()
    {
        _allUpgrades = _manager.GetUpgrades((upgradeKey) => upgradeKey.Contains("Interior"));
            
        DisableSelectables();
        _content.sizeDelta = new Vector2(_content.sizeDelta.x, UPGRADE_SELECTABLE_WIDTH * _allUpgrades.Count);
        
        for (int i = 0; i < _allUpgrades.Count; i++)
        {
            UpdateUpgradeInfoView(i);
        } 
        
        SelectItem(0);
    }
    
    /// <summary>
    /// Fills row index and rewrites the shared panel. The method returns early, leaving the row
    /// hidden, when the first tier's LevelRequirement is -1 or when that requirement is unmet while
    /// the player is on the last unlocked restaurant.
    /// </summary>
    private void UpdateUpgradeInfoView(int index)
    {
        // Gives the level within the current restaurant. For example, if MAX_LEVEL were 10, a
        // stored 23 would give 3.
        int curLevel = (int) ProfileManager.GetDataFromActiveProfile("current_level") % GameConstants.MAX_LEVEL;
        int restaurantIndex = (int) ProfileManager.GetDataFromActiveProfile("current_restaurant");
        int restaurantCount = (int) ProfileManager.GetDataFromActiveProfile("available_restaurants");

        var upgradeEntry = _allUpgrades[index];
        // Count is the index of the owned tier, so 0 means the first tier is held.
        int curTier = (int) upgradeEntry.Item1.Count;

        //Unlocked restaurant = restaurantIndex+1
        //Restaurant count = restaurantCount

        if (upgradeEntry.Item2[0].LevelRequirement == -1 || (curLevel < upgradeEntry.Item2[0].LevelRequirement && restaurantIndex + 1 >= restaurantCount))
            return;

        int upgradeMaxCount = upgradeEntry.Item2.TiersCount - 1;
        UpgradeButtonUI go = _upgradeSelectables[index];

        go.Name.text = Localization.LocalizationManager.I.GetString(upgradeEntry.Item2.Name);
            
        go.Recommendation.enabled = curLevel == upgradeEntry.Item2[curTier].LevelRecommend;
        // Shows the owned tier as one-based. For example, Count 0 with 3 tiers reads 1/3.
        _upgradeCounter.text = $"{Localization.LocalizationManager.I.GetString(_upgradeCounterKey)}: {curTier+1}/{upgradeEntry.Item2.TiersCount}";
            
        // When the last tier is owned, the cost shows the maxed text and purchase is disabled.
        if (curTier + 1 == upgradeEntry.Item2.TiersCount)
        {
            _upgradeCost.text = Localization.LocalizationManager.I.GetString(_upgradeMaxedKey);
            go.SetVisuals(UpgradeButtonUI.UpgradeState.Finished);
            _purchaseButton.interactable = false;
        }
        else
        {
            // The next tier's price is shown in red when Balance is below it.
            if (ProfileManager.GetDataFromActiveProfile("Balance").Value < upgradeEntry.Item2[curTier + 1].Price)
            {
                _upgradeCost.text = $"{Localization.LocalizationManager.I.GetString(_upgradeCostKey)} <sprite=\"coinwindow\" index=0><color=#d00000> {upgradeEntry.Item2[curTier + 1].Price}";
            }
            else
            {
                _upgradeCost.text = $"{Localization.LocalizationManager.I.GetString(_upgradeCostKey)} <sprite=\"coinwindow\" index=0> {upgradeEntry.Item2[curTier + 1].Price}";
            }
            go.SetVisuals(UpgradeButtonUI.UpgradeState.Normal);
            _purchaseButton.interactable = true;
        }
        
        var icons = _upgradeSelectables[index].Icons;
        // A maxed upgrade shows every pip with the full icon. Otherwise pips up to the owned tier
        // show as bought; for example, tier 1 of 4 gives two bought pips and two unpurchased.
        if (upgradeMaxCount == curTier)
        {
            for (int i = 0; i <= upgradeMaxCount; i++)
            {
                icons[i].gameObject.SetActive(true);
                icons[i].sprite = _fullPurchaseIcon;
            }
        }
        else
        {
            for (int i = 0; i <= upgradeMaxCount; i++)
            {
                icons[i].gameObject.SetActive(true);
                if (i <= curTier)
                {
                    icons[i].sprite = _boughtIcon;
                }
                else
                {
                    icons[i].sprite = _unpurchasedIcon;
                }
            }
        }

        UpdateDescription(index);
        go.gameObject.SetActive(true);
    }

    /// <summary>
    /// Sets the tier's icon at native size, then scales it down proportionally if it is at least
    /// the target height. For example, a 200x380 icon with target 190 gives mult 0.5 and ends at
    /// 100x190. Width is read after the height change, which leaves width at its native value.
    /// </summary>
    private void UpdateInfoImage(UpgradeEntry curUpgrade, int curTier)
    {
        _infoImage.sprite = curUpgrade.UpgradeIcons[curTier];
        _infoImage.SetNativeSize();

        if (_infoImage.rectTransform.rect.height >= _infoImageTargetHeight)
        {
            float mult = _infoImageTargetHeight / _infoImage.rectTransform.rect.height;

            _infoImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _infoImageTargetHeight);
            _infoImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _infoImage.rectTransform.rect.width * mult);

            _infoImage.rectTransform.ForceUpdateRectTransforms();
        }
    }

    public void PlayLevel()
    {
        if (LevelSelected == null)
        {
            Debug.LogError($"UpgradeShopMenu doesn't have a ref to LevelConfig instance.", this);
            return;
        }
        
        _levelManager.SetLevelConfig(LevelSelected);

        Close();
        LevelBriefMenu.Show(LevelIndex, LevelSelected, SelfPrefab);
    }

    /// <summary>
    /// Restores the previous row to its plain state, refreshes the new row and the panel, then
    /// marks the new row selected. Maxed upgrades use the finished variants of both states.
    /// </summary>
    public void SelectItem(int i)
    {
        if (_selectedIndex != -1)
        {
            int curTier = (int) _allUpgrades[_selectedIndex].Item1.Count;
            var iconOld = _upgradeSelectables[_selectedIndex];

            if (curTier + 1 == _allUpgrades[_selectedIndex].Item2.TiersCount)
            {
                iconOld.SetVisuals(UpgradeButtonUI.UpgradeState.Finished);
            }
            else
            {
                iconOld.SetVisuals(UpgradeButtonUI.UpgradeState.Normal);
            }
        }
        
        _selectedIndex = i;
        UpdateUpgradeInfoView(_selectedIndex);

        int tierCountNew =  (int) _allUpgrades[i].Item1.Count;
        var iconNew = _upgradeSelectables[i];
        if (tierCountNew + 1 == _allUpgrades[i].Item2.TiersCount)
        {
            iconNew.SetVisuals(UpgradeButtonUI.UpgradeState.FinishSelected);
        }
        else
        {
            iconNew.SetVisuals(UpgradeButtonUI.UpgradeState.NormSelected);
        }
    }

    /// <summary>
    /// With nextTier true, this previews the following tier: it pulses the image and highlights
    /// values that differ from the owned tier. Nothing changes if that tier would pass the last
    /// one.
    /// </summary>
    public void UpdateDescription(int index, bool nextTier = false)
    {
        int curTier = (int) _allUpgrades[index].Item1.Count;
        if (nextTier) curTier += 1;
        var curUpgrade = _allUpgrades[index].Item2;

        if (curTier >= curUpgrade.TiersCount) return;
        
        UpdateInfoImage(curUpgrade, curTier);

        if (nextTier)
        {
            // Rewinding first stops repeated previews from stacking punch tweens on the scale.
            _infoImage.transform.DORewind(true);

            _infoImage.transform.DOPunchScale(Vector3.one * 0.095f, 0.5f);
        }

        // Index i lines up the description key, the tier's value and the info view, so _infoViews
        // needs at least Descriptions.Length entries.
        for (int i = 0; i < curUpgrade.Descriptions.Length; i++)
        {
            if (curUpgrade.DisabledInfoViews.Contains(i))
            {
                _infoViews[i].gameObject.SetActive(false);
            }
            else
            {
                _infoViews[i].gameObject.SetActive(true);
                _infoViews[i].Description.text = Localization.LocalizationManager.I.GetString(curUpgrade.Descriptions[i]) + ":";
                _infoViews[i].DescValue.text = curUpgrade[curTier][i].ToString();

                if (nextTier && curUpgrade[curTier][i] != curUpgrade[curTier-1][i])
                {
                    _infoViews[i].DescValue.color = _upgradeColor;
                    _infoViews[i].DescValue.transform.DORewind(true);
                    _infoViews[i].DescValue.transform.DOPunchScale(Vector3.one * 0.095f, 0.5f);
                }
                else
                {
                    _infoViews[i].DescValue.color = _regularDescColor;
                }

                // DescIcons may be shorter than Descriptions. Views past its end keep whatever
                // sprite they already had.
                if (i < curUpgrade.DescIcons.Length)
                {
                    _infoViews[i].DescIcon.sprite = curUpgrade.DescIcons[i];
                }
            }
        }

        // Views beyond this upgrade's descriptions are hidden, so none are left over from a
        // previously shown upgrade.
        for (int i = curUpgrade.Descriptions.Length; i < _infoViews.Length; i++)
        {
            _infoViews[i].gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Needs a selected row. After a successful AcquireUpgrade, the row and panel are refreshed and
    /// the active profile is saved.
    /// </summary>
    public void PurchaseSelected()
    {
        int curTier = (int) _allUpgrades[_selectedIndex].Item1.Count;
        int curLevel = ((int) ProfileManager.GetDataFromActiveProfile("current_level")) % GameConstants.MAX_LEVEL;

        bool NotMaxedOut() => (curTier + 1 < _allUpgrades[_selectedIndex].Item2.TiersCount);

            bool ReachedRequiredLevel() => (curLevel >= _allUpgrades[_selectedIndex].Item2[curTier + 1].LevelRequirement);
        
        // ReachedRequiredLevel runs only after NotMaxedOut passes, so Item2[curTier + 1] is
        // indexed only when a next tier exists. When either check fails, the warning is logged.
        if (NotMaxedOut() && ReachedRequiredLevel())
        {
            if (_manager.AcquireUpgrade(_allUpgrades[_selectedIndex].Item1.Name, curTier, _allUpgrades[_selectedIndex].Item2[curTier + 1].Price))
            {
                UpdateUpgradeInfoView(_selectedIndex);
                ProfileManager.I.SaveActiveProfile();
            }
        }
        else
        {
            Debug.LogWarning("This upgrade is maxed out");
        }
    }

    /// <summary>
    /// Hides every row and its pips and clears the selection, so each category starts from blank
    /// rows.
    /// </summary>
    private void DisableSelectables()
    {
        _selectedIndex = -1;
        foreach (var selectable in _upgradeSelectables)
        {
            foreach (var icon in selectable.Icons)
            {
                icon.gameObject.SetActive(false);
            }
                    
            selectable.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// The manager is fetched before ShowMachineryUpgrades, which reads it. Machinery is the
    /// opening category, and the content is reset to its start position.
    /// </summary>
    protected override void PostOpenInit()
    {
        _manager = GetComponentInChildren<UpgradeManager>();
        _shopTutorial = FindObjectOfType<ShopTutorialManager>(true);
        DisableSelectables();

        _profile = ProfileManager.I.GetActiveProfile();
        ShowMachineryUpgrades();
        SelectItem(0);

        _scrollRect = GetComponentInChildren<ScrollRect>();
        _content.anchoredPosition = Vector3.zero;

    }

    /// <summary>
    /// Closes the shop tutorial before starting the animated close.
    /// </summary>
    public override void OnBackPressed()
    {
        _shopTutorial.Close();
        StartCoroutine(CloseAnimated());
    }
}
