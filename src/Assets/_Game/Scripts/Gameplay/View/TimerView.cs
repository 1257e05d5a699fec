/*
 * Shows the game timer as mm:ss and swaps the icon while the timer is frozen, for profiles whose
 * "timer" value is nonzero. A zero value removes the view and hides its parent. After the first
 * load it checks five times, 0.1 s apart, that the text has moved off its default, and restarts
 * the level through the pause menu or the gameplay menu if it never did.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TimerView : MonoBehaviour
{
    public const int CHECK_INIT_COUNT = 5;

    [SerializeField] private RectTransform _hideParent;
    [SerializeField] private Sprite _freezeIcon;
    [SerializeField] private Sprite _normalIcon;
    [SerializeField] private Image _icon;
    
    private TextMeshProUGUI _text;
    private int _timer;
    private bool _init;
    private string _defaultText;
    private WaitForSeconds _wait;
    
    private void Awake()
    {
        _wait = new WaitForSeconds(0.1f);
        // The profile's "timer" entry switches the view on; 0 means no timer, and the enable and
        // disable handlers then skip the event subscriptions.
        _timer = (int)ProfileManager.GetDataFromActiveProfile("timer").Value;
        _text = GetComponentInChildren<TextMeshProUGUI>();
        _defaultText = _text.text;
        
        Loader.OnLoaded += CheckSelfInit;

        // The subscription made just above is undone before the object is destroyed, and the
        // parent is hidden along with it.
        if (_timer == 0)
        {
            Loader.OnLoaded -= CheckSelfInit;
            Destroy(gameObject);
            _hideParent.gameObject.SetActive(false);
        }
    }

    private void CheckSelfInit(BaseLevelConfig obj)
    {
        // It unsubscribes first, so the check runs only after the first load.
        Loader.OnLoaded -= CheckSelfInit;
        StartCoroutine(CheckUIlogicInit());
    }

    private void OnEnable()
    {
        if (_timer == 0)
        {
            return;
        }
        GameTimer.OnTimerChanged += TimerChanged;
        GameTimer.OnTimerFrozen += FreezeIcon;
    }

    private void FreezeIcon(bool freeze)
    {
        _icon.sprite = freeze ? _freezeIcon : _normalIcon;
    }

    private void TimerChanged(float value)
    {
        TimeSpan timeSpan = TimeSpan.FromSeconds(value);
        // TimeSpan.Minutes leaves out whole hours, and Seconds drops the fraction, so 125.7 s
        // shows "02:05".
        string timeText = string.Format("{0:D2}:{1:D2}", timeSpan.Minutes, timeSpan.Seconds);
        _text.text = timeText;
    }

    private void OnDisable()
    {
        if (_timer == 0)
        {
            return;
        }
        GameTimer.OnTimerFrozen -= FreezeIcon;
        GameTimer.OnTimerChanged -= TimerChanged;
    }

    private IEnumerator CheckUIlogicInit()
    {
        // The five 0.1 s waits use scaled time, so with timeScale at 0 the check does not advance.
        int counter = 0;

        while (counter < CHECK_INIT_COUNT)
        {
            counter += 1;
            if (_text.text != _defaultText)
            {
                _init = true;
            }

            yield return _wait;
            
        }

        if (!_init)
        {
            if (Menu<PauseMenu>.I)
            {
                Menu<PauseMenu>.I.Restart();
            }
            else
            {
                GameplayMenu.Restart();                
            }
        }
    }
}
