/*
 * Manages a level-select button that starts locked on Awake and is unlocked through Enable. Init
 * makes it non-interactive, shows the locked sprite and hides the label and hob icon. Enable
 * reverses this and shows the hob icon when one is assigned, with its done mark if the profile
 * value for _hobNameCheck is at least 0.5. It then applies either the current sprite set or the
 * played set, and the played set also lights stars.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    public int Index => _index;

    [SerializeField] private ButtonSprites _played;
    [SerializeField] private ButtonSprites _current;
    [SerializeField] private Sprite _lockedButton;
    [SerializeField] private RectTransform _lockIcon;
    [SerializeField] private RectTransform _stars;
    [SerializeField] private int _index;
    
    [SerializeField] private Image _hobIcon;
    [SerializeField] private Image _hobIconDone;
    [SerializeField] private string _hobNameCheck;
    
    private Button _button;
    private TextMeshProUGUI _text;

    private void Awake()
    {
        _button = GetComponent<Button>();
        Init();
    }

    public void Init()
    {
        _button.interactable = false;
        _button.image.sprite = _lockedButton;
        // Includes inactive children, so the label is found even while it is disabled.
        _text = GetComponentInChildren<TextMeshProUGUI>(true);
        _text.enabled = false;
        _hobIcon.gameObject.SetActive(false);
    }

    public void ShowStars(int amount)
    {
        // Activates the first amount children of _stars in order and never deactivates any. The
        // default of -1 does nothing, and amount must not exceed the child count.
        for (var i = 0; i < amount; i++)
        {
            _stars.transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    public void Enable(bool current = true, int starAmount = -1)
    {
        _button.interactable = true;
        _text.enabled = true;
        _lockIcon.gameObject.SetActive(false);
        
        // Hob icons are shown only when a hob sprite is assigned.
        if (_hobIcon.sprite != null)
        {
            _hobIcon.gameObject.SetActive(true);
            if (ProfileManager.GetDataFromActiveProfile(_hobNameCheck) != null
                && ProfileManager.GetDataFromActiveProfile(_hobNameCheck).Value >= .5f)
            {
                _hobIconDone.gameObject.SetActive(true);
            }
        }
        
        // The current style shows no stars. The played style calls ShowStars with starAmount.
        if (current)
        {
            var state = new SpriteState
            {
                disabledSprite = _current.Disabled,
                highlightedSprite = _current.Hover,
                pressedSprite = _current.Pressed
            };
            _button.image.sprite = _current.Normal;
            _button.spriteState = state;
        }
        else
        {
            var state = new SpriteState
            {
                disabledSprite = _played.Disabled,
                highlightedSprite = _played.Hover,
                pressedSprite = _played.Pressed
            };
            _button.image.sprite = _played.Normal;
            _button.spriteState = state;
            ShowStars(starAmount);
        }
    }
}
