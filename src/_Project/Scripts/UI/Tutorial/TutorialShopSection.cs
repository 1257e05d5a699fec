/*
 * Holds one serialized step of the shop tutorial. It stores localized text, a panel position, a
 * menu channel, the index of the button to use, and flags for the hint marker and any-click
 * advance. Buttons are not serialized and are filled at runtime through SetButtonReference.
 */
using Belmera.Common.Localization;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TutorialShopSection 
{
    [LocalizationKey, SerializeField] private string _tutorialKey;
    [SerializeField] private TextPositionTutorial _tutorialTextPosition;

    [SerializeField] private MenuObjectChannel _menuObjectReference;

    [SerializeField] private int _index;
    [SerializeField] private bool _upgradeButton = false;
    [SerializeField] private bool _showIconHint = true;
    [SerializeField] private bool _anyClick = false;
    /// <summary>
    /// Looked up on each read, with literal backslash-n turned into line breaks.
    /// </summary>
    public string TutorialText => SceneSingleton<LocalizationManager>.I.GetString(_tutorialKey).Replace("\\n", "\n");
    public TextPositionTutorial TextPosition => _tutorialTextPosition;
    public MenuObjectChannel MenuObjectReference => _menuObjectReference;

    private List<Button> _interactiveObjects = new List<Button>();

    /// <summary>
    /// An index past the end pads the list with this button. For example, index 1 on an empty list
    /// adds it at 0 and 1. An index in range only replaces that entry.
    /// </summary>
    public void SetButtonReference(Button button, int index = 0)
    {
        if (index >= _interactiveObjects.Count)
        {
            while (index >= _interactiveObjects.Count)
            {
                _interactiveObjects.Add(button);
            }
            return;
        }
        _interactiveObjects[index] = button;
    }

    public List<Button> InteractiveButtons => _interactiveObjects;
    public int ObjectIndex => _index;
    public bool IsUpgradeButton => _upgradeButton;
    public bool ShowIconHint => _showIconHint;
    public bool AnyClick => _anyClick;
}
