/*
 * Shows the result after a level: the win or lose header, sound and background, the coins earned
 * and the state of each star. On opening it also updates game data and saves the active profile.
 * Its buttons either restart the level or close every level-related menu.
 */
using Belmera.Common.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelEndMenu : SimpleMenu<LevelEndMenu>
{
    [LocalizationKey]
    [SerializeField]
    private string _loseKey;
    [LocalizationKey]
    [SerializeField]
    private string _winKey;
    [LocalizationKey]
    [SerializeField]
    private string _earnedKey;
    [SerializeField]
    private AudioClip _winClip;
    [SerializeField]
    private AudioClip _loseClip;
    [SerializeField]
    private Sprite _winImage;
    [SerializeField]
    private Sprite _loseImage;
    [SerializeField]
    private Image _bgImage;
    [SerializeField, Space(10)]
    private TextMeshProUGUI _header;
    [SerializeField]
    private TextMeshProUGUI _balanceText;
    [SerializeField]
    private StarRequirementView[] _starGraphics;

    protected override void PostOpenInit()
    {
        BaseLevelConfig config = SceneSingleton<GameManager>.I.Config;
        // Reaching the first star requirement counts as a win.
        if (SceneSingleton<GameManager>.I.Score >= config.StarRequirements[0])
        {
            SceneSingleton<SoundManager>.I.PlaySound(_winClip);
            _bgImage.sprite = _winImage;
            _header.text = SceneSingleton<LocalizationManager>.I.GetString(_winKey);
        }
        else
        {
            SceneSingleton<SoundManager>.I.PlaySound(_loseClip);
            _bgImage.sprite = _loseImage;
            _header.text = SceneSingleton<LocalizationManager>.I.GetString(_loseKey);
        }

        _balanceText.text = $"{SceneSingleton<LocalizationManager>.I.GetString(_earnedKey)}: <sprite=\"coin\" index=0> {SceneSingleton<GameManager>.I.Score}";

        // Each star is judged on its own: with requirements 100, 200, 300 and a score of 250,
        // stars 0 and 1 light up and star 2 does not.
        for (int i = 0; i < config.StarRequirements.Length; i++)
        {
            bool enabled = SceneSingleton<GameManager>.I.Score >= config.StarRequirements[i];
            Menu<LevelEndMenu>.I._starGraphics[i].UpdateStarView(enabled, config.StarRequirements[i]);
        }

        // Game data is updated before saving, so the saved profile holds the updated values.
        SceneSingleton<GameManager>.I.UpdateGameData();
        ProfileManager.I.SaveActiveProfile();
    }

    public void RestartLevel()
    {
        SceneSingleton<GameManager>.I.UpdateGameData();
        Menu<LevelEndMenu>.Close();
        GameplayMenu.Restart();
    }

    /// <summary>
    /// Back is ignored, so the player has to pick either restart or end.
    /// </summary>
    public override void OnBackPressed()
    {
    }

    public void EndLevel()
    {
        Menu<LevelEndMenu>.Close();
        GameplayMenu.Close();
        // The brief and shop menus may not be open, so each is closed only if an instance exists.
        if (Menu<LevelBriefMenu>.I != null)
        {
            Menu<LevelBriefMenu>.Close();
        }

        if (Menu<UpgradeShopMenu>.I != null)
        {
            Menu<UpgradeShopMenu>.Close();
        }
    }
}
