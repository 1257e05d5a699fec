/*
 * Creates a new player profile from a typed name. The input is filtered to ASCII letters and
 * digits on every change, and OK is allowed only for a non-empty name that no existing profile
 * uses. Creating a profile carries settings over from the previous profile and then moves on to
 * difficulty selection.
 */
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NewPlayerMenu : SimpleMenu<NewPlayerMenu>
{
    [SerializeField]
    private TMP_InputField _inputField;

    [SerializeField]
    private Button _cancelButton;

    [SerializeField]
    private Button _okButton;

    protected override void PostOpenInit()
    {
        _inputField.text = "";
        _inputField.ActivateInputField();
        UpdateButtons();
    }

    public void OnInputChange()
    {
        UpdateText();
        UpdateButtons();
    }

    private void UpdateText()
    {
        // Any other character is removed, so typing "Ana_1 é" leaves "Ana1".
        _inputField.text = Regex.Replace(_inputField.text, "[^a-zA-Z0-9]", "");
    }

    private void UpdateButtons()
    {
        Profile profile = ProfileManager.I.GetActiveProfile();
        // Cancel needs an existing named profile to return to. Names are compared ignoring case,
        // so "ana" counts as taken if "Ana" exists.
        _cancelButton.interactable = profile != null && !string.IsNullOrEmpty(profile.PlayerName);
        _okButton.interactable = !string.IsNullOrEmpty(_inputField.text) && 
                                 ProfileManager.I.GetProfileNames().All(n => !string.Equals(n, _inputField.text, System.StringComparison.OrdinalIgnoreCase));
    }

    public void CreatePlayer()
    {
        Profile oldProfile = null;
        float? tut = null;
        float? timer = null;
        // The old profile and its tutorial and timer values are read before SetActiveProfile,
        // because after that call GetActiveProfile returns the new profile.
        if (ProfileManager.I.GetActiveProfile() != null)
        {
            oldProfile = ProfileManager.I.GetActiveProfile();
            tut = ProfileManager.GetDataFromActiveProfile("tutorial");
            timer = ProfileManager.GetDataFromActiveProfile("timer");
        }

        ProfileManager.I.SetActiveProfile(_inputField.text, true);
        Profile newProfile = ProfileManager.I.GetActiveProfile();
        if (oldProfile != null)
        {
            newProfile.Fullscreen = oldProfile.Fullscreen;
            newProfile.MusicVolume = oldProfile.MusicVolume;
            newProfile.SoundVolume = oldProfile.SoundVolume;
            newProfile.SystemCursor = oldProfile.SystemCursor;
            if (tut.HasValue) ProfileManager.SaveDataToActiveProfile("tutorial", tut.Value);
            if (timer.HasValue) ProfileManager.SaveDataToActiveProfile("timer", timer.Value);
            SettingsMenu.SetFullscreen();
        }
        SceneSingleton<PlayerNameView>.I.UpdatePlayerName();
        Menu<ProfileMenu>.I.UpdateUI();
        Menu<NewPlayerMenu>.Close();
        Menu<ProfileMenu>.Close();
        StartCoroutine(Menu<DifficultyMenu>.OpenAnimated());
    }

    public override void OnBackPressed()
    {
        // Back does nothing while there is no active profile, so the first player has to create
        // one.
        if (ProfileManager.I.GetActiveProfile() != null)
        {
            base.OnBackPressed();
        }
    }
}
