/*
 * Lists the saved player profiles as a fixed set of toggle slots and lets the player add, delete
 * or switch the active profile. UpdateUI is the single refresh path, run after opening and after a
 * deletion, and it fills slots from ProfileManager's name list. Deletion goes through the shared
 * prompt dialog and removes the profile whose slot toggle is on. Switching copies display, audio,
 * tutorial and timer settings from the old active profile onto the new one, so these settings stay
 * the same across profiles.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Belmera.Common.Localization;

public class ProfileMenu : SimpleMenu<ProfileMenu>
{
    /// <summary>
    /// Slot objects, each holding a Toggle and a TextMeshProUGUI label. The array length is the
    /// maximum number of profiles the menu can show or create.
    /// </summary>
    [SerializeField]
    private GameObject[] _playerStrings;
    [SerializeField]
    private Button _addPlayer;
    [SerializeField]
    private Button _deletePlayer;
    [SerializeField]
    private ToggleGroup _toggleGroup;
    [LocalizationKey]
    [SerializeField]
    private string _deletePrompt;

    public static void Show()
    {
        Open();
    }

    protected override void PostOpenInit()
    {
        UpdateUI();
    }

    public void UpdateUI()
    {
        List<string> names = ProfileManager.I.GetProfileNames();

        // Adding is allowed only while there is a free slot, and deleting only while more than one
        // profile exists, so the last profile cannot be removed here. Example: 5 slots and 1 name
        // enable add and disable delete.
        _addPlayer.interactable = names.Count < _playerStrings.Length;
        _deletePlayer.interactable = names.Count > 1;

        for(int i = 0; i < I._playerStrings.Length; i++)
        {
            var obj = I._playerStrings[i];
            // Slots beyond the name count are switched off and hidden. Example: 3 names and 5
            // slots fill slots 0–2, each marked on if it matches the active profile's name, and
            // hide slots 3–4.
            if (i < names.Count)
            {
                obj.SetActive(true);
                obj.GetComponentInChildren<TextMeshProUGUI>().text = names[i];
                obj.GetComponent<Toggle>().isOn = ProfileManager.I.GetActiveProfile().PlayerName == names[i];
            }
            else
            {
                obj.GetComponent<Toggle>().isOn = false;
                obj.SetActive(false);
            }
        }
    }

    public void CreatePlayer()
    {
        SimpleMenu<NewPlayerMenu>.Show();
    }

    public void DeleteSelectedPlayer()
    {
        StartCoroutine(PromptMenu.OpenAnimated());
        PromptMenu.I.SetAction(DeleteAction);
        PromptMenu.I.SetPromptText(SceneSingleton<LocalizationManager>.I.GetString(_deletePrompt));
    }

    /// <summary>
    /// The slot's label text is used as the profile key. Only the first slot whose toggle is on is
    /// deleted, and if none is on, nothing is removed but the views still refresh.
    /// </summary>
    void DeleteAction()
    {
        foreach (var obj in _playerStrings)
        {
            if (obj.GetComponent<Toggle>().isOn)
            {
                ProfileManager.I.DeleteProfile(obj.GetComponentInChildren<TextMeshProUGUI>().text);
                break;
            }
        }
        SceneSingleton<PlayerNameView>.I.UpdatePlayerName();
        UpdateUI();
    }
    
    public void ChangeSelectedPlayer()
    {
        // Uses only the first active toggle of the group. If none is active, the menu just closes
        // without switching.
        foreach (var toggle in _toggleGroup.ActiveToggles())
        {
            // The old profile and its tutorial and timer values must be read before
            // SetActiveProfile, because afterwards the active-profile calls return the new
            // profile.
            var currentProfile = ProfileManager.I.GetActiveProfile();
            var tutorialValue = ProfileManager.GetDataFromActiveProfile("tutorial");
            var timerValue = ProfileManager.GetDataFromActiveProfile("timer");

            ProfileManager.I.SetActiveProfile(toggle.GetComponentInChildren<TextMeshProUGUI>().text, true);

            var newProfile = ProfileManager.I.GetActiveProfile();
            newProfile.Fullscreen = currentProfile.Fullscreen;
            newProfile.MusicVolume = currentProfile.MusicVolume;
            newProfile.SoundVolume = currentProfile.SoundVolume;
            newProfile.SystemCursor = currentProfile.SystemCursor;

            
            // Values are copied only when present, so the new profile keeps its own entry when the
            // old profile had none.
            if (tutorialValue.HasValue) ProfileManager.SaveDataToActiveProfile("tutorial", tutorialValue.Value);
            if (timerValue.HasValue) ProfileManager.SaveDataToActiveProfile("timer", timerValue.Value);

            break;
        }

        Close();
        SceneSingleton<PlayerNameView>.I.UpdatePlayerName();
    }
}
