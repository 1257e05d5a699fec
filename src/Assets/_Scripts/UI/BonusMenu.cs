/// <summary>
/// Menu whose actions open the soundtracks menu, animated, or run the scene's Loader, inactive ones
/// included, before opening wallpapers.
/// </summary>
public class BonusMenu : SimpleMenu<BonusMenu>
{
    public void OpenSoundtracksMenu()
    {
        StartCoroutine(SoundtracksMenu.OpenAnimated());
    }

    public void OpenWallpaperMenu()
    {
        FindObjectOfType<Loader>(true).Load();
        WallpaperMenu.Open();
    }
}
