/*
 * Runs the loading screen between a level scene load and play. LevelManager's event stores the
 * level config, and Load shows the screen and starts StartLoader. StartLoader fills a progress bar
 * in real-time steps, waits for the fade, and hides the screen. It then resumes music or saves the
 * profile and raises OnLoaded with the stored config, which other views use to refresh.
 */
using System;
using System.Collections;
using Belmera.Common.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Loader : MonoBehaviour
{
    [SerializeField] private FadeEffect _fader;
    [SerializeField] private Slider _progressBar;
    
    [SerializeField] private TextMeshProUGUI _loadingText;
    [LocalizationKey] [SerializeField] private string _loadingStart;

    [SerializeField] private float _loadSpeed = 0.1f;
    [SerializeField] private float _loadDuration = 1f;

    private string _loading;

    private BaseLevelConfig _config;
    
    public static event Action<BaseLevelConfig> OnLoaded;

    private void Awake()
    {
        LevelManager.OnLevelSceneLoaded += SetConfig;
    }

    private void SetConfig(BaseLevelConfig config)
    {
        _config = config;
    }

    private void OnEnable()
    {
        // The bar is reset and the localized loading text is fetched again each time the screen is
        // shown.
        _progressBar.value = _progressBar.minValue;

        _loading = SceneSingleton<LocalizationManager>.I.GetString(_loadingStart);
        _loadingText.text = _loading;
    }

    public void Load()
    {
        // Outside play mode nothing is activated or started.
        if (!Application.isPlaying)
        {
            return;
        }

        gameObject.SetActive(true);
        StartCoroutine(StartLoader());
    }

    private IEnumerator StartLoader()
    {
        var timer = 0f;
        _progressBar.maxValue = _loadDuration;
        
        // The bar's max equals the duration, so the bar fills in step with the timer. With a
        // duration of 1 and a speed of 0.1 this takes about ten steps of 0.1 real seconds each,
        // unaffected by timeScale.
        while (timer < _loadDuration)
        {
            _progressBar.value += _loadSpeed;
            timer += _loadSpeed;
            yield return new WaitForSecondsRealtime(_loadSpeed);
        }

        // The fade finishes before the screen is hidden and OnLoaded fires.
        yield return StartCoroutine(_fader.SetEffect(FadeEffect.Direction.FadeIn));
        
        gameObject.SetActive(false);
        
        // With no active profile name, music is resumed; otherwise the active profile is saved.
        if (string.IsNullOrEmpty(ProfileManager.I.ActiveProfileName))
        {
            SceneSingleton<MusicManager>.I.Resume();
        }
        else
        {
            ProfileManager.I.SaveActiveProfile();
        }

        OnLoaded?.Invoke(_config);
    }

    private void OnDestroy()
    {
        LevelManager.OnLevelSceneLoaded -= SetConfig;
    }
}
