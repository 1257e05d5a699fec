/*
 * Prompts the player to copy a bundled soundtrack or wallpaper file from streaming assets into a
 * folder they chose. Show opens the menu and stores the subfolder, source path and destination on
 * the singleton instance. SaveTrack later reads those values, so Show must run first. SaveTrack
 * then copies the file and closes the menu.
 */
using System.IO;
using Belmera.Common.Localization;
using TMPro;
using UnityEngine;

public class DownloadPromptMenu : SimpleMenu<DownloadPromptMenu>
{
    [LocalizationKey]
    [SerializeField]
    private string _downloadKey;
    [SerializeField]
    private TextMeshProUGUI _text;

    private string _sourcePath;
    private string _destPath;
    private string _folderType;
    private string _fileName;

    public static void Show(string destPath, string fileName, bool soundtrack = true)
    {
        SimpleMenu<DownloadPromptMenu>.Show();
        Menu<DownloadPromptMenu>.I._fileName = fileName;
        // Soundtrack is the default. Wallpapers use Wallpapers, or Wallpapers/Russian for the
        // Russian language, and the same subfolder is used on both the source and destination
        // side.
        Menu<DownloadPromptMenu>.I._folderType = "Soundtrack";
        if (!soundtrack)
        {
            Menu<DownloadPromptMenu>.I._folderType = "Wallpapers";
            if (LocalizationManager.CurrentLanguage == SystemLanguage.Russian)
            {
                Menu<DownloadPromptMenu>.I._folderType += "/Russian";
            }
        }

        Menu<DownloadPromptMenu>.I._sourcePath = Path.Combine(Application.streamingAssetsPath, Menu<DownloadPromptMenu>.I._folderType,
            fileName);
        Menu<DownloadPromptMenu>.I._text.text =
            SceneSingleton<LocalizationManager>.I.GetString(Menu<DownloadPromptMenu>.I._downloadKey) + " " + destPath + "/" + Menu<DownloadPromptMenu>.I._folderType + "/" + fileName;

        Menu<DownloadPromptMenu>.I._destPath = destPath;
    }

    public void SaveTrack()
    {
        if (!Directory.Exists(_destPath + "/" + _folderType))
        {
            Directory.CreateDirectory(_destPath + "/" + _folderType);
        }

        // Overwrite is on, so saving the same file again replaces the earlier copy.
        File.Copy(_sourcePath, _destPath + "/" + _folderType + "/" + _fileName, true);
        StartCoroutine(Menu<DownloadPromptMenu>.CloseAnimated());
    }
}
