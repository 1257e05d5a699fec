/*
 * Sets up the restaurants' shared data and their menus. CreateRestaurants makes the five shop
 * channels, gives the first level of the first restaurant its shop tutorial, wraps each
 * restaurant's levels in a named collection and gives the comics manager two comics.
 * RestaurantMenus adds the restaurant select, comics, comics select and level brief menus; the
 * restaurant select builds a level select and an upgrade shop per restaurant. Those menus read
 * LevelCollections and ShopChannels, so CreateRestaurants must have run before them, and they pick
 * channels by index, so the channel order matters.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using static Build;

public partial class Data
{
    /// <summary>Per restaurant, its "Level 1" to "Level 12" for the level select.</summary>
    public List<LevelConfigsCollection> LevelCollections;
    /// <summary>The buttons the shop tutorial points at: the restaurant menu's shop, the shop's machinery, interior, buy and play.</summary>
    public List<MenuObjectChannel> ShopChannels;

    partial void CreateRestaurants()
    {
        // The order fixes the indexes used below and in the menus: 0 shop, 1 machinery, 2
        // interior, 3 buy, 4 play.
        ShopChannels = new[] { "Shop", "Machinery", "Interior", "Buy", "Play" }.Select(Asset<MenuObjectChannel>).ToList();
        // The shop tutorial has three steps: the shop button with text on top, then machinery and
        // buy with text below, where buy advances on any click. Interior and Play have channels on
        // their buttons but no step here.
        Levels[0][0].Set("_metaTutorial", new[]
        {
            ShopSection("SHOP_TUTORIAL_1", TextPositionTutorial.TOP, ShopChannels[0]), ShopSection("SHOP_TUTORIAL_2", TextPositionTutorial.BOTTOM, ShopChannels[1]),
            ShopSection("SHOP_TUTORIAL_3", TextPositionTutorial.BOTTOM, ShopChannels[3]).Set("_anyClick", true),
        });
        // The index names each collection, so index 0 gives "Restaurant1 levels".
        LevelCollections = Levels.Select((levels, r) => Asset<LevelConfigsCollection>($"Restaurant{r + 1} levels").Set("_configs", levels)).ToList();
        // Two frames and three lines, the second line moving to the next frame on click; it shows
        // before level 0 and then plays the first restaurant's first level.
        var start = Comic("StartComic", 2, Line("COMIC_BELMERA", "COMIC1_1"), Line("COMIC_SCOTT", "COMIC1_2", true), Line("COMIC_BELMERA", "COMIC1_3"))
            .Set("_showBeforeLevel", 0).Set("_levelToPlayAfterComic", Levels[0][0]);
        // One frame and one line, shown after level 11 of restaurant 0.
        var second = Comic("Restaurant1Comic", 1, Line("COMIC_BELMERA", "COMIC2_1")).Set("_showAfterLevel", 11).Set("_showAfterRestaurant", 0);
        // The list holds the start comic first, then the restaurant one.
        ComicsManager.Set("_comics", new List<ComicsSO> { start, second });
    }

    private static TutorialShopSection ShopSection(string key, TextPositionTutorial position, MenuObjectChannel button) =>
        new TutorialShopSection().Set("_tutorialKey", key).Set("_tutorialTextPosition", position).Set("_menuObjectReference", button);

    /// <summary>
    /// The id names the asset and the frames: "StartComic" takes "StartComicFrame1" and
    /// "StartComicFrame2".
    /// </summary>
    private static ComicsSO Comic(string id, int frames, params ComicsTextLine[] lines) => Asset<ComicsSO>(id).Set("_comicId", id)
        .Set("_frames", Enumerable.Range(1, frames).Select(f => Sprite($"{id}Frame{f}"))).Set("_text", lines);

    /// <summary>
    /// nextImage defaults to false, so a line keeps the current frame unless asked otherwise.
    /// </summary>
    private static ComicsTextLine Line(string speaker, string text, bool nextImage = false) =>
        new ComicsTextLine().Set("_speakerKey", speaker).Set("_keyDialog", text).Set("_nextImageOnClick", nextImage);
}

public static partial class Menus
{
    static partial void RestaurantMenus(Data data, List<Menu> menus)
    {
        menus.Add(RestaurantSelect(data));
        menus.Add(Comics(data));
        menus.Add(ComicsSelect(data));
        menus.Add(LevelBrief(data));
    }

    private static RestaurantSelectMenu RestaurantSelect(Data data)
    {
        // Covers the menus below it.
        var menu = Menu<RestaurantSelectMenu>("RestaurantSelectMenu", coversMenusBelow: true);
        var bg = Image("Background", menu);
        var achievements = Button("Achievements", menu, menu, nameof(RestaurantSelectMenu.OpenAchievements));
        var alert = Image("AchievementAlert", achievements, "AchievementAlert");
        // The achievement alert starts hidden under the achievements button.
        alert.gameObject.SetActive(false);
        Button("Comics", menu, menu, nameof(RestaurantSelectMenu.OpenComicsSelect));
        Button("Difficulty", menu, menu, nameof(RestaurantSelectMenu.OpenDifficulty));
        Button("Prev", menu, menu, nameof(RestaurantSelectMenu.OpenLevelSelectionPrev));
        Button("Next", menu, menu, nameof(RestaurantSelectMenu.OpenLevelSelectionNext));
        Button("Back", menu, menu, nameof(RestaurantSelectMenu.OnBackPressed));
        var panel = Go("BonusContentPanel", menu);
        panel.AddComponent<BonusContentPanel>().Set("_header", Text("Header", panel.transform)).Set("_headerKey", "BONUS_CONTENT");
        var unlock = Go("BonusUnlockAlert", menu, typeof(CanvasGroup), typeof(Image));
        unlock.GetComponent<Image>().sprite = Sprite("BonusUnlocked");
        var group = unlock.GetComponent<CanvasGroup>();
        // The unlock alert starts fully transparent, not interactable and not blocking raycasts,
        // so it catches no clicks as it starts.
        group.alpha = 0f;
        group.interactable = group.blocksRaycasts = false;
        unlock.AddComponent<BonusUnlockAlert>();
        var cheats = Add<Cheats>("Cheats", menu);
        Button("UnlockLevel", cheats, cheats, nameof(Cheats.UnlockNextLevel));
        // Indexes 0 to Data.Restaurants - 1; the per-restaurant lists below follow this order, and
        // their names use r + 1.
        var restaurants = Enumerable.Range(0, Data.Restaurants);
        var shop = Button("Shop", menu, menu, nameof(RestaurantSelectMenu.OpenUpgradeShop));
        // The shop button is the target of shop channel 0, the tutorial's first step.
        Tutorial(shop, data.ShopChannels[0]);
        return menu.Set("_levelManager", data.LevelManager).Set("_bg", bg).Set("_achievementAlert", alert).Set("_shopButton", shop)
            .Set("_restaurantPrefabs", restaurants.Select(r => LevelSelect(data, r))).Set("_upgradePrefabs", restaurants.Select(r => UpgradeShop(data, r)))
            .Set("_bgGraphics", restaurants.Select(r => Sprite($"Restaurant{r + 1}Background")));
    }

    private static LevelSelectMenu LevelSelect(Data data, int restaurant)
    {
        var menu = Menu<LevelSelectMenu>($"LevelSelectMenu{restaurant + 1}");
        // Twelve level buttons. Only the first restaurant's button at index Data.TypesLevel - 1
        // gets the hidden object "HOB_1", the one each scene builds; the index counts from 0,
        // TypesLevel from 1.
        var buttons = Enumerable.Range(0, 12).Select(i => Level(menu, i, restaurant == 0 && i == Data.TypesLevel - 1 ? "HOB_1" : null)).ToArray();
        return menu.Set("_levelConfigs", data.LevelCollections[restaurant]).Set("_starCounter", Text("StarCounter", menu)).Set("_buttons", buttons);
    }

    /// <summary>A level's button; a level with a hidden object shows its icon, marked once the object is found.</summary>
    private static LevelButton Level(LevelSelectMenu menu, int index, string hob)
    {
        // A click on level i calls OpenUpgradeShop with i; the label shows i + 1.
        var button = Button($"Level{index + 1}", menu, menu, nameof(LevelSelectMenu.OpenUpgradeShop), index);
        Text("Number", button, (index + 1).ToString());
        var stars = Go("Stars", button);
        // Three stars per button, all hidden at first.
        for (int s = 1; s <= 3; s++) Image("Star" + s, stars.transform, "Star").gameObject.SetActive(false);
        // Without a hidden object the icon gets no sprite; the found mark starts hidden.
        var hobIcon = Image("HiddenObject", button, hob == null ? null : "HiddenObject");
        var found = Image("Found", hobIcon, "HiddenObjectFound");
        found.gameObject.SetActive(false);
        return button.gameObject.AddComponent<LevelButton>().Set("_index", index).Set("_lockedButton", Sprite("LevelLocked"))
            .Set("_played", new ButtonSprites().Set("_normal", Sprite("LevelPlayed"))).Set("_current", new ButtonSprites().Set("_normal", Sprite("LevelCurrent")))
            .Set("_lockIcon", Image("Lock", button, "Lock").transform).Set("_stars", stars.transform).Set("_hobIcon", hobIcon).Set("_hobIconDone", found).Set("_hobNameCheck", hob);
    }

    /// <summary>A restaurant's shop: a button per upgrade of its table, the chosen one's picture and values, buy, balance, play.</summary>
    private static UpgradeShopMenu UpgradeShop(Data data, int restaurant)
    {
        var menu = Menu<UpgradeShopMenu>($"UpgradeShopMenu{restaurant + 1}", coversMenusBelow: true);
        Add<UpgradeManager>("UpgradeManager", menu).Set("_levelManager", data.LevelManager).Set("_boughtClip", Data.Clip("Bought", 0.5f));
        var scroll = Add<ScrollRect>("Upgrades", menu);
        var content = Go("Content", scroll);
        var table = data.UpgradeTables[restaurant];
        // The upgrade with the most tiers sets the count, so every button gets that many tier
        // icons; with no names Max would throw on the empty sequence.
        int tiers = table.GetUpgradesBy(table.Names).Max(u => u.TiersCount);
        // One button per upgrade name, passing its index to SelectItem.
        var selectables = table.Names.Select((_, i) => UpgradeButton(menu, content, i, tiers)).ToArray();
        var values = Go("Values", menu, typeof(UpgradeValueView));
        // Three value views, each with a description text, value text and icon.
        var infos = Enumerable.Range(1, 3).Select(i => Add<UpgradeInfoView>("Value" + i, values.transform)).ToArray();
        foreach (var info in infos)
        {
            info.Set("_description", Text("Description", info)).Set("_descValue", Text("Value", info)).Set("_descIcon", Image("Icon", info));
        }
        var buy = Button("Buy", menu, menu, nameof(UpgradeShopMenu.PurchaseSelected));
        // The balance view is handed the buy button.
        Add<TextMeshProUGUI>("Balance", menu).gameObject.AddComponent<BalanceView>().Set("_purchaseB", buy);
        // Machinery, interior, buy and play are the targets of shop channels 1 to 4.
        Tutorial(Button("Machinery", menu, menu, nameof(UpgradeShopMenu.ShowMachineryUpgrades)), data.ShopChannels[1]);
        Tutorial(Button("Interior", menu, menu, nameof(UpgradeShopMenu.ShowInteriorUpgrades)), data.ShopChannels[2]);
        Tutorial(buy, data.ShopChannels[3]);
        Button("Back", menu, menu, nameof(UpgradeShopMenu.OnBackPressed));
        var play = Button("Play", menu, menu, nameof(UpgradeShopMenu.PlayLevel));
        Tutorial(play, data.ShopChannels[4]);
        // The play button starts hidden.
        play.gameObject.SetActive(false);
        return menu.Set("_levelManager", data.LevelManager).Set("_content", content.transform).Set("_upgradeSelectables", selectables)
            .Set("_playButton", play.gameObject).Set("_infoImage", Image("Picture", menu)).Set("_infoViews", infos)
            .Set("_boughtIcon", Sprite("TierBought")).Set("_unpurchasedIcon", Sprite("TierOpen")).Set("_fullPurchaseIcon", Sprite("TierFull"))
            .Set("_upgradeCounter", Text("Counter", menu)).Set("_upgradeCost", Text("Cost", menu)).Set("_purchaseButton", buy)
            .Set("_upgradeCounterKey", "UPGRADE_COUNTER").Set("_upgradeCostKey", "UPGRADE_COST").Set("_upgradeMaxedKey", "UPGRADE_MAXED")
            .Set("_regularDescColor", Color.white).Set("_upgradeColor", Color.green);
    }

    private static void Tutorial(Button button, MenuObjectChannel channel) =>
        button.gameObject.AddComponent<MenuObject>().Set("_menuObjectChannel", channel);

    private static UpgradeButtonUI UpgradeButton(UpgradeShopMenu menu, GameObject content, int index, int tiers)
    {
        var button = Button($"Upgrade{index + 1}", content.transform, menu, nameof(UpgradeShopMenu.SelectItem), index);
        // Each state's sprite set is named "Upgrade" plus the state, such as
        // "UpgradeFinishedSelected".
        UpgradeButtonUI.UpgradeButtonSprite Look(string state) => new UpgradeButtonUI.UpgradeButtonSprite().Set("_normal", Sprite("Upgrade" + state));
        return button.gameObject.AddComponent<UpgradeButtonUI>().Set("_name", Text("Name", button))
            .Set("_icons", Enumerable.Range(1, tiers).Select(t => Image("Tier" + t, button)).ToArray()).Set("_recommendation", Image("Recommended", button, "Recommended"))
            .Set("_normal", Look("Normal")).Set("_finished", Look("Finished")).Set("_normSelected", Look("Selected")).Set("_finSelected", Look("FinishedSelected"));
    }

    private static LevelBriefMenu LevelBrief(Data data)
    {
        var menu = Menu<LevelBriefMenu>("LevelBriefMenu");
        // ToArray makes the three stars once; each gets its image after the view is added.
        var stars = Enumerable.Range(1, 3).Select(i =>
        {
            var star = Add<StarRequirementView>("Star" + i, menu).Set("_scoredSprite", Sprite("StarScored")).Set("_empty", Sprite("StarEmpty"));
            star.gameObject.AddComponent<Image>();
            Text("Requirement", star);
            return star;
        }).ToArray();
        Button("Back", menu, menu, nameof(LevelBriefMenu.OnBackPressed));
        return menu.Set("_levelManager", data.LevelManager).Set("header", Text("Header", menu)).Set("_target", Text("Target", menu))
            .Set("_headerKey", "LEVEL").Set("_targetKey", "TARGET").Set("_starGraphics", stars)
            .Set("_playButton", Button("Play", menu, menu, nameof(LevelBriefMenu.StartLevel)))
            .Set("_shopButton", Button("Shop", menu, menu, nameof(LevelBriefMenu.OpenUpgradeShop)))
            .Set("_briefSprites", Enumerable.Range(1, Data.Restaurants).Select(r => Sprite($"Restaurant{r}Brief"))).Set("_briefImage", Image("Brief", menu));
    }

    private static ComicsMenu Comics(Data data)
    {
        var menu = Menu<ComicsMenu>("ComicsMenu", coversMenusBelow: true);
        return menu.Set("_comicsManager", data.ComicsManager).Set("_frame", Image("Frame", menu)).Set("_speaker", Text("Speaker", menu)).Set("_text", Text("Text", menu));
    }

    private static ComicsSelectMenu ComicsSelect(Data data)
    {
        var menu = Menu<ComicsSelectMenu>("ComicsSelectMenu", coversMenusBelow: true);
        // One button per comic, named after the comic, locked at first: not interactable and
        // showing "ComicLocked", with the comic's own sprite kept for when it is enabled.
        var players = data.ComicsManager.Comics.Select(c =>
        {
            var button = Button(c.name, menu);
            button.interactable = false;
            button.image.sprite = Sprite("ComicLocked");
            return button.gameObject.AddComponent<ComicPlayer>().Set("_button", button).Set("_image", button.image).Set("_enabledSprite", Sprite(c.name));
        }).ToArray();
        Button("Back", menu, menu, nameof(ComicsSelectMenu.OnBackPressed));
        return menu.Set("_comicsManager", data.ComicsManager).Set("_players", players);
    }
}
