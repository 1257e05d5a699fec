/*
 * Serializable description of one achievement: localization keys, state sprites, a type, a
 * restaurant index and a required amount, with Achieved set at runtime.
 */
using System;
using Belmera.Common.Localization;
using UnityEngine;

[Serializable]
public class AchievementDescription
{
    public enum AchievementType
    {
        STARS,
        HOB,
        CUSTOMER,
        CUSTOMER_GREEN,
        MONEY,
        FINISH,
        ALL_HOBS
    }

    [LocalizationKey, SerializeField] private string _headerKey;
    [LocalizationKey, SerializeField] private string _infoKey;
    [SerializeField] private Sprite _enabledSprite;
    [SerializeField] private Sprite _disabledSprite;
    [SerializeField] private Sprite _enabledSpriteAdd;
    [SerializeField] private AchievementType _type;
    [SerializeField] private int _restaurant = -1;
    [SerializeField] private int _requirement;

    public string HeaderKey => _headerKey;
    /// <summary>
    /// Info is translated on each read through the scene's LocalizationManager, while the header is
    /// handed out as a raw key.
    /// </summary>
    public string Info => SceneSingleton<LocalizationManager>.I.GetString(_infoKey);
    public Sprite EnabledSprite => _enabledSprite;
    public Sprite DisabledSprite => _disabledSprite;
    public Sprite EnabledSpriteAdd => _enabledSpriteAdd;
    public AchievementType Type => _type;
    public int Restaurant => _restaurant;
    public int Requirement => _requirement;
    /// <summary>
    /// Auto-property, so Unity does not serialize it and it starts false in every loaded copy.
    /// </summary>
    public bool Achieved { get; set; }
}
