/*
 * Checks the restaurant and level selection screens, the comics around them, and the saved
 * progress they read and write. Returning hands Played an edit of the saved profile, or null, and
 * then runs from Play on the main menu. A test can start from chosen progress that way. Restaurant
 * and level numbers are zero-based in saved data and one-based in printed names: current_level 2
 * shows as Level3, and current_restaurant 1 as restaurant 2.
 */
using System;
using System.Linq;
using Xunit;
using static Game;

public class RestaurantSelectTests
{
    /// <summary>Bob's saved profile as earlier play left it, then the commands, from Play.</summary>
    private static string Returning(Game game, Action<Profile> played, params string[] commands)
    {
        game.Played(played);
        return game.Run(Commands("wait 10", "click MainMenu/Play", "wait 1", commands, "quit"));
    }

    [Fact]
    public void RestaurantSelectShowsLevelOneCurrentTheOthersLockedAndBackReturnsToTheMainMenu()
    {
        using var game = new Game();
        // Back returns to the main menu with Play enabled. The 36 in the counter is 12 levels
        // times 3 stars.
        string output = Returning(game, null, "show", "click RestaurantSelectMenu/Back", "wait 1", "show RestaurantSelectMenu", "show MainMenu/Play");

        InOrder(output, "RestaurantSelectMenu(Clone)/Background: <Restaurant1Background>", "RestaurantSelectMenu(Clone)/Shop: <Shop> [button disabled]",
            "LevelSelectMenu1(Clone)/Level1: <LevelCurrent> [button]", "LevelSelectMenu1(Clone)/Level1/Number: \"1\"",
            "LevelSelectMenu1(Clone)/Level2: <LevelLocked> [button disabled]", "LevelSelectMenu1(Clone)/Level12/Lock: <Lock>",
            "LevelSelectMenu1(Clone)/StarCounter: \"0 / 36\"", "not found: RestaurantSelectMenu", "MainMenu(Clone)/Play: <Play> [button]");
        Assert.DoesNotContain("ComicsMenu", output);
    }

    [Fact]
    public void NextAndPrevGoRoundTheRestaurantsShowingTheirLevelsAndBackgroundAndSaveTheCurrentOne()
    {
        using var game = new Game();
        // Prev from restaurant 1 wraps round to restaurant 4, which shows a bonus panel that
        // restaurant 1 lacks. Two Nexts then reach restaurant 2, and its index 1 is saved.
        string output = Returning(game, null, "click Prev", "wait 1", "show RestaurantSelectMenu", "show LevelSelectMenu4/Level1",
            "click Next", "wait 1", "show Background", "show BonusContentPanel", "click Next", "wait 1", "show Background", "show LevelSelectMenu2/Level1");

        InOrder(output, "RestaurantSelectMenu(Clone)/Background: <Restaurant4Background>",
            "RestaurantSelectMenu(Clone)/BonusContentPanel/Header: \"Bonus content", "LevelSelectMenu4(Clone)/Level1: <LevelLocked> [button disabled]",
            "Background: <Restaurant1Background>", "not found: BonusContentPanel",
            "Background: <Restaurant2Background>", "LevelSelectMenu2(Clone)/Level1: <LevelLocked> [button disabled]");
        Assert.Equal(1, game.Saved().GetPersistentData("current_restaurant"));
    }

    [Fact]
    public void FirstPlayShowsTheStartComicOverTheRestaurantMenuAndItsEndStartsLevelOne()
    {
        using var game = new Game();
        // Clicks step the comic: a second speaker on frame 1, then frame 2, then it closes behind
        // the loader. Within 2 s the music changes from menu to restaurant1.
        string output = game.Run(Commands(NewBob, "click MainMenu/Play", "wait 2", "show", "click ComicsMenu", "show ComicsMenu",
            "click ComicsMenu/Frame", "show ComicsMenu", "click ComicsMenu", "show ComicsMenu", "show GameplayMenu", "show Loader", "wait 0.1",
            "show MusicManager", "wait 2", "show MusicManager", "quit"));

        InOrder(output, "ComicsMenu(Clone)/Frame: <StartComicFrame1>",
            "ComicsMenu(Clone)/Speaker: \"Belmera\"", "ComicsMenu(Clone)/Text: \"At last, my own pizzeria!\"",
            "ComicsMenu(Clone)/Frame: <StartComicFrame1>", "ComicsMenu(Clone)/Speaker: \"Scott\"",
            "ComicsMenu(Clone)/Frame: <StartComicFrame2>", "ComicsMenu(Clone)/Speaker: \"Belmera\"", "ComicsMenu(Clone)/Text: \"Then let's start baking!\"",
            "not found: ComicsMenu", "Loader/LoadingText: \"Loading...\"", "MusicManager/Music: playing menu", "MusicManager/Music: playing restaurant1");
        Assert.DoesNotContain("not found: GameplayMenu", output);
    }

