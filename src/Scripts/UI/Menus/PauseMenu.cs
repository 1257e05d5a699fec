/*
 * Handles the in-game pause screen: opening it freezes game time and audio, and each exit path
 * restores them. Show runs the open animation on the menu manager and applies the freeze only once
 * that animation has finished. Back, restart and level-select all set the time scale back to 1 and
 * unpause the audio listener. Restart and level-select first open the shared prompt dialog and
 * hand it a confirm callback, so nothing changes until the player accepts. OnResume tells
 * listeners that play has continued.
 */
using Belmera.Common.Localization;
using System;
using System.Collections;
using UnityEngine;

public class PauseMenu : SimpleMenu<PauseMenu>
{
    [LocalizationKey]
    [SerializeField]
    private string _restartPrompt;
    [LocalizationKey]
    [SerializeField]
    private string _levelSelectPrompt;

    /// <summary>
    /// Picks which back-press path runs. While false, back closes the menu at once; otherwise the
    /// animated close coroutine runs and then sets it to true.
    /// </summary>
    private bool _closed;

    /// <summary>
    /// Raised on both back-press paths after time, music and audio are restored. Restart and
    /// level-select do not raise it.
    /// </summary>
    public static event Action OnResume;

    public static void Show()
    {
        // Local static coroutine that runs on MenuManager.I, so Show needs no PauseMenu instance.
        // Time scale and the audio listener change only after the open coroutine completes.
        static IEnumerator Timer()
        {
            yield return MenuManager.I.StartCoroutine(OpenAnimated());
            Time.timeScale = 0f;
            AudioListener.pause = true;
        }
        MenuManager.I.StartCoroutine(Timer());
    }

    public void OpenSettings()
    {
        StartCoroutine(SettingsMenu.OpenAnimated());
    }

    public override void OnBackPressed()
    {
        if(!_closed)
        {
            Close();
            Time.timeScale = 1;
            SceneSingleton<MusicManager>.I.Resume();
            AudioListener.pause = false;
            OnResume?.Invoke();
        }
        else
        {
            StartCoroutine(Resume());
        }
        
        // Local coroutine for the animated path. Time, music and audio are restored only after
        // CloseAnimated has finished.
        IEnumerator Resume()
        {
            yield return StartCoroutine(CloseAnimated());
            _closed = true;
            Time.timeScale = 1;
            SceneSingleton<MusicManager>.I.Resume();
            AudioListener.pause = false;
            OnResume?.Invoke();
        }
    }

    public void Restart()
    {
        // The prompt's text and callback are set right after its open coroutine starts. Accepting
        // the prompt calls ConfirmRestart.
        StartCoroutine(PromptMenu.OpenAnimated());
        PromptMenu.I.SetPromptText(SceneSingleton<LocalizationManager>.I.GetString(_restartPrompt));
        PromptMenu.I.SetAction(ConfirmRestart);
    }

    void ConfirmRestart()
    {
        // The settings menu may have been opened from this menu, so it is closed first and is not
        // left over the restarted level.
        if(SettingsMenu.I != null)
        {
            SettingsMenu.Close();
        }
        Close();
        GameplayMenu.Restart();
        Time.timeScale = 1;
        // Restores sound through SoundManager.ToggleAllSounds, whereas back-press resumes
        // MusicManager.
        SceneSingleton<SoundManager>.I.ToggleAllSounds(true);
        AudioListener.pause = false;
    }

    public void GoToLevelSelect()
    {
        StartCoroutine(PromptMenu.OpenAnimated());
        PromptMenu.I.SetPromptText(SceneSingleton<LocalizationManager>.I.GetString(_levelSelectPrompt));
        PromptMenu.I.SetAction(ConfirmLevelSelectMenu);
    }

    /// <summary>
    /// Restores time and audio, then closes this menu and the gameplay menu. It also closes the
    /// level brief and upgrade shop menus if they are currently open.
    /// </summary>
    void ConfirmLevelSelectMenu()
    {
        Time.timeScale = 1;
        SceneSingleton<SoundManager>.I.ToggleAllSounds(true);
        AudioListener.pause = false;
        Close();
        GameplayMenu.Close();

        if(LevelBriefMenu.I != null) { LevelBriefMenu.Close(); }
        if(UpgradeShopMenu.I != null) { UpgradeShopMenu.Close(); }
    }

    public void OpenHelpMenu()
    {
        StartCoroutine(HelpMenu.OpenAnimated());
    }
}
