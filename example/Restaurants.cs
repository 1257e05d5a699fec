using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public partial class Data
{
    /// <summary>Per restaurant, its "Level 1" to "Level 12" for the level select.</summary>
    public List<LevelConfigsCollection> LevelCollections;

    partial void CreateRestaurants()
    {
        LevelCollections = Levels.Select((levels, r) => Asset<LevelConfigsCollection>($"Restaurant{r + 1} levels").Set("_configs", levels)).ToList();
        var start = Comic("StartComic", 2, Line("COMIC_BELMERA", "COMIC1_1"), Line("COMIC_SCOTT", "COMIC1_2", true), Line("COMIC_BELMERA", "COMIC1_3"))
            .Set("_showBeforeLevel", 0).Set("_levelToPlayAfterComic", Levels[0][0]);
        var second = Comic("Restaurant1Comic", 1, Line("COMIC_BELMERA", "COMIC2_1")).Set("_showAfterLevel", 11).Set("_showAfterRestaurant", 0);
        ComicsManager.Set("_comics", new List<ComicsSO> { start, second });
    }

    private static ComicsSO Comic(string id, int frames, params ComicsTextLine[] lines) => Asset<ComicsSO>(id).Set("_comicId", id)
        .Set("_frames", Enumerable.Range(1, frames).Select(f => Sprite($"{id}Frame{f}"))).Set("_text", lines);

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
    }

    private static RestaurantSelectMenu RestaurantSelect(Data data)
    {
        var menu = Menu<RestaurantSelectMenu>("RestaurantSelectMenu");
        var bg = Image("Background", menu);
        var achievements = Button("Achievements", menu, menu, nameof(RestaurantSelectMenu.OpenAchievements));
        var alert = Image("AchievementAlert", achievements, "AchievementAlert");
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
        group.alpha = 0f;
        group.interactable = group.blocksRaycasts = false;
        unlock.AddComponent<BonusUnlockAlert>();
        var cheats = Add<Cheats>("Cheats", menu);
        Button("UnlockLevel", cheats, cheats, nameof(Cheats.UnlockNextLevel));
        var restaurants = Enumerable.Range(0, Data.Restaurants);
        return menu.Set("_levelManager", data.LevelManager).Set("_bg", bg).Set("_achievementAlert", alert)
            .Set("_shopButton", Button("Shop", menu, menu, nameof(RestaurantSelectMenu.OpenUpgradeShop)))
            .Set("_restaurantPrefabs", restaurants.Select(r => LevelSelect(data, r))).Set("_upgradePrefabs", restaurants.Select(r => UpgradeShop(data, r)))
            .Set("_bgGraphics", restaurants.Select(r => Sprite($"Restaurant{r + 1}Background")));
    }

    private static LevelSelectMenu LevelSelect(Data data, int restaurant)
    {
        var menu = Menu<LevelSelectMenu>($"LevelSelectMenu{restaurant + 1}");
        var buttons = Enumerable.Range(0, 12).Select(i => Level(menu, i)).ToArray();
        return menu.Set("_levelConfigs", data.LevelCollections[restaurant]).Set("_starCounter", Text("StarCounter", menu)).Set("_buttons", buttons);
    }

    private static LevelButton Level(LevelSelectMenu menu, int index)
    {
        var button = Button($"Level{index + 1}", menu, menu, nameof(LevelSelectMenu.OpenUpgradeShop), index);
        Text("Number", button, (index + 1).ToString());
        var stars = Go("Stars", button);
        for (int s = 1; s <= 3; s++) Image("Star" + s, stars.transform, "Star").gameObject.SetActive(false);
        return button.gameObject.AddComponent<LevelButton>().Set("_index", index).Set("_lockedButton", Sprite("LevelLocked"))
            .Set("_played", new ButtonSprites().Set("_normal", Sprite("LevelPlayed"))).Set("_current", new ButtonSprites().Set("_normal", Sprite("LevelCurrent")))
            .Set("_lockIcon", Image("Lock", button, "Lock").transform).Set("_stars", stars.transform).Set("_hobIcon", Image("HiddenObject", button));
    }

    /// <summary>A bare shop per restaurant, enough to open it; the shop's own contents come with its issue.</summary>
    private static UpgradeShopMenu UpgradeShop(Data data, int restaurant)
    {
        var menu = Menu<UpgradeShopMenu>($"UpgradeShopMenu{restaurant + 1}");
        Add<UpgradeManager>("UpgradeManager", menu).Set("_levelManager", data.LevelManager);
        Button("Back", menu, menu, nameof(UpgradeShopMenu.OnBackPressed));
        return menu.Set("_levelManager", data.LevelManager).Set("_content", Go("Content", menu).transform).Set("_upgradeSelectables", new UpgradeButtonUI[0])
            .Set("_playButton", Button("Play", menu, menu, nameof(UpgradeShopMenu.PlayLevel)).gameObject);
    }

    private static ComicsMenu Comics(Data data)
    {
        var menu = Menu<ComicsMenu>("ComicsMenu");
        return menu.Set("_comicsManager", data.ComicsManager).Set("_frame", Image("Frame", menu)).Set("_speaker", Text("Speaker", menu)).Set("_text", Text("Text", menu));
    }

    private static ComicsSelectMenu ComicsSelect(Data data)
    {
        var menu = Menu<ComicsSelectMenu>("ComicsSelectMenu");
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
