/*
 * Shows the briefing before a level: a header with the 1-based level number, the stars earned so
 * far, the coin target, a restaurant picture, and buttons to play or to open the upgrade shop.
 * Show is static and fills the singleton instance. StartLevel and OpenUpgradeShop later use the
 * config, level index and shop prefab it stored.
 */
using System.Linq;
using DG.Tweening;
using Belmera.Common.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelBriefMenu : Menu<LevelBriefMenu>
{
    [SerializeField]
    private LevelManager _levelManager;
    [SerializeField]
    private TextMeshProUGUI header;
    [SerializeField]
    private TextMeshProUGUI _target;
    [LocalizationKey]
    [SerializeField]
    private string _headerKey;
    [LocalizationKey]
    [SerializeField]
    private string _targetKey;
    [SerializeField]
    private StarRequirementView[] _starGraphics;
    [SerializeField]
    private Button _playButton;
    [SerializeField]
    private Button _shopButton;

    [SerializeField]
    private System.Collections.Generic.List<Sprite> _briefSprites;
    [SerializeField]
    private Image _briefImage;

    private BaseLevelConfig _config;
    private UpgradeShopMenu _upgradeShop;
    private int _levelIndex;

    public static void Show(
        int levelIndex, 
        BaseLevelConfig config, 
        UpgradeShopMenu shop)
    {
        // The sequence runs its callbacks in order. The animated open is started first through
        // MenuManager, because this static method has no instance to run a coroutine on; the
        // fields are filled after that.
        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(() => MenuManager.I.StartCoroutine(Menu<LevelBriefMenu>.OpenAnimated()));
        seq.AppendCallback(
            () =>
            {
                // When no level has been played yet, meaning every record has Stars -1, the play
                // button is moved and the shop button is hidden.
                if (ProfileManager.I.GetActiveProfile().LevelScoreDataCollection.All(d => d.Stars == -1))
                {
                    ((RectTransform)Menu<LevelBriefMenu>.I._playButton.image.transform).anchoredPosition = new Vector3(371, 28, 0);
                    Menu<LevelBriefMenu>.I._shopButton.gameObject.SetActive(false);
                }

                Menu<LevelBriefMenu>.I.header.text = SceneSingleton<LocalizationManager>.I.GetString(Menu<LevelBriefMenu>.I._headerKey) + " " + (levelIndex + 1);
                Menu<LevelBriefMenu>.I._config = config;

                System.Collections.Generic.List<LevelData> allResults = ProfileManager.I.GetActiveProfile().LevelScoreDataCollection;
                float? restNumber = ProfileManager.GetDataFromActiveProfile("current_restaurant");
                // Stars holds the index of the best star earned, or -1 for none. The record is
                // matched on both the level and the current restaurant.
                int maxStarIndex = allResults
                    .Where(d => d.Level == levelIndex && d.Restaurant == restNumber)
                    .Select(d => d.Stars)
                    .FirstOrDefault();

                // With Stars 1 and three requirements, stars 0 and 1 show as earned and star 2 as
                // unearned. With -1 this first loop does nothing.
                for (int i = 0; i <= maxStarIndex; i++)
                {
                    Menu<LevelBriefMenu>.I._starGraphics[i].UpdateStarView(true, Menu<LevelBriefMenu>.I._config.StarRequirements[i]);
                }

                for (int i = maxStarIndex + 1; i < config.StarRequirements.Length; i++)
                {
                    Menu<LevelBriefMenu>.I._starGraphics[i].UpdateStarView(false, config.StarRequirements[i]);
                }
                // The target is the last star requirement, placed after a TextMesh Pro inline coin
                // sprite.
                Menu<LevelBriefMenu>.I._target.text = $"{SceneSingleton<LocalizationManager>.I.GetString(Menu<LevelBriefMenu>.I._targetKey)}: <sprite=\"coin\" index=0> {config.StarRequirements.Last()}";
                int restIndex = (int)ProfileManager.GetDataFromActiveProfile("current_restaurant")!;
                // The picture list is indexed by the stored restaurant number, so it needs one
                // sprite per restaurant.
                Menu<LevelBriefMenu>.I._briefImage.sprite = Menu<LevelBriefMenu>.I._briefSprites[restIndex];
                Menu<LevelBriefMenu>.I._upgradeShop = shop;
                
                Menu<LevelBriefMenu>.I._levelIndex = levelIndex;
            });
        seq.Play();
    }

    public void OpenUpgradeShop()
    {
        Menu<LevelBriefMenu>.Close();
        VariantMenu<UpgradeShopMenu>.OpenAnimated(_upgradeShop);
        Menu<UpgradeShopMenu>.I.LevelSelected = _config;
        Menu<UpgradeShopMenu>.I.LevelIndex = _levelIndex;
        Menu<UpgradeShopMenu>.I.SelfPrefab = _upgradeShop;
    }

    public void StartLevel()
    {
        // The level manager gets the config before the gameplay scene starts loading.
        _levelManager.SetLevelConfig(_config);
        GameplayMenu.Show(_config);
    }

    public override void OnBackPressed()
    {
        Menu<LevelBriefMenu>.Close();
    }

    public void CloseWithUpgradeShop()
    {
        Menu<LevelBriefMenu>.Close();
        if (Menu<UpgradeShopMenu>.I != null)
        {
            Menu<UpgradeShopMenu>.Close();
        }
    }
}
