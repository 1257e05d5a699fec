/// <summary>
/// Routes buttons to the bonuses, settings and help menus with an animated open, and to the credits
/// menu after showing the Loader.
/// </summary>
public class MiscellaneousMenu : SimpleMenu<MiscellaneousMenu>
{
    public void OpenGuideMenu()
    {
    }

    public void OpenBonusesMenu()
    {
        StartCoroutine(Menu<BonusMenu>.OpenAnimated());
    }

    public void OpenSettings()
    {
        StartCoroutine(Menu<SettingsMenu>.OpenAnimated());
    }

    public void OpenAuthorsMenu()
    {
        FindObjectOfType<Loader>(true).Load();
        Menu<CreditsMenu>.Open();
    }
    
    public void OpenHelpMenu()
    {
        StartCoroutine(Menu<HelpMenu>.OpenAnimated());
    }
}