    [Fact]
    public void ComicsSelectOpensBehindTheLoaderWithTheSeenComicsEnabledAndAReplayKeepsTheRestaurant()
    {
        using var game = new Game();
        // Comics opens its list behind the loader, with the seen start comic enabled and
        // restaurant 1's locked. Replaying and going back leaves current_restaurant at 0.
        string output = Returning(game, null, "click Comics", "show Loader", "wait 2", "show ComicsSelectMenu", "click ComicsSelectMenu/StartComic",
            "wait 2", "show ComicsMenu", "click ComicsMenu", "click ComicsMenu", "click ComicsMenu", "wait 1", "show ComicsMenu",
            "click ComicsSelectMenu/Back", "wait 2", "show RestaurantSelectMenu/Background");

        InOrder(output, "Loader/LoadingText: \"Loading...\"", "ComicsSelectMenu(Clone)/StartComic: <StartComic> [button]",
            "ComicsSelectMenu(Clone)/Restaurant1Comic: <ComicLocked> [button disabled]", "ComicsMenu(Clone)/Frame: <StartComicFrame1>",
            "not found: ComicsMenu", "Background: <Restaurant1Background>");
        Assert.Equal(0, game.Saved().GetPersistentData("current_restaurant"));
    }

    [Fact]
    public void PlayedLevelsShowTheirStarsTheCounterSumsThemAndTheShopOpensOnceLevelOneIsPlayedAlsoAfterLeavingOnALockedRestaurant()
    {
        using var game = new Game();
        // A saved 2 shows Star3 and a saved 0 only Star1, so the counter reads 3 + 1 = 4.
        // current_level 2 makes Level3 current. The checks hold after going Next to the locked
        // restaurant 2, leaving and pressing Play again.
        string output = Returning(game, p =>
        {
            p.SaveLevelData(0, 0, 2);
            p.SaveLevelData(0, 1, 0);
            p.SavePersistentData("current_level", 2);
        }, "click Next", "wait 1", "click RestaurantSelectMenu/Back", "wait 1", "click MainMenu/Play", "wait 1", "show");

        InOrder(output, "RestaurantSelectMenu(Clone)/Shop: <Shop> [button]", "Level1: <LevelPlayed> [button]", "Level1/Stars/Star3: <Star>",
            "Level2: <LevelPlayed> [button]", "Level2/Stars/Star1: <Star>", "Level3: <LevelCurrent> [button]", "Level4: <LevelLocked> [button disabled]",
            "StarCounter: \"4 / 36\"");
        Assert.DoesNotContain("Level2/Stars/Star2", output);
    }

    [Fact]
    public void TheCurrentLevelIsEnabledOnlyInItsRestaurantAndTheCounterCountsTheShownRestaurant()
    {
        using var game = new Game();
        // current_level counts across restaurants. Indices 0–11 are restaurant 1, so 13 is
        // restaurant 2's Level2. Restaurant 2 then shows 1 + 1 = 2 stars, and restaurant 1's
        // twelve one-star levels show 12.
        string output = Returning(game, p =>
        {
            for (int level = 0; level < 12; level++) p.SaveLevelData(0, level, 0);
            p.SaveLevelData(1, 0, 1);
            p.SavePersistentData("available_restaurants", 2);
            p.SavePersistentData("current_restaurant", 1);
            p.SavePersistentData("current_level", 13);
        }, "show", "click Prev", "wait 1", "show");

        InOrder(output, "Background: <Restaurant2Background>", "Shop: <Shop> [button]", "LevelSelectMenu2(Clone)/Level1: <LevelPlayed> [button]",
            "LevelSelectMenu2(Clone)/Level2: <LevelCurrent> [button]", "LevelSelectMenu2(Clone)/Level3: <LevelLocked> [button disabled]",
            "StarCounter: \"2 / 36\"", "Background: <Restaurant1Background>", "LevelSelectMenu1(Clone)/Level12: <LevelPlayed> [button]",
            "StarCounter: \"12 / 36\"");
        Assert.DoesNotContain("LevelSelectMenu1(Clone)/Level2: <LevelCurrent>", output);
    }

