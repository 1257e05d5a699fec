/*
 * Builds the single Data object that the main scene and the menus draw from, and keeps it as
 * Current. Create first fills the shared fields: music clips, upgrade tables, Blackboard, managers
 * and language icons. It then runs the level, restaurant and bonus builders in that order. The
 * level builder also builds the kitchen, which fills the upgrade tables created here.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Build;

/// <summary>The assets the editor would hold: ScriptableObjects, clips and sprites, with the least data every job needs.</summary>
public partial class Data
{
    public const int Restaurants = 4;

    public static Data Current { get; private set; }

    public List<AudioClip> Music;
    public List<RestaurantUpgradeTable> UpgradeTables;
    public Blackboard Blackboard;
    public LevelManager LevelManager;
    public ComicsManager ComicsManager;
    public LanguageIcons LanguageIcons;

    /// <summary>
    /// One channel at 1000 samples per second, so seconds*1000 samples make a clip of that length.
    /// For example, 120 s gives 120000 samples.
    /// </summary>
    public static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    public static Data Create()
    {
        // Current is set before any partial builder runs.
        var data = Current = new Data();
        data.Music = new[] { "menu", "restaurant1", "restaurant2", "restaurant3", "restaurant4" }.Select(n => Clip(n, 120f)).ToList();
        data.UpgradeTables = Enumerable.Range(1, Restaurants).Select(i => Asset<RestaurantUpgradeTable>($"Restaurant{i} upgrades")).ToList();
        // Starts empty; CreateBonus later replaces it with the achievements.
        data.Blackboard = Asset<Blackboard>("Blackboard").Set("_descriptions", new AchievementDescription[0]);
        // LevelManager holds the same list whose tables the kitchen builder fills in later.
        data.LevelManager = Asset<LevelManager>("LevelManager").Set("_upgradeTables", data.UpgradeTables);
        data.ComicsManager = Asset<ComicsManager>("ComicsManager").Set("_levelManager", data.LevelManager).Set("_comics", new List<ComicsSO>());
        data.LanguageIcons = Asset<LanguageIcons>("LanguageIcons").Set("_icons", new[] { SystemLanguage.English, SystemLanguage.Russian }.Select(Icon).ToList());
        data.CreateLevels();
        data.CreateRestaurants();
        data.CreateBonus();
        return data;
    }

    /// <summary>Level configs and what a level needs (Levels.cs, RestaurantScene.cs).</summary>
    partial void CreateLevels();

    /// <summary>Restaurant and level select, comics (Restaurants.cs).</summary>
    partial void CreateRestaurants();

    /// <summary>Help, achievements, bonus content, credits (Bonus.cs).</summary>
    partial void CreateBonus();

    /// <summary>
    /// English gives the sprites EnglishFlag, EnglishFlagHover and EnglishFlagPressed.
    /// </summary>
    private static LanguageIcons.LanguageIcon Icon(SystemLanguage language) => new LanguageIcons.LanguageIcon()
        .Set("_language", language).Set("_btnNormal", Sprite(language + "Flag")).Set("_btnHover", Sprite(language + "FlagHover"))
        .Set("_btnPressed", Sprite(language + "FlagPressed"));
}
