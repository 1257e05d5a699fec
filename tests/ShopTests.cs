/*
 * Plays a new player's first level through a scripted Game session, then drives the upgrade shop,
 * the level brief and the shop tutorial, asserting on the text dump that the show commands print.
 * Each test builds its own Game and runs Won plus its commands through Run. Some tests call
 * game.Run again on the same Game to check what a second session keeps, and read game.Saved() for
 * the stored profile. Assertions cut the dump at the first or last occurrence of a marker so that
 * states before and after a click can be told apart.
 */
using System;
using System.Linq;
using Xunit;
using static Game;

public class ShopTests
{
    /// <summary>A new player's first Play: the start comic, then level 1 won with one pizza (24 coins), back at the level select.</summary>
    private static readonly string[] Won =
    {
        "wait 10", "type NameField Bob", "click NewPlayerMenu/OK", "click DifficultyMenu/OK", "click MainMenu/Play", "wait 1.5",
        "click ComicsMenu", "click ComicsMenu", "click ComicsMenu", "wait 2", "click Skipper", "click Skipper",
        "click Dough", "wait 2", "click Oven", "wait 4", "click OvenStash", "wait 0.5", "click Table1", "wait 35", "click HUD/AdvanceMarker", "wait 40", "click LevelEndMenu/Back", "wait 2",
    };

    /// <summary>
    /// Appends "quit" after the test's commands so every session ends, and returns all of the
    /// session's output as one string.
    /// </summary>
    private static string Run(Game game, params string[] commands) => game.Run(Won.Concat(commands).Append("quit").ToArray());


    [Fact]
    public void ShopListsTheMachinesTheLevelAllowsWithTheFirstSelectedHoverShowsTheNextTierAndInteriorListsItsOwn()
    {
        using var game = new Game();
        string all = Run(game, "click Level2", "wait 1", "show UpgradeShopMenu1", "hover Values", "show Values",
            "click Upgrade5", "click UpgradeShopMenu1/Interior", "show UpgradeShopMenu1/Content");
        // The last "Content/Upgrade1:" comes from the final show after Interior is clicked, so the
        // text before it covers the machine list and the text from it covers the interior list.
        int interior = all.LastIndexOf("Content/Upgrade1:");
        string output = all.Substring(0, interior);

        Assert.Contains("Content/Upgrade1: <UpgradeSelected> [button]", output);
        Assert.Contains("Upgrade1/Name: \"Oven\"\nCanvas/MenuManager/UpgradeShopMenu1(Clone)/Upgrades/Content/Upgrade1/Tier1: <TierBought>", output);
        Assert.Contains("Upgrade1/Tier2: <TierOpen>", output);
        Assert.Contains("Upgrade5/Name: \"Cutting board\"", output);
        Assert.DoesNotContain("Upgrade6", output);
        Assert.Contains("UpgradeShopMenu1(Clone)/Picture: <OvenTier0>", output);
        Assert.Contains("Balance: \"<sprite=\"coinwindow\" index=0>  24\"", output);
        // The last Value1/Description starts the dump printed after the hover, so the first value
        // reads 3 before the hover and 2 after it.
        int hover = output.LastIndexOf("Value1/Description");
        Assert.Contains("Value1/Value: \"3\"", output.Substring(0, hover));
        Assert.Contains("Value1/Value: \"2\"", output.Substring(hover));
        Assert.Contains("Value2/Value: \"2\"", output.Substring(hover));
        // The interior list is expected to start with Tables as its selected first entry.
        Assert.StartsWith("Content/Upgrade1: <UpgradeSelected> [button]\nCanvas/MenuManager/UpgradeShopMenu1(Clone)/Upgrades/Content/Upgrade1/Name: \"Tables\"",
            all.Substring(interior));
    }

    [Fact]
    public void BuyingRaisesTheTierTakesThePriceAndSavesUntilMaxedOrTooDear()
    {
        using var game = new Game();
        // Buys the selected oven, then tries Upgrade2 with the coins left over.
        string output = Run(game, "click Level2", "wait 1", "click UpgradeShopMenu1/Buy", "wait 1", "show UpgradeShopMenu1/Balance",
            "show UpgradeShopMenu1/Cost", "show UpgradeShopMenu1/Buy", "click Upgrade2", "click UpgradeShopMenu1/Buy", "show UpgradeShopMenu1/Cost");
        var profile = game.Saved();

        // 24 coins from Won minus one purchase leave 4, so the oven took 20.
        Assert.Contains("Balance: \"<sprite=\"coinwindow\" index=0>  4\"", output);
        Assert.Contains("Cost: \"Fully upgraded\"", output);
        Assert.Contains("UpgradeShopMenu1(Clone)/Buy: <Buy> [button disabled]", output);
        // The red price of 20 against a balance of 4 is the too-dear case, and that second Buy
        // must change nothing.
        Assert.Contains("Cost: \"Price <sprite=\"coinwindow\" index=0><color=#d00000> 20\"", output);
        // The tuple compares all three stored values at once: oven 1, cheese still 0 because the
        // second purchase failed, balance 4.
        Assert.Equal((1f, 0f, 4f), (profile.GetPersistentData("CookingMachinery_oven_cookingTime_numOfStashes_numOfInstances").Value,
            profile.GetPersistentData("ImmediateMachinery_cheese_cooldownTime").Value, profile.GetPersistentData("Balance").Value));
    }

