/*
 * Wallpaper gallery menu. Going back runs Loader.Load, finding the Loader even if it is inactive,
 * before the base back handling.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WallpaperMenu : SimpleMenu<WallpaperMenu>
{
    public void OpenDownloadMenu(int index)
    {
        WallpaperDownloadMenu.Show(index);
    }

    public override void OnBackPressed()
    {
        FindObjectOfType<Loader>(true).Load();
        base.OnBackPressed();
    }
}
