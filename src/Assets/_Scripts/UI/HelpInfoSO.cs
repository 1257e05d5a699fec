/*
 * Holds one help page as an asset: a subheader key and a list of entries, each with a name key, a
 * content key and a picture. The text getters look the keys up through the localization manager on
 * every read, so the shown text follows the current language.
 */
using System.Collections.Generic;
using Belmera.Common.Localization;
using UnityEngine;

[CreateAssetMenu(menuName = "Menu/FAQ")]
public class HelpInfoSO : ScriptableObject
{
    [LocalizationKey]
    [SerializeField]
    private string _subheaderKey;
    [SerializeField]
    private List<HelpEntry> _entries;

    public string SubheaderKey => SceneSingleton<LocalizationManager>.I.GetString(_subheaderKey);

    public List<HelpEntry> Entries => _entries;
}

[System.Serializable]
public class HelpEntry
{
    [LocalizationKey]
    [SerializeField]
    private string _text;
    [LocalizationKey]
    [SerializeField]
    private string _content;
    [SerializeField]
    private Sprite _graphic;

    public string Name => SceneSingleton<LocalizationManager>.I.GetString(_text);

    public string Content => SceneSingleton<LocalizationManager>.I.GetString(_content);

    public Sprite Graphic => _graphic;
}
