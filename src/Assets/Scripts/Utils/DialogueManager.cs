/*
 * Plays a level's dialogue as a sequence of localized text clouds. When the Loader reports a level
 * config, its line list is taken and the first line is shown, and each DialogueSkipper click
 * advances the index until the list ends. OnDialogueStateChanged reports true when dialogue
 * starts, and false when it ends or the level has none; GameTimer and GameManager listen to it to
 * start play.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogueManager : MonoBehaviour
{
    [SerializeField] private GameObject _leftDialogueCloud;
    [SerializeField] private GameObject _rightDialogueCloud;
    [SerializeField] private DialogueSkipper _skipper;

    private BaseLevelConfig _config;
    private List<DialogueLine> _lines;
    private int _curLineIndex;
    private GameObject _curDialogueCloud;

    public static event Action<bool, BaseLevelConfig> OnDialogueStateChanged;

    private void OnEnable()
    {
        Loader.OnLoaded += InitDialogue;
        DialogueSkipper.OnSkipperClicked += SkipDialogue;
    }

    private void SkipDialogue()
    {
        // Past the last line, the skipper is hidden, the cloud is hidden and the end is announced;
        // otherwise the next line is shown.
        ++_curLineIndex;
        if (_curLineIndex >= _lines.Count)
        {
            _skipper.gameObject.SetActive(false);
            HideCloud();
            OnDialogueStateChanged?.Invoke(false, _config);
        }
        else Show();
    }

    private void InitDialogue(BaseLevelConfig config)
    {
        _config = config;
        _lines = config.Dialogue;

        if (_lines.Count > 0)
        {
            _skipper.gameObject.SetActive(true);
            OnDialogueStateChanged?.Invoke(true, config);
            Show();
        }
        else OnDialogueStateChanged?.Invoke(false, config);
    }

    public void HideCloud()
    {
        // The null check covers the first Show call, made before any cloud has been chosen.
        _curDialogueCloud?.SetActive(false);
    }

    private void ShowCloud(string textKey)
    {
        _curDialogueCloud.SetActive(true);

        // The text is looked up by key each time, into the first TextMeshProUGUI under the chosen
        // cloud.
        _curDialogueCloud.GetComponentInChildren<TextMeshProUGUI>().text = SceneSingleton<Belmera.Common.Localization.LocalizationManager>.I.GetString(textKey);
    }

    private void Show()
    {
        var line = _lines[_curLineIndex];

        HideCloud();

        // An unknown position logs an error and keeps the previous cloud, which was just hidden
        // and is then shown again with the new text.
        switch (line.TextPosition)
        {
            case TextPositionDialogue.LEFT:
                _curDialogueCloud = _leftDialogueCloud;
                break;
            case TextPositionDialogue.RIGHT:
                _curDialogueCloud = _rightDialogueCloud;
                break;

            default:
                Debug.LogError("There's no implementation of this dialogue position");
                break;
        }

        ShowCloud(line.LineKey);
    }

    private void OnDisable()
    {
        Loader.OnLoaded -= InitDialogue;
        DialogueSkipper.OnSkipperClicked -= SkipDialogue;
    }
}
