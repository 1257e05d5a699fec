/*
 * Offers a jukebox of soundtrack clips with one play/pause button per track, plus an option to
 * export a track. _currentPlaying holds the index of the clip being played, or -1 for none.
 * Stopping a track, or closing with CloseWithMusicStop, switches the music manager back to the
 * main track. UpdateIcons repaints every button from that index. SaveTrack builds a folder under
 * the user's Documents named after the product and passes it, with the track's name, to
 * DownloadPromptMenu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;

public class SoundtracksMenu : SimpleMenu<SoundtracksMenu>
{
    [SerializeField]
    private AudioClip _mainTrack;
    /// <summary>
    /// _tracks, _playPauseButtons and _trackNames are matched by the same index.
    /// </summary>
    [SerializeField]
    private AudioClip[] _tracks;
    [SerializeField]
    private Button[] _playPauseButtons;
    [SerializeField]
    private string[] _trackNames;

    [SerializeField]
    private ButtonState _playsSpriteState;
    [SerializeField]
    private ButtonState _pauseSpriteState;

    private int _currentPlaying = -1;

    [System.Serializable]
    struct ButtonState
    {
        public Sprite NormalSprite;
        public SpriteState SpriteState;
    }

    void UpdateIcons()
    {
        for (int i = 0; i < _playPauseButtons.Length; i++)
        {
            Button b = _playPauseButtons[i];
            // Only the button at _currentPlaying gets the pause art. With -1, every button shows
            // play.
            b.GetComponent<Image>().sprite = i == _currentPlaying ? _pauseSpriteState.NormalSprite : _playsSpriteState.NormalSprite;
            b.spriteState = i == _currentPlaying ? _pauseSpriteState.SpriteState : _playsSpriteState.SpriteState;
        }
    }

    public void CloseWithMusicStop()
    {
        _currentPlaying = -1;
        SceneSingleton<MusicManager>.I.PlayMusic(_mainTrack, MusicManager.MusicSwitchType.Immediate);

        UpdateIcons();

        Close();
    }

    public void PlayPause(int trackIndex)
    {
        // Pressing the button of the playing track returns to the main track. Any other button
        // switches to its clip at once.
        if (_currentPlaying == trackIndex)
        {
            _currentPlaying = -1;
            SceneSingleton<MusicManager>.I.PlayMusic(_mainTrack, MusicManager.MusicSwitchType.Immediate);
        }
        else
        {
            _currentPlaying = trackIndex;
            SceneSingleton<MusicManager>.I.PlayMusic(_tracks[trackIndex], MusicManager.MusicSwitchType.Immediate);
        }

        UpdateIcons();

    }

    public void SaveTrack(int trackIndex)
    {
        string destinationFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        // On macOS the Documents folder is built from the home directory.
        if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            destinationFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Documents");
        }

        string pure = Application.productName;

        // Walks backwards so each Remove does not shift characters not yet checked. Letters,
        // digits and whitespace are kept. Example: "My Game: 2!" becomes "My Game 2".
        for (int i = pure.Length - 1; i >= 0; i--)
        {
            if (!char.IsLetterOrDigit(pure[i]) && !char.IsWhiteSpace(pure[i]))
            {
                pure = pure.Remove(i, 1);
            }
        }

        destinationFolder = Path.Combine(destinationFolder, pure);

        DownloadPromptMenu.Show(destinationFolder, _trackNames[trackIndex], true);
    }
}
