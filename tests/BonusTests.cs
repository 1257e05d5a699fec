/*
 * Drives the game as a child process through Game.Run and checks the printed scene lines for the
 * bonus features: help pages, the achievements board and its alert, soundtracks, wallpapers,
 * credits, the bonus unlock alert and the level cheat. The game receives scripted click, wait,
 * show and type commands. FromMainMenu starts from an empty home where Bob is made through NewBob.
 * Board and the later tests instead rewrite Bob's saved profile with Game.Played, so a run begins
 * from a prepared state. InOrder only needs each expected text to follow the previous match, so
 * other output may sit between them.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using static Game;

/// <summary>
/// Each fact makes its own Game, whose temporary home folder Dispose deletes, so no profile or
/// downloaded file carries from one test to another.
/// </summary>
public class BonusTests
{

    /// <summary>A new player's first Play: the start comic clicked through, level 1 begins.</summary>
    private static readonly string[] FirstPlay = { "click MainMenu/Play", "wait 1.5", "click ComicsMenu", "click ComicsMenu", "click ComicsMenu", "wait 2" };

    /// <summary>Level 1's dialogue, a pizza served to the first customer, the first red customer's tutorial clicked away, the level won.</summary>
    private static readonly string[] Won = { "click Skipper", "click Skipper", "click Dough", "wait 2", "click Oven", "wait 4", "click OvenStash", "wait 0.5",
        "click Table1", "wait 35", "click HUD/AdvanceMarker", "wait 40" };

    /// <summary>
    /// Listed in board order: index i is printed as Item{i+1}, so ACH_STARS is Item1 and
    /// ACH_ALL_HOBS is Item7.
    /// </summary>
    private static readonly string[] Keys = { "ACH_STARS", "HOB_1", "ACH_CUSTOMERS", "ACH_GREEN", "ACH_MONEY", "ACH_FINISH", "ACH_ALL_HOBS" };

    /// <summary>A new player Bob, then the commands from the main menu (with a Documents folder, as a user's home has).</summary>
    private static string FromMainMenu(Game game, params object[] commands)
    {
        // The soundtrack and wallpaper tests read their saved copies back from under this folder,
        // so it is made before the game starts.
        Directory.CreateDirectory(Path.Combine(game.Home, "Documents"));
        // Commands flattens everything into one list: NewBob's five steps, then the test's
        // commands with arrays such as FirstPlay spliced in, and quit last.
        return game.Run(Commands(NewBob, Commands(commands), "quit"));
    }

    /// <summary>Bob's saved profile as earlier play left it (the start comic seen), then his achievements board.</summary>
    private static string Board(Game game, Action<Profile> played, params string[] commands)
    {
        // Played first makes Bob with a run of its own if his profile file is missing. It then
        // marks the start comic seen, applies the test's changes and rewrites the file before this
        // run reads it.
        game.Played(played);
        // Opens with the same wait 10 as NewBob and goes Play, then Achievements. It prints the
        // whole board before the test's own commands and quit.
        return game.Run(Commands("wait 10", "click MainMenu/Play", "wait 1", "click RestaurantSelectMenu/Achievements", "wait 2", "show BlackboardMenu",
            commands, "quit"));
    }

    /// <summary>
    /// For example, Item(4, "ACH_MONEY", true) gives "BlackboardMenu(Clone)/Item5: &lt;ACH_MONEY
    /// chalk&gt;", and achieved false gives "empty" instead.
    /// </summary>
    private static string Item(int index, string key, bool achieved) => $"BlackboardMenu(Clone)/Item{index + 1}: <{key} {(achieved ? "chalk" : "empty")}>";

    [Fact]
    public void HelpPagesShowTheirSubheaderAndEntriesAndNextAndPrevGoRound()
    {
        using var game = new Game();
        string output = FromMainMenu(game, "click MainMenu/Options", "wait 1", "click MiscellaneousMenu/Help", "wait 1", "click HelpMenu/Customers",
            "wait 1", "show HelpViewMenu", "click HelpViewMenu/Next", "show HelpViewMenu", "click Next", "show Subheader", "click Next", "show Subheader",
            "click Next", "show Subheader", "click Prev", "show Subheader", "click HelpViewMenu/Back", "wait 1", "show HelpMenu/Other");

        // Next steps Customers, Cooking, Abilities, Other and wraps back to Customers. Prev from
        // Customers wraps to Other, and Back returns to the help menu.
        InOrder(output, "Scroll/Customers1/Picture: <HelpCustomers1>", "Customers1/Name: \"Customer\"",
            "Customers1/Text: \"Takes a seat, orders and pays when served.\"", "Customers2/Name: \"Mood\"", "Subheader: \"Customers\"",
            "Scroll/Cooking1/Picture: <HelpCooking1>", "Cooking1/Name: \"Containers\"", "Cooking2/Text: \"Put food in a machine and take it out when it is ready.\"",
            "Subheader: \"Cooking\"", "Subheader: \"Abilities\"", "Subheader: \"Other\"", "Subheader: \"Customers\"", "Subheader: \"Other\"",
            "HelpMenu(Clone)/Other: <Other> [button]");
        // Only one show prints a Customers page in full, so exactly one line may end with this
        // entry's name.
        Assert.Equal(1, output.Split('\n').Count(l => l.EndsWith("Customers1/Name: \"Customer\"")));
    }

    [Fact]
    public void BoardShowsEachAchievementByItsRuleAndAnItemOpensItsInfo()
    {
        using var game = new Game();
        string output = Board(game, p =>
        {
            // A value of 2 at restaurant 0, level 0 is enough here for ACH_STARS to show chalk,
            // while ACH_FINISH stays empty.
            p.SaveLevelData(0, 0, 2);
            // HOB_1 at 0.5 is the value a found hidden object saves in InLevelTests. Both its item
            // and ACH_ALL_HOBS show chalk.
            p.SavePersistentData("HOB_1", 0.5f);
            // Stored under the achievement's own key, which the board shows as chalk.
            p.SavePersistentData("ACH_MONEY", 1);
        }, "click BlackboardMenu/Item2", "wait 1", "show HiddenObjectInfoMenu", "click HiddenObjectInfoMenu/Back", "wait 1",
            "click BlackboardMenu/Item6", "wait 1", "show HiddenObjectInfoMenu");

        // The board prints Back between Item5 and Item6, so the expected order includes it there.
        // Item2 opens the spoon info and Item6 the chef info.
        InOrder(output, Item(0, "ACH_STARS", true), Item(1, "HOB_1", true), Item(2, "ACH_CUSTOMERS", false), Item(3, "ACH_GREEN", false),
            Item(4, "ACH_MONEY", true), "BlackboardMenu(Clone)/Back: <Back> [button]", Item(5, "ACH_FINISH", false), Item(6, "ACH_ALL_HOBS", true),
            "HiddenObjectInfoMenu(Clone)/Header: \"Golden spoon\"", "Info: \"Found the golden spoon hidden in a level.\"", "Picture: <HOB_1 picture>",
            "HiddenObjectInfoMenu(Clone)/Header: \"Master chef\"", "Info: \"Finish every level.\"");
        // Only HOB_1's info has a Picture line, and Item6's info prints none.
        Assert.Single(output.Split('\n'), l => l.Contains("HiddenObjectInfoMenu(Clone)/Picture"));
    }

    [Fact]
    public void ALevelThatEarnsANewAchievementShowsTheAlertAndOpeningTheBoardClearsIt()
    {
        using var game = new Game();
        // FirstPlay and Won take a new player through level 1 to a win. Back then reaches
        // restaurant select, where the Achievements button is shown before and after a visit to
        // the board.
        string output = FromMainMenu(game, FirstPlay, Won, "click LevelEndMenu/Back", "wait 2", "show RestaurantSelectMenu/Achievements",
            "click RestaurantSelectMenu/Achievements", "wait 2", "show BlackboardMenu/Item3", "click BlackboardMenu/Back", "wait 1",
            "show RestaurantSelectMenu/Achievements");

        InOrder(output, "Achievements/AchievementAlert: <AchievementAlert>", "Item3: <ACH_CUSTOMERS chalk>", "RestaurantSelectMenu(Clone)/Achievements: <Achievements>");
        // The search starts at the first chalk line, after the alert seen earlier. No alert past
        // that point shows that opening the board cleared it.
        Assert.DoesNotContain("AchievementAlert", output.Substring(output.IndexOf("ACH_CUSTOMERS chalk")));
    }

    [Fact]
    public void ALevelThatEarnsNothingNewShowsNoAlert()
    {
        using var game = new Game();
        // The second win replays the same level and earns nothing the first win did not.
        string output = FromMainMenu(game, FirstPlay, Won, "click LevelEndMenu/Restart", "wait 2", Won, "click LevelEndMenu/Back", "wait 2",
            "show RestaurantSelectMenu/Achievements");

        Assert.Contains("RestaurantSelectMenu(Clone)/Achievements: <Achievements> [button]", output);
        // The first win's ACH_CUSTOMERS was never opened on the board, yet no alert is printed
        // after the second win.
        Assert.DoesNotContain("AchievementAlert", output);
    }

    [Fact]
    public void PlayingATrackSwitchesTheMusicAgainBringsBackTheMainTrackAndSaveCopiesIt()
    {
        using var game = new Game();
        string output = FromMainMenu(game, "click MainMenu/Options", "wait 1", "click MiscellaneousMenu/Bonuses", "wait 1", "click BonusMenu/Soundtracks",
            "wait 1", "click Play2", "wait 0.1", "show SoundtracksMenu", "show MusicManager", "click Play2", "wait 0.1", "show Play2", "show MusicManager",
            "click Save1", "wait 1", "show DownloadPromptMenu/Text", "click DownloadPromptMenu/Yes", "wait 1", "show DownloadPromptMenu");

        // Run points HOME at Home, so the saved track is looked for under Documents there.
        string folder = Path.Combine(game.Home, "Documents", "Belmeras Pizza Story", "Soundtrack");
        // While restaurant2 plays, Play2 reads Pause and Play1 stays Play. A second click turns it
        // back and the menu track returns. The prompt gives the full saved path, and after Yes the
        // prompt is not found.
        InOrder(output, "Play1: <Play> [button]", "Play2: <Pause> [button]", "MusicManager/Music: playing restaurant2", "Play2: <Play> [button]",
            "MusicManager/Music: playing menu", $"DownloadPromptMenu(Clone)/Text: \"Saved to {folder}/restaurant1.mp3\"", "not found: DownloadPromptMenu");
        // The saved file must equal, byte for byte, the StreamingAssets copy beside the program.
        Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "Soundtrack", "restaurant1.mp3")),
            File.ReadAllBytes(Path.Combine(folder, "restaurant1.mp3")));
    }

    [Fact]
    public void WallpaperOpensInPreviewWrapsRoundAndDownloadsTheOneOfTheLanguage()
    {
        using var game = new Game();
        // The route into the wallpaper menu, used again after the language change.
        string[] wallpapers = { "click MainMenu/Options", "wait 1", "click MiscellaneousMenu/Bonuses", "wait 1", "click BonusMenu/Wallpapers", "wait 2" };
        // Next from Wallpaper2 shows Wallpaper1 and Prev returns to Wallpaper2. After switching to
        // Russian, Wallpaper1 shows its ru image and is downloaded.
        string output = FromMainMenu(game, wallpapers, "click WallpaperMenu/Wallpaper2", "wait 1", "show Wallpaper", "click Next", "show Wallpaper",
            "click Prev", "show Wallpaper", "click Download", "wait 1", "click DownloadPromptMenu/Yes", "wait 1",
            "click WallpaperDownloadMenu/Back", "click WallpaperMenu/Back", "wait 2", "click BonusMenu/Back", "click MiscellaneousMenu/Back", "wait 1",
            "click MainMenu/Language", "wait 1", "click LanguageSelectMenu/Russian", "wait 2", wallpapers, "click WallpaperMenu/Wallpaper1", "wait 1",
            "show Wallpaper", "click Download", "wait 1", "click DownloadPromptMenu/Yes", "wait 1");

        string folder = Path.Combine(game.Home, "Documents", "Belmeras Pizza Story", "Wallpapers");
        InOrder(output, "Wallpaper: <Wallpaper2>", "Wallpaper: <Wallpaper1>", "Wallpaper: <Wallpaper2>", "Wallpaper: <Wallpaper1 ru>");
        string source = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "Wallpapers");
        Assert.Equal(File.ReadAllBytes(Path.Combine(source, "Wallpaper2.png")), File.ReadAllBytes(Path.Combine(folder, "Wallpaper2.png")));
        Assert.Equal(File.ReadAllBytes(Path.Combine(source, "Russian", "Wallpaper1.png")), File.ReadAllBytes(Path.Combine(folder, "Russian", "Wallpaper1.png")));
        // GetFiles lists only the top folder. Wallpaper2.png is there and the Russian copy sits in
        // its own subfolder, so exactly one file is found.
        Assert.Single(Directory.GetFiles(folder));
    }

    [Fact]
    public void CreditsOpenBehindTheLoaderAndBackReturns()
    {
        using var game = new Game();
        // The first two shows come before any wait and catch the loader up while the credits
        // already exist. After wait 2 the loader is gone.
        string output = FromMainMenu(game, "click MainMenu/Options", "wait 1", "click MiscellaneousMenu/Authors", "show Loader", "show CreditsMenu",
            "wait 2", "show Loader", "click CreditsMenu/Back", "wait 1", "show CreditsMenu", "show MiscellaneousMenu/Authors");

        InOrder(output, "Loader/LoadingText: \"Loading...\"", "CreditsMenu(Clone)/Authors: <Credits>", "not found: Loader", "not found: CreditsMenu",
            "MiscellaneousMenu(Clone)/Authors: <Authors> [button]");
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void EachRuleAchievesAtItsRequirementAndNotBelow(bool reached)
    {
        using var game = new Game();
        // more is 1 only when reached, putting each counter one past the value used for the
        // unreached case.
        int more = reached ? 1 : 0;
        string output = Board(game, p =>
        {
            // All 48 levels, four restaurants by twelve, get 0 when reached and -1 when not. The
            // lines below then override two of them.
            for (int r = 0; r < 4; r++) for (int l = 0; l < 12; l++) p.SaveLevelData(r, l, reached ? 0 : -1);
            // 2 when reached against 1 when not. Restaurant 1's level 0 below stays at 2 either
            // way.
            p.SaveLevelData(0, 0, reached ? 2 : 1);
            p.SaveLevelData(1, 0, 2);
            // HOB_1 found (1) or not (0), which the hidden object item and ACH_ALL_HOBS follow.
            p.SavePersistentData("HOB_1", reached ? 1 : 0);
            p.SavePersistentData("cust_serv", more);
            // With more at 1 the green count is 5 and the balance below is 100. At 0 they are 4
            // and 99, one short.
            p.SavePersistentData("cust_serv_green", 4 + more);
            p.SavePersistentData("Balance", 99 + more);
        });

        // For example, index 3 gives "Item4: <ACH_GREEN chalk>" when reached and "<ACH_GREEN
        // empty>" when not.
        InOrder(output, Keys.Select((key, i) => Item(i, key, reached)).ToArray());
    }

    [Fact]
    public void BonusUnlockAlertShowsOnceWhenTheFourthRestaurantIsAvailableAndAClickHidesIt()
    {
        using var game = new Game();
        // Four restaurants are open and the current one is 2, so one Next on restaurant select
        // moves to the next restaurant.
        game.Played(profile =>
        {
            profile.SavePersistentData("available_restaurants", 4);
            profile.SavePersistentData("current_restaurant", 2);
        });
        string[] fourth = { "wait 10", "click MainMenu/Play", "wait 1", "click Next", "wait 2" };
        string output = game.Run(Commands(fourth, "show BonusUnlockAlert", "show BonusContentPanel", "click BonusUnlockAlert", "show BonusUnlockAlert", "quit"));
        // A second process on the same profile goes back and forward again. The alert stays away,
        // so having shown it once outlives the restart.
        string again = game.Run(Commands(fourth, "click Prev", "wait 2", "click Next", "wait 2", "show BonusUnlockAlert", "quit"));

        InOrder(output, "BonusUnlockAlert: <BonusUnlocked>", "not found: BonusContentPanel");
        // Splitting on the tag leaves one piece per occurrence, so a single piece means the alert
        // printed once and the show after the click found nothing.
        Assert.Single(output.Split("<BonusUnlocked>").Skip(1));
        Assert.DoesNotContain("<BonusUnlocked>", again);
    }

    [Fact]
    public void CheatsUnlockTheNextLevelInTheLevelSelect()
    {
        using var game = new Game();
        // No changes: Bob exists with only the start comic seen.
        game.Played();
        string output = game.Run("wait 10", "click MainMenu/Play", "wait 1", "show LevelSelectMenu1/Level2", "click Cheats/UnlockLevel", "show LevelSelectMenu1/Level2", "quit");

        // Level2 is locked and disabled before the cheat, and current and clickable after it.
        InOrder(output, "Level2: <LevelLocked> [button disabled]", "Level2: <LevelCurrent> [button]");
        // current_level holds the level number minus one, as InLevelTests saves it, so 1 stands
        // for Level2. It is read after the process has quit.
        Assert.Equal(1, game.Saved().GetPersistentData("current_level"));
    }
}
