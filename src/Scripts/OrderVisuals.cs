/*
 * Drives one table's order display: the progress bar fill, its background and the cloud sprite,
 * chosen by stage index, plus a small counter used for rich uncles. A timer-freeze event switches
 * all three to the last sprite in each array and saves the current ones, then restores them on
 * unfreeze. Stage changes are ignored while frozen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class OrderVisuals : MonoBehaviour
{
    [SerializeField]
    private Sprite[] _progressBarFull; 
    [SerializeField]
    private Sprite[] _progressBarBG;
    [SerializeField]
    private Sprite[] _clouds;
    [SerializeField]
    private Image _barFill;
    [SerializeField]
    private Image _barBG;
    [SerializeField]
    private Image _cloud;
    [SerializeField]
    private Image _frozenIcon;
    [SerializeField]
    private Popup _popup;
    private TextMeshProUGUI _richmanCounter;
    private Sprite _unfrBarFull; 
    private Sprite _unfrBarBG;
    private Sprite _unfrCloud;
    private bool _frozen;

    private void Awake()
    {
        GameTimer.OnTimerFrozen += UpdateOrderVisuals;
        SetVisuals(0);
        _richmanCounter = _cloud.transform.GetComponentInChildren<TextMeshProUGUI>(true);
    }

    public void UpdateOrderVisuals(bool frozen)
    {
        if (frozen)
        {
            // A repeated freeze returns early so the saved sprites are not overwritten by the
            // frozen ones.
            if (_frozen)
            {
                return;
            }

            _frozen = true;
            _unfrBarFull = _barFill.sprite;
            _unfrBarBG = _barBG.sprite;
            _unfrCloud = _cloud.sprite;

            _barFill.sprite = _progressBarFull[_progressBarFull.Length - 1];
            _barBG.sprite = _progressBarBG[_progressBarBG.Length - 1];
            _cloud.sprite = _clouds[_clouds.Length - 1];

            _frozenIcon.gameObject.SetActive(true);
            return;
        }

        _frozen = false;
        // Sprites are restored only if a freeze has saved them; an unfreeze without an earlier
        // freeze just hides the icon.
        if (_unfrBarBG)
        {
            _barFill.sprite = _unfrBarFull;
            _barBG.sprite = _unfrBarBG;
            _cloud.sprite = _unfrCloud;
        }

        _frozenIcon.gameObject.SetActive(false);
    }

    public void UpdateRichmanCounter(int counter, bool enable = false)
    {
        // The counter is looked up again here if the cached reference is not set yet.
        if (_richmanCounter == null)
        {
            _richmanCounter = _cloud.transform.GetComponentInChildren<TextMeshProUGUI>(true);
        }

        if (enable)
        {
            // The counter's parent object is shown or hidden, so its background appears and
            // disappears with the number.
            _richmanCounter.transform.parent.gameObject.SetActive(true);
            _richmanCounter.text = counter.ToString();
        }
        else
        {
            _richmanCounter.transform.parent.gameObject.SetActive(false);
        }
    }

    public void SetVisuals(int i)
    {
        // Only the cloud array is bounds-checked, so the bar arrays must be at least as long as
        // the clouds.
        if (_frozen || i < 0 || i >= _clouds.Length || _clouds[i] == null)
        {
            return;
        }

        _barFill.sprite = _progressBarFull[i];
        _barBG.sprite = _progressBarBG[i];
        _cloud.sprite = _clouds[i];
    }

    private void OnDestroy() => GameTimer.OnTimerFrozen -= UpdateOrderVisuals;

    public void Shake() => _popup.Execute(false);
}
