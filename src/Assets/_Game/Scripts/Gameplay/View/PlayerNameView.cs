using Belmera.Common.Localization;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows a localized greeting with the active profile's player name plus a smaller change-player
/// line, and refreshes it on setup and whenever Loader reports a finished load while this view is
/// enabled.
/// </summary>
public class PlayerNameView : SceneSingleton<PlayerNameView>
{
    [LocalizationKey, SerializeField] private string _helloTextKey;
    [LocalizationKey, SerializeField] private string _exclamationMarkKey;
    [LocalizationKey, SerializeField] private string _changePlayerTextKey;
    [SerializeField] private TextMeshProUGUI _changeText;

    private string _helloText;
    private TextMeshProUGUI _text;

    /// <summary>
    /// Setup hook from SceneSingleton, where the change-player label is filled and the greeting is
    /// built for the first time.
    /// </summary>
    protected override void Init()
    {
        _changeText.text = SceneSingleton<LocalizationManager>.I.GetString(_changePlayerTextKey);
        _text = GetComponent<TextMeshProUGUI>();
        
        UpdatePlayerName();
    }
    
    private void OnEnable()
    {
        Loader.OnLoaded += UpdatePlayerNameAfterReload;
    }

    private void UpdatePlayerNameAfterReload(BaseLevelConfig obj)
    {
        UpdatePlayerName();
    }
    
    public void UpdatePlayerName()
    {
        var profile = ProfileManager.I.GetActiveProfile();
        // With no active profile the text keeps whatever it last showed.
        if (profile == null)
        {
            return;
        }

        var playerName = profile.PlayerName;

        _helloText = SceneSingleton<LocalizationManager>.I.GetString(_helloTextKey);

        // Builds a leading space, the greeting word, the name, and the localized exclamation mark.
        // A newline follows, then the change-player text at 65% size.
        _text.text = string.Format(" {0} {1}{2} \n <size=65%> {3}",  
            _helloText,
            playerName,
            SceneSingleton<LocalizationManager>.I.GetString(_exclamationMarkKey),
            SceneSingleton<LocalizationManager>.I.GetString(_changePlayerTextKey));

    }

    private void OnDisable()
    {
        Loader.OnLoaded -= UpdatePlayerNameAfterReload;
    }
}
