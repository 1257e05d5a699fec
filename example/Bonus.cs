/*
 * Builds the help pages, the Blackboard's achievement descriptions and the soundtrack list for
 * Data, then the menus that show them. CreateBonus runs from Data.Create after Music and the
 * Blackboard exist. It fills HelpPages and Soundtracks and replaces the Blackboard's descriptions.
 * The menu builders read those fields back from the data passed to BonusMenus, so the data must be
 * complete before Menus.Create runs. Help entries, help views and wallpaper buttons are each
 * counted from one shared constant, so the pages and their views stay in step. Every asset and
 * sprite is found by a name built from a key or an enum value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RotaryHeart.Lib.SerializableDictionary;
using UnityEngine;
using UnityEngine.UI;
using static Build;
using HelpType = HelpViewMenu.HelpViewType;
using Rule = AchievementDescription.AchievementType;

/// <summary>Help pages, the Blackboard's achievements (one per rule) and the soundtracks.</summary>
public partial class Data
{
    /// <summary>
    /// Number of entries per help page, counted from 1. HelpPage and HelpView both loop from 1 to
    /// this value, so there is one view for each entry of each page.
    /// </summary>
    public const int HelpEntries = 2;

    public SerializableDictionaryBase<HelpType, HelpInfoSO> HelpPages;
    public List<AudioClip> Soundtracks;

    partial void CreateBonus()
    {
        HelpPages = new SerializableDictionaryBase<HelpType, HelpInfoSO>();
        // One page for each HelpType value, so every type appears among the keys that HelpView
        // iterates.
        foreach (var type in Enum.GetValues<HelpType>()) HelpPages[type] = HelpPage(type);
        // Replaces the empty array that Data.Create gave the Blackboard. Only ACH_STARS names a
        // restaurant: restaurant 0, with 3 stars required. The rest keep the default of -1. HOB_1,
        // ACH_FINISH and ACH_ALL_HOBS keep a requirement of 0.
        Blackboard.Set("_descriptions", new[]
        {
            Achievement("ACH_STARS", Rule.STARS, 3, 0), Achievement("HOB_1", Rule.HOB), Achievement("ACH_CUSTOMERS", Rule.CUSTOMER, 1),
            Achievement("ACH_GREEN", Rule.CUSTOMER_GREEN, 5), Achievement("ACH_MONEY", Rule.MONEY, 100), Achievement("ACH_FINISH", Rule.FINISH),
            Achievement("ACH_ALL_HOBS", Rule.ALL_HOBS),
        });
        // Music holds the clips menu and restaurant1 to restaurant4. Skipping one and taking two
        // leaves restaurant1 and restaurant2.
        Soundtracks = Music.Skip(1).Take(2).ToList();
    }

    private static HelpInfoSO HelpPage(HelpType type)
    {
        // For a type named Foo, the key is HELP_FOO and entry 1 gets text HELP_FOO_1, content
        // HELP_FOO_1_TEXT and sprite HelpFoo1. Only the keys are upper-cased; the sprite uses the
        // type name as it is.
        var key = "HELP_" + type.ToString().ToUpper();
        return Asset<HelpInfoSO>("Help " + type).Set("_subheaderKey", key).Set("_entries", Enumerable.Range(1, HelpEntries)
            .Select(i => new HelpEntry().Set("_text", $"{key}_{i}").Set("_content", $"{key}_{i}_TEXT").Set("_graphic", Sprite($"Help{type}{i}"))));
    }

    /// <summary>
    /// Every key comes from the header key. For example, ACH_MONEY gives the info key
    /// ACH_MONEY_INFO and the sprites "ACH_MONEY chalk", "ACH_MONEY empty" and "ACH_MONEY picture".
    /// </summary>
    private static AchievementDescription Achievement(string key, Rule rule, int requirement = 0, int restaurant = -1) =>
        new AchievementDescription().Set("_headerKey", key).Set("_infoKey", key + "_INFO").Set("_type", rule)
            .Set("_requirement", requirement).Set("_restaurant", restaurant).Set("_enabledSprite", Sprite(key + " chalk"))
            .Set("_disabledSprite", Sprite(key + " empty")).Set("_enabledSpriteAdd", Sprite(key + " picture"));
}

/// <summary>Help, Blackboard, HiddenObjectInfo, Bonus, Soundtracks, Wallpaper, DownloadPrompt and Credits menus.</summary>
public static partial class Menus
{
    /// <summary>
    /// Shared by the WallpaperList buttons and the WallpaperDownload lists, so button index i and
    /// list entry i refer to the same wallpaper.
    /// </summary>
    private const int Wallpapers = 2;

    /// <summary>
    /// Appended in this order after the level and restaurant menus.
    /// </summary>
    static partial void BonusMenus(Data data, List<Menu> menus) => menus.AddRange(new Menu[]
    {
        Help(), HelpView(data), Board(data), HiddenObjectInfo(), Bonuses(), Soundtracks(data), WallpaperList(), WallpaperDownload(),
        DownloadPrompt(), Credits(),
    });

    private static HelpMenu Help()
    {
        var menu = Menu<HelpMenu>("HelpMenu", coversMenusBelow: true);
        // Each button passes its type's integer value to OpenHelpViewMenu.
        foreach (var type in Enum.GetValues<HelpType>()) Button(type.ToString(), menu, menu, nameof(HelpMenu.OpenHelpViewMenu), (int)type);
        Button("Back", menu, menu, nameof(HelpMenu.OnBackPressed));
        return menu;
    }

    private static HelpViewMenu HelpView(Data data)
    {
        var menu = Menu<HelpViewMenu>("HelpViewMenu", coversMenusBelow: true);
        var scroll = Add<ScrollRect>("Scroll", menu);
        // Each view is named by its type and entry number, such as Foo1 and Foo2. It sits under
        // the scroll rect and is told its type.
        foreach (var type in data.HelpPages.Keys)
        {
            for (int i = 1; i <= Data.HelpEntries; i++)
            {
                var view = Go($"{type}{i}", scroll);
                view.AddComponent<HelpEntryView>().Set("_type", type).Set("_graphic", Image("Picture", view.transform))
                    .Set("_name", Text("Name", view.transform)).Set("_content", Text("Text", view.transform));
            }
        }
        // Prev and Next both call ShowAnotherView and differ only in the bool they pass.
        Button("Prev", menu, menu, nameof(HelpViewMenu.ShowAnotherView), false);
        Button("Next", menu, menu, nameof(HelpViewMenu.ShowAnotherView), true);
        Button("Back", menu, menu, nameof(HelpViewMenu.OnBackPressed));
        return menu.Set("_helpViews", data.HelpPages).Set("_scrollRect", scroll).Set("_scrollBar", Add<Scrollbar>("Scrollbar", menu))
            .Set("_subheader", Text("Subheader", menu));
    }

    /// <summary>The items are the menu's children in the descriptions' order; sibling 5 is not one (BlackboardItemView skips it).</summary>
    private static BlackboardMenu Board(Data data)
    {
        var menu = Menu<BlackboardMenu>("BlackboardMenu", coversMenusBelow: true);
        // Builds one item for each Rule value, named Item1 onward. The Back button is created just
        // before Item6.
        for (int i = 0; i < Enum.GetValues<Rule>().Length; i++)
        {
            if (i == 5) Button("Back", menu, menu, nameof(BlackboardMenu.OnBackPressed));
            Button("Item" + (i + 1), menu).gameObject.AddComponent<BlackboardItemView>();
        }
        return menu.Set("_blackboard", data.Blackboard);
    }

    private static HiddenObjectInfoMenu HiddenObjectInfo()
    {
        var menu = Menu<HiddenObjectInfoMenu>("HiddenObjectInfoMenu");
        Button("Back", menu, menu, nameof(HiddenObjectInfoMenu.OnBackPressed));
        return menu.Set("_header", Text("Header", menu)).Set("_info", Text("Info", menu)).Set("_graphics", Image("Picture", menu));
    }

    private static BonusMenu Bonuses()
    {
        var menu = Menu<BonusMenu>("BonusMenu", coversMenusBelow: true);
        Button("Soundtracks", menu, menu, nameof(BonusMenu.OpenSoundtracksMenu));
        Button("Wallpapers", menu, menu, nameof(BonusMenu.OpenWallpaperMenu));
        Button("Back", menu, menu, nameof(BonusMenu.OnBackPressed));
        return menu;
    }

    private static SoundtracksMenu Soundtracks(Data data)
    {
        var menu = Menu<SoundtracksMenu>("SoundtracksMenu", coversMenusBelow: true);
        // ToArray runs the lazy Select immediately, so every Save and Play pair exists before Back
        // is created. Clip i gets Save{i+1} and Play{i+1}, and both buttons pass i.
        var buttons = data.Soundtracks.Select((clip, i) =>
        {
            Button("Save" + (i + 1), menu, menu, nameof(SoundtracksMenu.SaveTrack), i);
            var play = Button("Play" + (i + 1), menu, menu, nameof(SoundtracksMenu.PlayPause), i);
            play.image.sprite = Sprite("Play");
            return play;
        }).ToArray();
        Button("Back", menu, menu, nameof(SoundtracksMenu.CloseWithMusicStop));
        // Music[0], the menu clip, is the main track. Each track name is built from its clip name,
        // so restaurant1 becomes restaurant1.mp3.
        return menu.Set("_mainTrack", data.Music[0]).Set("_tracks", data.Soundtracks).Set("_playPauseButtons", buttons)
            .Set("_trackNames", data.Soundtracks.Select(c => c.name + ".mp3")).Set("_playsSpriteState", TrackState("Play"))
            .Set("_pauseSpriteState", TrackState("Pause"));
    }

    /// <summary>
    /// ButtonState is a non-public type nested in SoundtracksMenu, so it is found and created
    /// through reflection and returned as object. Each state is given only its normal sprite.
    /// </summary>
    private static object TrackState(string sprite) =>
        Activator.CreateInstance(typeof(SoundtracksMenu).GetNestedType("ButtonState", System.Reflection.BindingFlags.NonPublic))
            .Set("NormalSprite", Sprite(sprite));

    private static WallpaperMenu WallpaperList()
    {
        var menu = Menu<WallpaperMenu>("WallpaperMenu", coversMenusBelow: true);
        for (int i = 0; i < Wallpapers; i++) Button($"Wallpaper{i + 1}", menu, menu, nameof(WallpaperMenu.OpenDownloadMenu), i);
        Button("Back", menu, menu, nameof(WallpaperMenu.OnBackPressed));
        return menu;
    }

    private static WallpaperDownloadMenu WallpaperDownload()
    {
        var menu = Menu<WallpaperDownloadMenu>("WallpaperDownloadMenu");
        // The names Wallpaper1 and Wallpaper2 build three parallel lists in the same order:
        // sprites (Wallpaper1), " ru" sprites (Wallpaper1 ru) and streaming file names
        // (Wallpaper1.png).
        var names = Enumerable.Range(1, Wallpapers).Select(i => "Wallpaper" + i).ToList();
        Button("Prev", menu, menu, nameof(WallpaperDownloadMenu.SelectNextWallpaper), false);
        Button("Next", menu, menu, nameof(WallpaperDownloadMenu.SelectNextWallpaper), true);
        Button("Download", menu, menu, nameof(WallpaperDownloadMenu.DownloadWallpaper));
        Button("Back", menu, menu, nameof(WallpaperDownloadMenu.OnBackPressed));
        return menu.Set("_wallpaper", Image("Wallpaper", menu)).Set("_wallpaperSprites", names.Select(Sprite))
            .Set("_ruSprites", names.Select(n => Sprite(n + " ru"))).Set("_wallpaperStreamingNames", names.Select(n => n + ".png"));
    }

    private static DownloadPromptMenu DownloadPrompt()
    {
        var menu = Menu<DownloadPromptMenu>("DownloadPromptMenu");
        // The Yes button calls SaveTrack on this menu.
        Button("Yes", menu, menu, nameof(DownloadPromptMenu.SaveTrack));
        Button("No", menu, menu, nameof(DownloadPromptMenu.OnBackPressed));
        return menu.Set("_text", Text("Text", menu)).Set("_downloadKey", "DOWNLOAD_SAVED");
    }

    private static CreditsMenu Credits()
    {
        var menu = Menu<CreditsMenu>("CreditsMenu", coversMenusBelow: true);
        Image("Authors", menu, "Credits");
        Button("Back", menu, menu, nameof(CreditsMenu.OnBackPressed));
        return menu;
    }
}
