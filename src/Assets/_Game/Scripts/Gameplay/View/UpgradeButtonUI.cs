/*
 * Swaps an upgrade button's resting, hover and pressed sprites among four sprite sets for normal,
 * finished and their selected forms, and exposes the name text, icons and recommendation image for
 * other code to fill.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeButtonUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _name;
    [SerializeField] private Image[] _icons;
    [SerializeField] private Image _recommendation;
    
    [SerializeField] UpgradeButtonSprite _normal;
    [SerializeField] UpgradeButtonSprite _finished;
    [SerializeField] UpgradeButtonSprite _normSelected;
    [SerializeField] UpgradeButtonSprite _finSelected;

    public Image[] Icons => _icons;
    public TextMeshProUGUI Name => _name;
    public Image Recommendation => _recommendation;

    private Button _button;

    public enum UpgradeState
    {
        Normal,
        Finished,
        NormSelected,
        FinishSelected,
    }

    /// <summary>
    /// One set of resting, hover and pressed sprites for a single button state.
    /// </summary>
    [Serializable]
    public class UpgradeButtonSprite
    {
        [SerializeField] Sprite _hover;
        [SerializeField] Sprite _normal;
        [SerializeField] Sprite _pressed;
        public Sprite Hover => _hover;
        public Sprite Normal => _normal;
        public Sprite Pressed => _pressed;
    }

    private void Awake()
    {
        // A Button must be on the same object before SetVisuals is called.
        _button = GetComponent<Button>();
    }

    public void SetVisuals(UpgradeState state)
    {
        // Each case sets the resting sprite and then the pressed and highlighted sprites, which
        // the button uses when its transition is sprite swap. SpriteState is a struct, so it is
        // copied, changed and assigned back, and its other sprites stay as they were.
        switch (state)
        {
            case UpgradeState.Normal:
                _button.image.sprite = _normal.Normal;
                SpriteState normalState = _button.spriteState;
                normalState.pressedSprite = _normal.Pressed;
                normalState.highlightedSprite = _normal.Hover;
                _button.spriteState = normalState;
                break;
            case UpgradeState.Finished:
                _button.image.sprite = _finished.Normal;
                SpriteState finState = _button.spriteState;
                finState.pressedSprite = _finished.Pressed;
                finState.highlightedSprite = _finished.Hover;
                _button.spriteState = finState;
                break;
            case UpgradeState.NormSelected:
                _button.image.sprite = _normSelected.Normal;
                SpriteState normSelectedState = _button.spriteState;
                normSelectedState.pressedSprite = _normSelected.Pressed;
                normSelectedState.highlightedSprite = _normSelected.Hover;
                _button.spriteState = normSelectedState;
                break;
            case UpgradeState.FinishSelected:
                _button.image.sprite = _finSelected.Normal;
                SpriteState finSelectedState = _button.spriteState;
                finSelectedState.pressedSprite = _finSelected.Pressed;
                finSelectedState.highlightedSprite = _finSelected.Hover;
                _button.spriteState = finSelectedState;
                break;
            // An unknown state leaves the button as it was.
            default:
                break;
        }
    }
}
