/*
 * Builds each menu object for the MenuManager and wires its buttons, sliders, toggles and input
 * field to the menu's own methods by name. Create builds the nine core menus in this file first.
 * It then lets the partial builders in the other files append the level, restaurant and bonus
 * menus, and returns them all as one array in that order. Each builder creates the child objects
 * and then sets the menu's fields to them. Language buttons are built from the icons that
 * Data.Create made.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>The menu prefabs, with the children their serialized fields point at and their buttons wired.</summary>
public static partial class Menus
{
    /// <summary>
    /// The order here is the order of the array that MenuManager receives.
    /// </summary>
    public static Menu[] Create(Data data)
    {
        var menus = new List<Menu>
        {
            Splash(), Home(data), Profile(), NewPlayer(), Prompt(), Difficulty(), Miscellaneous(), Settings(data), LanguageSelect(data),
        };
        LevelMenus(data, menus);
        RestaurantMenus(data, menus);
        BonusMenus(data, menus);
        return menus.ToArray();
    }

    /// <summary>GameplayMenu, PauseMenu, LevelEndMenu (RestaurantScene.cs).</summary>
    static partial void LevelMenus(Data data, List<Menu> menus);

    /// <summary>RestaurantSelectMenu, LevelSelectMenus, UpgradeShopMenus, LevelBriefMenu, ComicsMenu, ComicsSelectMenu (Restaurants.cs).</summary>
    static partial void RestaurantMenus(Data data, List<Menu> menus);

    /// <summary>Help, Blackboard, HiddenObjectInfo, Bonus, Soundtracks, Wallpaper, DownloadPrompt, Credits menus (Bonus.cs).</summary>
    static partial void BonusMenus(Data data, List<Menu> menus);

    private static SplashMenu Splash()
    {
        var menu = Menu<SplashMenu>("SplashMenu", coversMenusBelow: true);
        var logo = Image("Logo", menu);
        // The Skip button's image keeps no sprite.
        Button("Skip", menu, menu, nameof(SplashMenu.ClickSplash)).GetComponent<Image>().sprite = null;
        return menu.Set("_logo", logo);
    }

    private static MainMenu Home(Data data)
    {
        var menu = Menu<MainMenu>("MainMenu", coversMenusBelow: true);
        Button("Play", menu, menu, nameof(MainMenu.OpenRestaurantSelection));
        Button("Options", menu, menu, nameof(MainMenu.OpenMiscellaneousMenu));
        Button("Exit", menu, menu, nameof(MainMenu.OpenExitPromptMenu));
        var language = Button("Language", menu, menu, nameof(MainMenu.OpenLanguageSelectMenu));
        language.gameObject.AddComponent<LanguageOpenMenuButton>().Set("_icons", data.LanguageIcons);
        var player = Button("PlayerName", menu, menu, nameof(MainMenu.OpenProfileMenu));
        // The name button also carries a TextMeshProUGUI on its own object, next to
        // PlayerNameView.
        player.gameObject.AddComponent<TextMeshProUGUI>();
        player.gameObject.AddComponent<PlayerNameView>().Set("_helloTextKey", "HELLO").Set("_exclamationMarkKey", "EXCLAMATION_MARK")
            .Set("_changePlayerTextKey", "CHANGE_PLAYER").Set("_changeText", Text("ChangeText", player));
        // The corrupt-profile alert starts inactive; the menu gets its component.
        var alert = Go("CorruptProfileAlert", menu, typeof(Image)).Inactive();
        alert.AddComponent<CorruptProfileAlert>().Set("_content", Text("Content", alert.transform)).Set("_alertKey", "PROFILE_CORRUPTED");
        return menu.Set("_comicsManager", data.ComicsManager).Set("_exitPromptKey", "EXIT_PROMPT")
            .Set("_profileCorruptAlert", alert.GetComponent<CorruptProfileAlert>());
    }

    private static ProfileMenu Profile()
    {
        var menu = Menu<ProfileMenu>("ProfileMenu");
        var group = menu.gameObject.AddComponent<ToggleGroup>();
        // Four player toggles, Player1 to Player4, share one ToggleGroup, and the menu stores
        // their objects.
        var players = Enumerable.Range(1, 4).Select(i =>
        {
            var toggle = Add<Toggle>("Player" + i, menu);
            toggle.group = group;
            Text("Name", toggle);
            return toggle.gameObject;
        }).ToArray();
        Button("OK", menu, menu, nameof(ProfileMenu.ChangeSelectedPlayer));
        Button("Back", menu, menu, nameof(ProfileMenu.OnBackPressed));
        // Add and Delete are created inside the Set calls, so they are made after OK and Back.
        return menu.Set("_playerStrings", players).Set("_toggleGroup", group).Set("_deletePrompt", "DELETE_PLAYER_PROMPT")
            .Set("_addPlayer", Button("Add", menu, menu, nameof(ProfileMenu.CreatePlayer)))
            .Set("_deletePlayer", Button("Delete", menu, menu, nameof(ProfileMenu.DeleteSelectedPlayer)));
    }

    private static NewPlayerMenu NewPlayer()
    {
        var menu = Menu<NewPlayerMenu>("NewPlayerMenu");
        var field = Add<TMP_InputField>("NameField", menu);
        // Every change to the name field calls OnInputChange.
        field.onValueChanged.AddPersistentListener(menu, nameof(NewPlayerMenu.OnInputChange));
        return menu.Set("_inputField", field).Set("_okButton", Button("OK", menu, menu, nameof(NewPlayerMenu.CreatePlayer)))
            .Set("_cancelButton", Button("Cancel", menu, menu, nameof(NewPlayerMenu.OnBackPressed)));
    }

    private static PromptMenu Prompt()
    {
        var menu = Menu<PromptMenu>("PromptMenu");
        Button("No", menu, menu, nameof(PromptMenu.OnBackPressed));
        return menu.Set("_titleText", Text("Title", menu)).Set("_promptText", Text("Text", menu))
            .Set("_acceptB", Button("Yes", menu, menu, nameof(PromptMenu.ExecuteAction)));
    }

    private static DifficultyMenu Difficulty()
    {
        var menu = Menu<DifficultyMenu>("DifficultyMenu");
        var group = menu.gameObject.AddComponent<ToggleGroup>();
        // Each choice is an object whose DifficultyToggle is moved to the top of its components.
        // Its Toggle joins the shared group, and it gets a label showing its own name. The Toggle
        // is read from the object, so one must exist once DifficultyToggle is added.
        DifficultyToggle Choice(string name)
        {
            var go = Go(name, menu);
            var choice = go.AddComponent<DifficultyToggle>();
            go.MoveComponentToTop(choice);
            go.GetComponent<Toggle>().group = group;
            Text("Label", go.transform, name);
            return choice;
        }
        // OK only closes the menu, through OnBackPressed.
        Button("OK", menu, menu, nameof(DifficultyMenu.OnBackPressed));
        return menu.Set("_timedToggle", Choice("Timed")).Set("_untimedToggle", Choice("Untimed"));
    }

    private static MiscellaneousMenu Miscellaneous()
    {
        var menu = Menu<MiscellaneousMenu>("MiscellaneousMenu");
        Button("Settings", menu, menu, nameof(MiscellaneousMenu.OpenSettings));
        Button("Help", menu, menu, nameof(MiscellaneousMenu.OpenHelpMenu));
        Button("Bonuses", menu, menu, nameof(MiscellaneousMenu.OpenBonusesMenu));
        Button("Authors", menu, menu, nameof(MiscellaneousMenu.OpenAuthorsMenu));
        Button("Back", menu, menu, nameof(MiscellaneousMenu.OnBackPressed));
        return menu;
    }

    private static SettingsMenu Settings(Data data)
    {
        var menu = Menu<SettingsMenu>("SettingsMenu", coversMenusBelow: true);
        // Volume and Check each add a control and wire its change event to the named SettingsMenu
        // method.
        Slider Volume(string name, string method)
        {
            var slider = Add<Slider>(name, menu);
            slider.onValueChanged.AddPersistentListener(menu, method);
            return slider;
        }
        Toggle Check(string name, string method)
        {
            var toggle = Add<Toggle>(name, menu);
            toggle.onValueChanged.AddPersistentListener(menu, method);
            return toggle;
        }
        Button("Difficulty", menu, menu, nameof(SettingsMenu.OpenDifficultyMenu));
        var language = Button("Language", menu, menu, nameof(SettingsMenu.OpenLanguageSelectMenu));
        language.gameObject.AddComponent<LanguageOpenMenuButton>().Set("_icons", data.LanguageIcons);
        Button("Accept", menu, menu, nameof(SettingsMenu.Accept));
        Button("Cancel", menu, menu, nameof(SettingsMenu.Cancel));
        return menu.Set("_soundSlider", Volume("Sound", nameof(SettingsMenu.OnSoundChange)))
            .Set("_musicSlider", Volume("Music", nameof(SettingsMenu.OnMusicChange)))
            .Set("_cursorToggle", Check("Cursor", nameof(SettingsMenu.OnCursorChange)))
            .Set("_tutorialToggle", Check("Tutorial", nameof(SettingsMenu.OnTutorialChange)))
            .Set("_fullscreenToggle", Check("Fullscreen", nameof(SettingsMenu.OnFullscreenChange)));
    }

    private static LanguageSelectMenu LanguageSelect(Data data)
    {
        var menu = Menu<LanguageSelectMenu>("LanguageSelectMenu");
        // One button per language icon (English and Russian, from Data.Create), named after its
        // language. Each gets a check image and the restart prompt key.
        var buttons = Enumerable.Range(0, data.LanguageIcons.Length).Select(i =>
        {
            var button = Button(data.LanguageIcons[i].Language.ToString(), menu);
            var check = Image("Checked", button, "Checked");
            return button.gameObject.AddComponent<LanguageButton>().Set("_checkedImage", check).Set("_restartPrompt", "LANGUAGE_RESTART_PROMPT");
        }).ToArray();
        // All language buttons start inactive.
        foreach (var b in buttons) b.gameObject.SetActive(false);
        Button("Back", menu, menu, nameof(LanguageSelectMenu.OnBackPressed));
        return menu.Set("_languageButtons", buttons).Set("_icons", data.LanguageIcons);
    }
}
