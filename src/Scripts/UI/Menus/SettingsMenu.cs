/*
 * Edits the active profile's audio, cursor, fullscreen and tutorial settings. Changes apply live
 * and can be kept or rolled back. PostOpenInit records the values present at open time. Sliders
 * and toggles write straight into the profile and the matching managers. Accept saves the profile,
 * while Cancel puts the recorded values back, re-applies them and then saves. The tutorial flag is
 * stored under the profile's "tutorial" entry rather than a profile field, and is saved as soon as
 * it changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : SimpleMenu<SettingsMenu>
{
    [SerializeField]
    private Slider _soundSlider;
    [SerializeField]
    private Slider _musicSlider;
    [SerializeField]
    private Toggle _cursorToggle;
    [SerializeField]
    private Toggle _tutorialToggle;
    [SerializeField]
    private Toggle _fullscreenToggle;

    private Profile _profile;

    /// <summary>
    /// A snapshot taken in PostOpenInit, which Cancel restores.
    /// </summary>
    private bool _initialFullscreen;
    private bool _initialTutorial;
    private bool _initialCursor;
    private float _initialSound;
    private float _initialMusic;

    /// <summary>
    /// The argument is the inverse of Profile.SystemCursor: true means the system cursor is off.
    /// </summary>
    public static event Action<bool> OnCursorChanged;
    public static event Action<bool> OnTutorialChanged;

    protected override void PostOpenInit()
    {
        _profile = ProfileManager.I.GetActiveProfile();

        _initialMusic = _profile.MusicVolume;
        _initialSound = _profile.SoundVolume;
        _initialFullscreen = _profile.Fullscreen;
        _initialCursor = _profile.SystemCursor;

        _soundSlider.value = _initialSound;
        _musicSlider.value = _initialMusic;
        _fullscreenToggle.isOn = _initialFullscreen;
        _cursorToggle.isOn = _initialCursor;
        // The tutorial entry counts as on when it is greater than 0.
        _initialTutorial = (float)ProfileManager.GetDataFromActiveProfile("tutorial") > 0;
        _tutorialToggle.isOn = _initialTutorial;
    }

    public void OnSoundChange(float value)
    {
        _profile.SoundVolume = value;
        SceneSingleton<SoundManager>.I.SetSoundVolume(value);
    }

    public void OnMusicChange(float value)
    {
        _profile.MusicVolume = value;
        SceneSingleton<MusicManager>.I.SetMusicVolume(value);
    }

    public void OpenDifficultyMenu()
    {
        StartCoroutine(DifficultyMenu.OpenAnimated());
    }

    public void OpenLanguageSelectMenu()
    {
        StartCoroutine(LanguageSelectMenu.OpenAnimated());
    }

    public void OnFullscreenChange()
    {
        _profile.Fullscreen = _fullscreenToggle.isOn;

        SetFullscreen();
    }

    /// <summary>
    /// Static so it can apply the stored fullscreen choice without this menu open. It reads the
    /// active profile, not the toggle.
    /// </summary>
    public static void SetFullscreen()
    {
        if(ProfileManager.I.GetActiveProfile().Fullscreen)
        {
            Screen.fullScreen = true;
            Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
            // The monitor aspect is clamped to between 4:3 and 16:9 before sizing. Example:
            // 2560x1080 gives about 2.37, which clamps to 1.778, so the size becomes 1920x1080.
            float aspect = (float)Screen.currentResolution.width / Screen.currentResolution.height;
            aspect = Mathf.Clamp(aspect, 4.0f / 3, 16.0f / 9);
            int width = (int)(Screen.currentResolution.height * aspect);
            Screen.SetResolution(width, Screen.currentResolution.height, FullScreenMode.FullScreenWindow);
        }
        else
        {
            Screen.fullScreen = false;
            Screen.fullScreenMode = FullScreenMode.Windowed;
            // The window is at most 768 tall and 200 less than the screen height. Example: on
            // 1920x1080 the height is 768 and the width is (int)(768 * 1.778) = 1365.
            int height = Mathf.Min(768, Screen.currentResolution.height - 200);
            float aspect = (float)Screen.currentResolution.width / Screen.currentResolution.height;
            aspect = Mathf.Clamp(aspect, 4.0f / 3, 16.0f / 9);
            int width = (int)(height * aspect);
            Screen.SetResolution(width, height, FullScreenMode.Windowed);
        }
    }

    public void OnTutorialChange()
    {
        // Writes only when the toggle differs from the stored value. This also stops the
        // assignment in PostOpenInit from saving if the toggle callback runs then.
        if (_tutorialToggle.isOn != ProfileManager.GetDataFromActiveProfile("tutorial") > 0)
        {
            ProfileManager.SaveDataToActiveProfile("tutorial", _tutorialToggle.isOn ? 1 : 0);
            ProfileManager.I.SaveActiveProfile();
            OnTutorialChanged?.Invoke(_tutorialToggle.isOn);
        }
    }

    public void OnCursorChange()
    {
        _profile.SystemCursor = _cursorToggle.isOn;

        OnCursorChanged?.Invoke(!_profile.SystemCursor);
    }

    public void Accept()
    {
        ProfileManager.I.SaveActiveProfile();
        OnBackPressed();
    }

    public void Cancel()
    {
        _profile.MusicVolume = _initialMusic;
        _profile.SoundVolume = _initialSound;
        SceneSingleton<SoundManager>.I.SetSoundVolume(_initialSound);
        SceneSingleton<MusicManager>.I.SetMusicVolume(_initialMusic);

        _profile.SystemCursor = _initialCursor;
        OnCursorChanged?.Invoke(!_profile.SystemCursor);

        _profile.Fullscreen = _initialFullscreen;
        SetFullscreen();

        // Writes the initial tutorial value back directly without raising OnTutorialChanged.
        ProfileManager.SaveDataToActiveProfile("tutorial", _initialTutorial ? 1 : 0);

        ProfileManager.I.SaveActiveProfile();
        OnBackPressed();
    }

    public override void OnBackPressed()
    {
        StartCoroutine(CloseAnimated());
    }
}
