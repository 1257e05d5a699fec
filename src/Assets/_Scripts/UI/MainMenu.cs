/*
 * Main menu hub that opens the profile, language, miscellaneous and restaurant menus and asks
 * before quitting. While it is up, it listens for corrupted profiles and shows an alert naming the
 * profile.
 */
using UnityEngine;

public class MainMenu : SimpleMenu<MainMenu>
{
    [SerializeField]
    private ComicsManager _comicsManager;
    [Belmera.Common.Localization.LocalizationKey]
    [SerializeField]
    private string _exitPromptKey;
    [SerializeField]
    private CorruptProfileAlert _profileCorruptAlert;

    protected override void PostOpenInit()
    {
        // Removing the handler before adding it keeps a single subscription when the menu is
        // opened more than once.
        ProfileManager.OnProfileCorrupted -= ShowProfileCorruptAlert;
        ProfileManager.OnProfileCorrupted += ShowProfileCorruptAlert;
    }

    private void ShowProfileCorruptAlert(string name)
    {
        _profileCorruptAlert.gameObject.SetActive(true);
        _profileCorruptAlert.SetProfileName(name);
    }

    public void OpenProfileMenu()
    {
        StartCoroutine(Menu<ProfileMenu>.OpenAnimated());
    }

    public void OpenLanguageSelectMenu()
    {
        StartCoroutine(Menu<LanguageSelectMenu>.OpenAnimated());
    }

    public void OpenExitPromptMenu()
    {
        StartCoroutine(Menu<PromptMenu>.OpenAnimated());
        // The prompt gets its text and CloseGame as its action right after the animated open
        // starts.
        Menu<PromptMenu>.I.SetPromptText(SceneSingleton<Belmera.Common.Localization.LocalizationManager>.I.GetString(_exitPromptKey));
        Menu<PromptMenu>.I.SetAction(CloseGame);
    }

    private void CloseGame()
    {
        ProfileManager.OnProfileCorrupted -= ShowProfileCorruptAlert;
        Application.Quit();
    }

    public void OpenRestaurantSelection()
    {
        SimpleMenu<RestaurantSelectMenu>.Show();
        _comicsManager.ShowStartComic();
    }

    public void OpenMiscellaneousMenu()
    {
        StartCoroutine(Menu<MiscellaneousMenu>.OpenAnimated());
    }

    public override void OnBackPressed()
    {
        // Back on the main menu asks whether to quit instead of closing the menu.
        OpenExitPromptMenu();
    }
}
