/*
 * ScriptableObject describing one comic: its level and restaurant triggers, its dialog lines and
 * frame sprites, the level to play afterwards and an id. ComicsTextLine pairs localization keys
 * for the speaker and the dialog with a flag that advances to the next frame, and resolves both
 * through the scene's LocalizationManager when read.
 */
using Belmera.Common.Localization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(menuName = "Comics")]
public class ComicsSO : ScriptableObject
{
    [SerializeField] private int _showBeforeLevel = -1;
    [SerializeField] private int _showAfterLevel = -1;
    [SerializeField] private int _showAfterRestaurant = -1;

    [SerializeField] private List<ComicsTextLine> _text;
    [SerializeField] private List<Sprite> _frames;

    [SerializeField] private BaseLevelConfig _levelToPlayAfterComic;

    [SerializeField] private string _comicId;

    public int ShowBeforeLevel => _showBeforeLevel;
    public int ShowAfterLevel => _showAfterLevel;
    public int ShowAfterRestaurant => _showAfterRestaurant;
    public List<Sprite> Frames => _frames;
    public List<ComicsTextLine> Text => _text;
    public BaseLevelConfig LevelToPlayAfterComic => _levelToPlayAfterComic;

    /// <summary>
    /// True until any profile entry is stored under _comicId; only its presence matters, not its
    /// value.
    /// </summary>
    public bool ShowFirstTime => !ProfileManager.GetDataFromActiveProfile(_comicId).HasValue;
    public string ComicId => _comicId;
}

[System.Serializable]
public class ComicsTextLine
{
    [LocalizationKey]
    [SerializeField] private string _speakerKey;

    [LocalizationKey]
    [SerializeField] private string _keyDialog;

    [SerializeField] private bool _nextImageOnClick;

    /// <summary>
    /// Looked up on every read rather than cached, so a LocalizationManager instance must exist in
    /// the scene.
    /// </summary>
    public string GetDialogLocal => SceneSingleton<LocalizationManager>.I.GetString(_keyDialog);
    public bool IsNextImage => _nextImageOnClick;
    public string Speaker => SceneSingleton<LocalizationManager>.I.GetString(_speakerKey);
}
