/*
 * Shows the score as text and moves a progress bar toward the level's star thresholds. The
 * thresholds come from the level config when the level scene loads. Each score change restarts one
 * coroutine, which maps the score onto the bar with a piecewise linear scale through three star
 * positions and lights stars as the bar passes them.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreView : MonoBehaviour
{
    [SerializeField] private float _sliderSpeed = 0.4f;
    /// <summary>
    /// Bar values at which each of the three stars sits, ordered from lowest to highest; index 2 is
    /// treated as the top.
    /// </summary>
    [SerializeField] private float[] _starPositions;
    [SerializeField] private TextMeshProUGUI _text;
    [SerializeField] private Slider _progressBar;
    [SerializeField] private Image[] _stars;
    [SerializeField] private Sprite _starIconOn;

    private int[] _starRequirements;
    private int _maxScore;
    private float _reqValue = 0f;
    private Coroutine _progressBarUpdate;
    
    void OnEnable()
    {
        LevelManager.OnLevelSceneLoaded += SetStarRequirements;
        GameManager.OnScoreChanged += ScoreChanged;
        _text = GetComponentInChildren<TextMeshProUGUI>();
    }

    /// <summary>
    /// Must run before any score change, since the mapping reads these thresholds. Index 2 is the
    /// highest and also becomes _maxScore.
    /// </summary>
    private void SetStarRequirements(BaseLevelConfig config)
    {
        _starRequirements = config.StarRequirements;
        _maxScore = config.StarRequirements[2];
    }

    private void PlaceStars()
    {

    }

    private void ScoreChanged(int value, int max)
    {
        if (_text)
        {
            _text.text = string.Format("{0} / {1}", value.ToString(), max);
        }
        
        // A new score cancels the bar's current climb and starts again from wherever the bar now
        // is.
        if (_progressBarUpdate != null) StopCoroutine(_progressBarUpdate);
        _progressBarUpdate = StartCoroutine(UpdateProgressBar(value));
    }

    /// <summary>
    /// Maps the score onto the bar. For thresholds {100, 200, 300} and positions {0.3, 0.6, 1}: 250
    /// gives 0.4*50/100+0.6 = 0.8, 50 gives 0.3*0.5 = 0.15, and 300 or more gives 1.
    /// </summary>
    private IEnumerator UpdateProgressBar(int value)
    {
        
        if (value >= _starRequirements[2])
        {
            _reqValue = 1;
        }
        else if (value >= _starRequirements[1])
        {
            _reqValue = ((_starPositions[2] - _starPositions[1]) * (value - _starRequirements[1]) / (_starRequirements[2] - _starRequirements[1]) + _starPositions[1]);
        }
        else if (value >= _starRequirements[0])
        {
            _reqValue = ((_starPositions[1] - _starPositions[0]) * (value - _starRequirements[0]) / (_starRequirements[1] - _starRequirements[0]) + _starPositions[0]);
        }
        else if (_starRequirements[0] != 0)
        {
            _reqValue = _starPositions[0] * ((float)value / _starRequirements[0]);
        }
        else
        {
            // Reached only when the score is below a first threshold of 0, and it puts the bar at
            // the first star.
            _reqValue = _starPositions[0];
        }
        
        // The bar only climbs here, at _sliderSpeed per scaled second. When the target is lower,
        // the loop is skipped and the bar jumps down below.
        while (_progressBar.value < _reqValue)
        {
            _progressBar.value += Time.deltaTime * _sliderSpeed;
            UpdateStarIcons();
            yield return null;
        }
            
        _progressBar.value = _reqValue;
        UpdateStarIcons();
    }

    /// <summary>
    /// Stars are lit in order and only switched on; nothing here turns a star back off.
    /// </summary>
    private void UpdateStarIcons()
    {
        if (_progressBar.value >= _starPositions[0])
        {
            _stars[0].sprite = _starIconOn;
            
            if (_progressBar.value >= _starPositions[1])
            {
                _stars[1].sprite = _starIconOn;
                
                if (_progressBar.value >= _starPositions[2])
                {
                    _stars[2].sprite = _starIconOn;
                }
            }
        }
    }

    void OnDisable()
    {
        GameManager.OnScoreChanged -= ScoreChanged;
        LevelManager.OnLevelSceneLoaded -= SetStarRequirements;
    }
}
