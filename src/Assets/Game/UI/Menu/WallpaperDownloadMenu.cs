/*
 * Previews wallpapers one at a time, cycling with wraparound. It starts a download of the current
 * wallpaper into a folder named after the product under the user's documents path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Localization = Belmera.Common.Localization;

public class WallpaperDownloadMenu : SimpleMenu<WallpaperDownloadMenu>
{
    [SerializeField] private Image _wallpaper;
    [SerializeField] private List<Sprite> _wallpaperSprites;
    [SerializeField] private List<Sprite> _ruSprites;

    [SerializeField] private List<string> _wallpaperStreamingNames;
    
    /// <summary>
    /// Index into both sprite lists and into _wallpaperStreamingNames, so these lists must be
    /// aligned.
    /// </summary>
    private int _curIndex;
    
    public static void Show(int index)
    {
        // Open runs first because SetPreviewSprite reads the static instance I.
        Open();
        SetPreviewSprite(index);
        I._curIndex = index;
    }

    private static void SetPreviewSprite(int index)
    {
        // Russian uses its own sprite list, but at the same index as _wallpaperSprites.
        if (Localization.LocalizationManager.CurrentLanguage == SystemLanguage.Russian)
        {
            I._wallpaper.sprite = I._ruSprites[index];
        }
        else
        {
            I._wallpaper.sprite = I._wallpaperSprites[index];
        }
    }

    public void DownloadWallpaper()
    {
        string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        // On macOS, Documents is appended as a subfolder of the MyDocuments path.
        if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Documents");
        }

        var actualProductName = Application.productName;

        // Runs backwards so that Remove does not shift characters still to be checked. For
        // example, "Cafe: Deluxe!" becomes "Cafe Deluxe".
        for (var iChar = actualProductName.Length - 1; iChar >= 0; iChar--)
        {
            if (!char.IsLetterOrDigit(actualProductName[iChar]) && !char.IsWhiteSpace(actualProductName[iChar]))
            {
                actualProductName = actualProductName.Remove(iChar, 1);
            }
        }

        path = Path.Combine(path, actualProductName);
        
        DownloadPromptMenu.Show(path, _wallpaperStreamingNames[_curIndex], false);
    }

    public void SelectNextWallpaper(bool next)
    {
        _curIndex += next ? 1 : -1;

        // Wraps using the default list's count. With 4 wallpapers, stepping back from 0 gives 3
        // and stepping forward from 3 gives 0.
        if (_curIndex < 0)
        {
            _curIndex = _wallpaperSprites.Count - 1;
        }
        else if (_curIndex >= _wallpaperSprites.Count)
        {
            _curIndex = 0;
        }
        
        SetPreviewSprite(_curIndex);
    }
}
