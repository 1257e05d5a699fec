/*
 * Fills an info popup from an AchievementDescription. The header key also serves as the profile
 * data key. Only a stored value of exactly 1 shows the enabled sprite; otherwise the image is
 * cleared to transparent.
 */
using Belmera.Common.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HiddenObjectInfoMenu : SimpleMenu<HiddenObjectInfoMenu>
{
    [SerializeField]
    private TextMeshProUGUI _info;
    [SerializeField]
    private TextMeshProUGUI _header;
    [SerializeField]
    private Image _graphics;

    public void SetInfo(AchievementDescription desc)
    {
        _info.text = desc.Info;
        _header.text = SceneSingleton<LocalizationManager>.I.GetString(desc.HeaderKey);
        float? value = ProfileManager.GetDataFromActiveProfile(desc.HeaderKey);
        _graphics.sprite = value != null && value == 1 ? desc.EnabledSpriteAdd : null;
        if (_graphics.sprite == null)
        {
            _graphics.color = Color.clear;
        }
        _graphics.SetNativeSize();
    }
}