    [Fact]
    public void LevelBriefShowsTheLevelAndPlaysItWithTheBoughtOven()
    {
        using var game = new Game();
        // Opens the brief from the shop, goes back to the shop and returns, then cooks with the
        // bought oven and reads the stash after 2.5 s rather than the 4 s used in Won.
        string output = Run(game, "click Level1", "wait 1", "click UpgradeShopMenu1/Buy", "click UpgradeShopMenu1/Play", "wait 1", "show LevelBriefMenu",
            "click LevelBriefMenu/Shop", "wait 1", "show UpgradeShopMenu1/Play", "click UpgradeShopMenu1/Play", "wait 1",
            "click LevelBriefMenu/Play", "wait 2.5", "show HUD/LevelNumber", "click Skipper", "click Skipper",
            "click Dough", "wait 2", "click Oven", "wait 2.5", "show OvenStash");

        // The 24 coins from Won meet Star1's requirement of 20, while Star2 stays empty.
        Assert.Contains("LevelBriefMenu(Clone)/Star1: <StarScored>\nCanvas/MenuManager/LevelBriefMenu(Clone)/Star1/Requirement: \"20\"", output);
        Assert.Contains("LevelBriefMenu(Clone)/Star2: <StarEmpty>", output);
        Assert.Contains("LevelBriefMenu(Clone)/Header: \"Level 1\"", output);
        Assert.Contains("Target: \"Target: <sprite=\"coin\" index=0> 60\"", output);
        Assert.Contains("LevelBriefMenu(Clone)/Shop: <Shop> [button]", output);
        Assert.Contains("UpgradeShopMenu1(Clone)/Play: <Play> [button]", output);
        Assert.Contains("HUD/LevelNumber: \"1\"", output);
        Assert.Contains("OvenStash/Food: <Pizza>", output);
    }

    [Fact]
    public void LevelBriefHidesTheShopForAProfileWithNoLevelPlayed()
    {
        using var game = new Game();
        game.Played();
        // Calls game.Run directly rather than Run, so Won is not prepended and no level is played
        // before the brief opens.
        string output = game.Run("wait 10", "click MainMenu/Play", "wait 1", "click LevelSelectMenu1/Level1", "wait 1", "click UpgradeShopMenu1/Play", "wait 1",
            "show LevelBriefMenu", "quit");

        Assert.Contains("LevelBriefMenu(Clone)/Play: <Play> [button]", output);
        Assert.DoesNotContain("LevelBriefMenu(Clone)/Shop", output);
    }

    [Fact]
    public void ShopTutorialGuidesThroughTheButtonsOnce()
    {
        using var game = new Game();
        string output = Run(game, "show ShopTutorial", "click AdvanceMarker", "wait 1", "show ShopTutorial", "show UpgradeShopMenu1/Machinery",
            "click AdvanceMarker", "wait 1", "show ShopTutorial", "click Blocker", "wait 1", "show ShopTutorial");
        // Every ShopTutorial dump that still has its blocker adds one part, so 4 parts mean three
        // tutorial steps and nothing after Blocker is clicked.
        string[] steps = output.Split("Blocker: <Blocker>", StringSplitOptions.None);

        Assert.Equal(4, steps.Length);
        Assert.Contains("InfoTop/Text: \"Spend your coins in the shop!\"", steps[1]);
        Assert.Contains("InfoBottom/Text: \"Machines make food faster.\"", steps[2]);
        Assert.Contains("InfoBottom/Text: \"Buy an upgrade when you have enough coins.\"", steps[3]);
        Assert.Contains("AdvanceMarker: <AdvanceMarker>", steps[3]);
        // Completion is stored on the level-score entry for restaurant 0, level 0.
        Assert.True(game.Saved().LevelScoreDataCollection.Single(l => l.Restaurant == 0 && l.Level == 0).TutorialCompleted);

        // A second session on the same Game loses level 1 on purpose by waiting without serving,
        // then returns to the shop, where the tutorial must not appear again.
        string closed = game.Run("wait 10", "click MainMenu/Play", "wait 1.5", "click Level1", "wait 1", "click UpgradeShopMenu1/Play", "wait 1",
            "click LevelBriefMenu/Play", "wait 2.5", "click Skipper", "click Skipper", "wait 80", "click LevelEndMenu/Back", "wait 2", "show ShopTutorial", "quit");

        Assert.DoesNotContain("Blocker", closed);
    }

    [Fact]
    public void ClosingTheShopEndsItsTutorialAndTheNextWinStartsItOver()
    {
        using var game = new Game();
        string output = Run(game, "click AdvanceMarker", "wait 1", "show ShopTutorial/Blocker", "click UpgradeShopMenu1/Back", "wait 1",
            "show UpgradeShopMenu1", "show ShopTutorial");
        // A second session wins level 1 again with one pizza, so the tutorial starts over from its
        // first step.
        string again = game.Run("wait 10", "click MainMenu/Play", "wait 1.5", "click Level1", "wait 1", "click UpgradeShopMenu1/Play", "wait 1",
            "click LevelBriefMenu/Play", "wait 2.5", "click Skipper", "click Skipper", "click Dough", "wait 2", "click Oven", "wait 4", "click OvenStash",
            "wait 0.5", "click Table1", "wait 75", "click LevelEndMenu/Back", "wait 2", "click AdvanceMarker", "wait 1", "show ShopTutorial", "quit");

        Assert.Contains("ShopTutorial/Blocker: <Blocker>", output);
        // After Back, "show UpgradeShopMenu1" prints "not found", and no tutorial line may follow
        // it.
        Assert.DoesNotContain("ShopTutorial/", output.Substring(output.IndexOf("not found: UpgradeShopMenu1")));
        Assert.Contains("InfoBottom/Text: \"Machines make food faster.\"", again);
        // The tutorial is only advanced once in this session, so its later step must not show.
        Assert.DoesNotContain("Buy an upgrade", again);
    }
}