    [Fact]
    public void TheStartComicShowsOncePerProfile()
    {
        using var game = new Game();
        string first = game.Run(Commands(NewBob, "click MainMenu/Play", "wait 1", "show ComicsMenu/Frame", "quit"));
        // The second run makes no player and so reuses the first run's profile. Its start comic,
        // marked StartComic 1, is skipped.
        string second = game.Run("wait 10", "click MainMenu/Play", "wait 1", "show ComicsMenu", "show LevelSelectMenu1/Level1", "quit");

        Assert.Contains("ComicsMenu(Clone)/Frame: <StartComicFrame1>", first);
        InOrder(second, "not found: ComicsMenu", "Level1: <LevelCurrent> [button]");
        Assert.Equal(1, game.Saved().GetPersistentData("StartComic"));
    }

    [Fact]
    public void LeavingLevelOneAfterTheStartComicShowsNoComicAndReturnsToTheLevelSelect()
    {
        using var game = new Game();
        string output = game.Run(Commands(NewBob, "click MainMenu/Play", "wait 2", "click ComicsMenu", "click ComicsMenu", "click ComicsMenu", "wait 3",
            "click HUD/Pause", "wait 1", "click PauseMenu/LevelSelect", "wait 1", "click PromptMenu/Yes", "wait 3", "show ComicsMenu",
            "show LevelSelectMenu1/Level1", "quit"));

        InOrder(output, "not found: ComicsMenu", "LevelSelectMenu1(Clone)/Level1: <LevelCurrent> [button]");
    }

    [Fact]
    public void TheComicSetAfterAFinishedLevelPlaysOnceAndItsEndMovesToTheNextRestaurant()
    {
        using var game = new Game();
        // current_level 11 makes Level12, restaurant 1's last level, current, and tutorial 0
        // switches the tutorial off.
        game.Played(profile =>
        {
            profile.SavePersistentData("current_level", 11);
            profile.SavePersistentData("tutorial", 0);
        });
        string[] level12 = { "click Level12", "wait 1", "click UpgradeShopMenu1/Play", "wait 1", "click LevelBriefMenu/Play", "wait 3" };
        // After one pizza and 110 s the level ends. Back plays restaurant 1's comic, and its end
        // opens restaurant 2 with Level1 current.
        string output = game.Run(Commands("wait 10", "click MainMenu/Play", "wait 1", level12, "click Dough", "wait 2", "click Oven", "wait 4",
            "click OvenStash", "wait 0.5", "click Table1", "wait 110", "click LevelEndMenu/Back", "wait 3", "show ComicsMenu", "click ComicsMenu", "wait 3",
            "show RestaurantSelectMenu/Background", "show LevelSelectMenu2/Level1", "quit"));
        // Prev is needed because the select now opens at restaurant 2. Finishing level 12 a second
        // time shows no comic.
        string again = game.Run(Commands("wait 10", "click MainMenu/Play", "wait 1", "click Prev", "wait 2", level12, "wait 110", "click LevelEndMenu/Back",
            "wait 3", "show ComicsMenu", "quit"));

        InOrder(output, "ComicsMenu(Clone)/Frame: <Restaurant1ComicFrame1>", "ComicsMenu(Clone)/Text: \"The first restaurant runs well. Time for the next one!\"",
            "Background: <Restaurant2Background>", "LevelSelectMenu2(Clone)/Level1: <LevelCurrent> [button]");
        Assert.Contains("not found: ComicsMenu", again);
    }
}
