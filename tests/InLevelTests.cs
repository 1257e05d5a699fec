/*
 * Plays single levels of restaurant 1 in a child game process and checks the printed scene state.
 * The checks cover customer behaviours, abilities, the music box, order tooltips, queued walks,
 * tutorials, the hidden object, an upgrade and visuals. Bob rewrites the saved profile so the
 * chosen level is the current one, with the tutorial on or off. Play then runs Start's route into
 * the level, the test's commands and quit. Time passes only through wait commands, so each
 * expected value depends on the waits before the show that prints it. Patience collects one
 * table's bar values in print order for arithmetic checks.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Game;

/// <summary>In a level: customer types, abilities, music box, tooltips, moves, tutorials, hidden object, looks (levels 3 to 5 of restaurant 1).</summary>
public class InLevelTests
{
    /// <summary>
    /// Level numbers as the level select names them; Bob saves level - 1, so TypesLevel 4 becomes
    /// current_level 3.
    /// </summary>
    private const int TutorialLevel = 3, TypesLevel = 4, AbilitiesLevel = 5;

    /// <summary>Bob's saved profile (made at his first start) as if he had played up to the level, with the tutorial on or off and the given changes.</summary>
    private static void Bob(Game game, int level, bool tutorial, Action<Profile> played = null)
    {
        game.Played(profile =>
        {
            // Minus one makes Level{level} the current button, which Start then clicks.
            profile.SavePersistentData("current_level", level - 1);
            // With 0, the tests expect no HUD/Tutorial/ child line at all.
            profile.SavePersistentData("tutorial", tutorial ? 1 : 0);
            // Runs after the two saves above, so a test's changes can still override them.
            played?.Invoke(profile);
        });
    }

    /// <summary>From the start to the level's first seconds: Play, its button, the shop's Play, the brief's Play.</summary>
    private static string[] Start(int level) =>
        new[] { "wait 10", "click MainMenu/Play", "wait 1", $"click Level{level}", "wait 1", "click UpgradeShopMenu1/Play", "wait 1", "click LevelBriefMenu/Play", "wait 3" };

    /// <summary>
    /// Bob's profile is saved first, then one run follows: Start, the test's commands flattened by
    /// Commands, and quit.
    /// </summary>
    private static string Play(Game game, int level, bool tutorial, params object[] commands)
    {
        Bob(game, level, tutorial);
        return game.Run(Commands(Start(level), commands, "quit"));
    }

    /// <summary>The patience bar's values shown for the table, in order.</summary>
    private static double[] Patience(string output, string table) => Regex.Matches(output, table + @"/OrderVisuals/Patience: \[slider ([\d.]+)\]")
        .Select(m => double.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();

    [Fact]
    public void AirheadHidesItsOrderWhileYellowAndRichUncleEatsOneFoodAtATimeAndTipsWhenLeavingPartlyServed()
    {
        using var game = new Game();
        string output = Play(game, TypesLevel, false, "wait 20", "show Table2", "wait 6", "show Table2", "wait 13", "show Table2", "click SodaMachine", "wait 3",
            "click Table2", "wait 3", "show Table2", "wait 45", "show HUD/Score/Text", "show HUD/Tutorial");

        // The airhead's cloud is bare yellow while it waits yellow and shows Soda once red. The
        // rich uncle's count goes from 2 to 1 after his soda, leaving the plated pizza.
        InOrder(output, "Table2/Airhead: (WaitingYellow)", "Cloud: <CloudYellow>\nTables/Table2/OrderVisuals/Patience", "Table2/Airhead: (WaitingRed)",
            "Table2/OrderVisuals/Cloud/Food1: <Soda>", "Table2/RichUncle: (Waiting)", "Food1: <Soda>", "Count: \"2\"", "Table2/RichUncle: (Drinking)",
            "Food1: <PizzaPlated>", "Count: \"1\"", "Score/Text: \"7 / 60\"");  // his order's 15 and the table's 2, less the pizza he did not get
        // The tutorial is off, so no section child is printed.
        Assert.DoesNotContain("HUD/Tutorial/", output);
    }

    [Fact]
    public void GrumpCostsTheOthersPatienceWhenYellowRedAndLeavingAndComedianGivesItForEachFood()
    {
        using var game = new Game();
        string output = Play(game, TypesLevel, false, "wait 20", "show Tables", "wait 11", "show Tables", "wait 14.5", "show Table2", "wait 1", "show Table2",
            "click SodaMachine", "click SodaMachine", "wait 3", "show Table2", "click Table1", "wait 3", "show Table2");

        // Table1 seats the grump and Table2 the other customer. Both shows of Tables feed the
        // first two values of each array, the four shows of Table2 the rest.
        double[] grump = Patience(output, "Table1"), other = Patience(output, "Table2");
        // The other's bar trails the grump's by 5 at the 20 s show and by 10 at the 31 s show.
        Assert.Equal(5, grump[0] - other[0], 1);
        Assert.Equal(10, grump[1] - other[1], 1);
        // Over the 1 s between the third and fourth Table2 values the bar drops its normal 1 plus
        // 5 as the grump leaves.
        Assert.Equal(1 + 5, other[2] - other[3], 1);
        // Indices 4 and 5 bracket the comedian getting his two sodas.
        Assert.True(other[5] - other[4] > 5, "the comedian's two sodas give 10 s, less the walk");
        InOrder(output, "Table2/RichUncle: (WaitingYellow)", "Table2/RichUncle: (Waiting)");
    }

    [Fact]
    public void TipsChargeTheAbilitiesAndUsingOneDrainsThemAllPremiumFoodsAddToTheTipOrderServesARichUnclesFirstFood()
    {
        using var game = new Game();
        string output = Play(game, AbilitiesLevel, false, "show HUD", "wait 4", "click SodaMachine", "click SodaMachine", "wait 3", "click Table1", "click Table2",
            "wait 10", "show HUD", "click PremiumAbility", "show HUD", "show Kitchen", "click Dough", "wait 2.5", "show Player", "show Dough", "click Oven",
            "click SodaMachine", "wait 5", "click OvenStash", "click Table2", "click Table1", "wait 12", "show HUD", "click OrderAbility", "click Table1", "wait 0.5",
            "show HUD", "show Table1");

        // The three ability buttons in HUD order, uncharged here; the next array is the same
        // buttons charged.
        string[] off = { "OrderAbility: <OrderAbility> [button disabled]", "PauseAbility: <PauseAbility> [button disabled]", "PremiumAbility: <PremiumAbility> [button disabled]" };
        string[] on = { "OrderAbility: <OrderAbility> [button]", "PauseAbility: <PauseAbility> [button]", "PremiumAbility: <PremiumAbility> [button]" };
        // Sequence: all off, score 28 after both tables tip, all on, then Premium drains all
        // three. Premium counters read 2 and Belmera carries premium dough, leaving 1. After score
        // 86 and a recharge, Order serves the rich uncle's first food.
        InOrder(output, Commands(off, "Score/Text: \"28 / 60\"", on, off, "Dough/PremiumCounter/Count: \"2\"", "Vegetables/PremiumCounter/Count: \"2\"",
            "HandL: <Dough>", "HandL/Premium: <Premium>", "Dough/PremiumCounter/Count: \"1\"", "Score/Text: \"86 / 60\"" /* + (10 + 10 premium + 2) × 2 + a soda's 14 */, on, off,
            "Table1/RichUncle: (Drinking)", "Food1: <PizzaPlated>", "Count: \"1\""));
    }

    [Fact]
    public void PauseFreezesTheCustomersAndTheTimerForItsTimeAndAbilitiesBelowTheirLevelAreHidden()
    {
        using var game = new Game();
        string output = Play(game, TypesLevel, false, "wait 4", "click SodaMachine", "click SodaMachine", "wait 3", "click Table1", "click Table2", "wait 12",
            "click PauseAbility", "wait 0.1", "show HUD", "show Tables", "wait 4.5", "show HUD/Timer", "show Tables", "wait 1", "show HUD/Timer", "show Tables");

        // Paused at 01:20 with the frozen clock and clouds. After 4.5 s it still reads 01:20, and
        // a second later it runs again at 01:19 with the comedian's cloud green.
        InOrder(output, "TimerView/Text: \"01:20\"", "Icon: <ClockFrozen>", "OrderAbility: <OrderAbility> [button disabled]", "PauseAbility: <PauseAbility> [button disabled]",
            "Table1/OrderVisuals/Cloud: <CloudFrozen>", "Table2/OrderVisuals/Frozen: <Frozen>", "TimerView/Text: \"01:20\"", "Icon: <ClockFrozen>",
            "TimerView/Text: \"01:19\"", "Icon: <Clock>", "Table1/OrderVisuals/Cloud: <CloudGreen>");
        double[] comedian = Patience(output, "Table1");
        // The comedian's bar is unchanged across the 4.5 s of pause and lower once time runs
        // again.
        Assert.Equal(comedian[0], comedian[1]);
        Assert.True(comedian[2] < comedian[1]);
        // Level 4 is below the premium ability's level, so its button is never printed.
        Assert.DoesNotContain("PremiumAbility", output);
    }

    [Fact]
    public void MusicBoxPlaysAfterItsCooldownGivingEveryWaitingCustomerPatienceThenCoolsDownAgain()
    {
        using var game = new Game();
        string output = Play(game, TypesLevel, false, "wait 6", "show MusicBox", "show Tables", "click MusicBox", "wait 0.1", "show Tables", "wait 4",
            "show MusicBox", "show Tables", "click MusicBox", "wait 0.1", "show Tables", "show MusicBox", "show SoundManager", "wait 1", "show MusicBox");

        // The box is Reloading at 6 s and idle at 10 s; the "\n" rules out a state after the
        // sprite. It is Working with its sound after the click, then Reloading again a second
        // later.
        InOrder(output, "MusicBox/Graphics/Tier0: <MusicBox0> (Reloading)", "MusicBox/Graphics/Tier0: <MusicBox0>\n", "MusicBox/Graphics/Tier0: <MusicBox0> (Working)",
            "playing MusicBox", "MusicBox/Graphics/Tier0: <MusicBox0> (Reloading)");
        foreach (var table in new[] { "Table1", "Table2" })
        {
            double[] patience = Patience(output, table);
            // A click during cooldown gives nothing: the bar only loses its normal 0.12 over the
            // 0.1 s wait. A click when ready adds 5 less that same drain.
            Assert.Equal(0.12, patience[0] - patience[1], 1);
            Assert.Equal(5 - 0.12, patience[3] - patience[2], 1);
        }
    }

    [Fact]
    public void HoldingAnOrderShowsItsFoodAndStepsAndStopsTimeUntilAClickClosesIt()
    {
        using var game = new Game();
        string output = Play(game, TutorialLevel, false, "wait 2", "hold Table1/OrderVisuals/Cloud 1.2", "show Tooltip", "show HUD/Timer/TimerView/Text", "wait 3",
            "show HUD/Timer/TimerView/Text", "click Tooltips", "wait 2", "show Tooltip", "show HUD/Timer/TimerView/Text", "show HUD/Tutorial");

        // A 1.2 s hold opens the pizza's steps, dough then oven. The timer reads 01:26 before and
        // after 3 s of waiting and moves on to 01:24 only after a click closes the tooltip.
        InOrder(output, "Tooltips/Food1/Food: <PizzaPlated>", "Food1/Step1: <DoughIcon>", "Food1/Arrow1: <Arrow>", "Food1/Step2: <OvenIcon>",
            "Text: \"01:26\"", "Text: \"01:26\"", "Text: \"01:24\"");
        Assert.DoesNotContain("Step3", output);
        // The show after the click finds no tooltip, so only one Food line is printed.
        Assert.Single(Regex.Matches(output, "Tooltips/Food1/Food"));
        Assert.DoesNotContain("HUD/Tutorial/", output);
    }

    [Fact]
    public void ClicksQueueWalksWithIconsARightClickDropsTheLastAndReachingAPlaceClearsItsIcon()
    {
        using var game = new Game();
        string output = Play(game, AbilitiesLevel, false, "click Vegetables", "click Dough", "click Oven", "show MoveIcons", "show Oven", "rclick",
            "show MoveIcons", "show Oven", "wait 0.8", "show MoveIcons", "show Oven", "wait 1.5", "show MoveIcons", "show Player", "show Oven");

        // The output is cut at each Oven print. The pieces before the four shows count 3 icons for
        // the three clicks, then 2 once the right click drops the Oven walk. That falls to 1 on
        // reaching the vegetables and 0 on reaching the dough.
        Assert.Equal(new[] { 3, 2, 1, 0 }, output.Split("Kitchen/Oven/Graphics").SkipLast(1).Select(show => Regex.Matches(show, "MoveIcons/MoveIcon").Count));
        InOrder(output, "HandL: <Vegetables>\nPlayer/Graphics/HandR: <Dough>");
        // The oven walk was dropped, so the oven never shows progress.
        Assert.DoesNotContain("Oven/Progress", output);
    }

    [Fact]
    public void TutorialSectionsShowInTurnAtTheirObjectsWaitingForTheMarkerTheTooltipTheCancelAndAnyClick()
    {
        using var game = new Game();
        string output = Play(game, TutorialLevel, true, "show HUD", "wait 2", "show HUD/Timer/TimerView/Text", "click HUD/AdvanceMarker", "wait 4",
            "show HUD/Tutorial", "show Player", "hold HUD/AdvanceMarker 1.2", "wait 1", "show Tooltip", "show HUD/Tutorial", "rclick", "wait 1",
            "show HUD/Tutorial", "click HUD/Blocker", "wait 1", "show HUD/Tutorial");

        // The timer stays at 01:30 over 2 s while the dough section blocks. After the marker, the
        // hold section waits until the dough is in hand and the hold opens the tooltip. The right
        // click section then gives way to the serve section.
        InOrder(output, "Text: \"01:30\"", "Tutorial/Blocker: <Blocker>", "AdvanceMarker: <AdvanceMarker>", "InfoTop/Text: \"Click the dough: Belmera walks there and takes it.\"",
            "Text: \"01:30\"", "AdvanceMarker: <AdvanceMarker>", "InfoBottom/Text: \"Hold a customer's order to see how its food is made.\"", "HandL: <Dough>",
            "Tooltips/Food1/Food: <PizzaPlated>", "InfoTop/Text: \"Right click cancels the last walk you asked for.\"",
            "InfoBottom/Text: \"Serve every customer before they run out of patience!\"");
        // Clicking the blocker closes the serve section, so the last show prints nothing after it.
        Assert.EndsWith("patience!\"", output.TrimEnd());
    }

    [Fact]
    public void FirstHiddenObjectBurntFoodRedCustomerAndChargedAbilityShowTheirTutorialsOncePerProfile()
    {
        using var game = new Game();
        string output = Play(game, TypesLevel, true, "click HOB_1", "wait 1", "show HUD/Tutorial", "click HUD/Blocker", "click Dough", "click Dough", "click Oven",
            "wait 6", "click Oven", "wait 10", "show HUD/Tutorial", "click HUD/AdvanceMarker", "wait 2", "show Player", "click Trash", "wait 12",
            "show HUD/Tutorial", "click HUD/AdvanceMarker", "click SodaMachine", "click SodaMachine", "wait 6", "show Tables", "show HUD/Tutorial",
            "click Table1", "click Table2", "wait 9", "show HUD/Tutorial", "click HUD/AdvanceMarker", "wait 1", "show HUD");

        InOrder(output, "InfoTop/Text: \"You found a hidden object!", "InfoTop/Text: \"The food burnt: throw it in the trash.\"", "HandL: <Burnt>",
            "InfoBottom/Text: \"A red customer is about to leave", "Table1/Grump: (WaitingRed)",
            "InfoBottom/Text: \"An ability is charged: click it to use it.\"", "OrderAbility: <OrderAbility> [button disabled]");
        // Each section shows once: the red customer text appears in one print only.
        Assert.Single(Regex.Matches(output, "A red customer"));
        // From the last TimerView on, after the ability section is dismissed, the HUD print has no
        // tutorial child.
        Assert.DoesNotContain("HUD/Tutorial/", output.Substring(output.LastIndexOf("TimerView")));
        // Each of the four sections seen leaves its flag saved as 1 in Bob's profile.
        Assert.All(new[] { "OVERSEER_HOB", "OVERSEER_BURNT", "OVERSEER_RED", "OVERSEER_ABILITY" }, key => Assert.Equal(1, game.Saved().GetPersistentData(key)));
    }

    [Fact]
    public void HiddenObjectFoundIsSavedGoesIsNotThereInTheNextPlayAndItsLevelButtonShowsItFound()
    {
        using var game = new Game();
        string found = Play(game, TypesLevel, false, "show HOB_1", "click HOB_1", "show SoundManager", "wait 1", "show HOB_1");
        // Read after the first run has quit; a found hidden object is stored as 0.5.
        float? saved = game.Saved().GetPersistentData("HOB_1");
        // A second run into level 4, where the object is gone. Pausing and leaving through the
        // level select then prints the Level4 and Level5 buttons.
        string next = game.Run(Commands(Start(TypesLevel), "show HUD/LevelNumber", "show HOB_1", "click HUD/Pause", "wait 1", "click PauseMenu/LevelSelect", "wait 1",
            "click PromptMenu/Yes", "wait 3", "show LevelSelectMenu1/Level4", "show LevelSelectMenu1/Level5", "quit"));

        InOrder(found, "HOB_1: <HiddenObject>", "playing HobFound", "not found: HOB_1");
        Assert.Equal(0.5f, saved);
        InOrder(next, "HUD/LevelNumber: \"4\"", "not found: HOB_1", "Level4/HiddenObject: <HiddenObject>", "Level4/HiddenObject/Found: <HiddenObjectFound>");
        // Only the level whose object was found shows the found mark; Level5 prints no hidden
        // object at all.
        Assert.DoesNotContain("Level5/HiddenObject", next);
    }

    [Fact]
    public void TheRestaurantUpgradeBoughtInTheShopGivesFiveSecondsMorePatience()
    {
        using var game = new Game();
        Bob(game, TutorialLevel, false, p => p.SavePersistentData("Balance", 24));
        string output = game.Run(Commands("wait 10", "click MainMenu/Play", "wait 1", $"click Level{TutorialLevel}", "wait 1", "click Interior", "click Upgrade2",
            "click UpgradeShopMenu1/Buy", "show UpgradeShopMenu1/Balance", "click UpgradeShopMenu1/Play", "wait 1", "click LevelBriefMenu/Play", "wait 8",
            "show Table1", "wait 15", "show Table1", "wait 1", "show Table1", "quit"));

        // A balance of 24 falling to 4 means the upgrade cost 20. The bar drops from 45.78 to
        // 30.78 over the 15 s wait, one per second.
        InOrder(output, "Balance: \"<sprite=\"coinwindow\" index=0>  4\"", ": (Waiting)", "Patience: [slider 45.78]",
            ": (Waiting)", "Patience: [slider 30.78]", ": (WaitingYellow)"); // yellow at 20 s of waiting, the bar from 50
    }

    [Fact]
    public void LevelSetsSaturationCameraFollowsTheScreenTablesAndInteriorFollowTheirTiersAndRegularsWearDifferentSkins()
    {
        using var game = new Game();
        string plain = Play(game, AbilitiesLevel, false, "show PostProcessing", "show CameraAutoSizer", "show RestaurantVisuals", "show Tables");
        Bob(game, AbilitiesLevel, false, p =>
        {
            p.SavePersistentData("Interior_Tables_bonusTip_1", 1);
            p.SavePersistentData("Interior_Restaurant_bonusWaitTime_1", 1);
        });
        // screen 1024 768 comes before Start, so the camera reports 4:3 instead of the plain run's
        // 16:9.
        string upgraded = game.Run(Commands("screen 1024 768", Start(AbilitiesLevel), "show CameraAutoSizer", "show RestaurantVisuals", "show Table1", "quit"));

        // Level 5 sets saturation 25, and without upgrades the interior and tables keep their base
        // sprites.
        InOrder(plain, "PostProcessing: [saturation 25]", "CameraAutoSizer: [ratio 16:9]", "Interior: <Interior>", "Table1/TableGraphics: <Table>");
        InOrder(upgraded, "CameraAutoSizer: [ratio 4:3]", "Interior: <InteriorUpgraded>", "Table1/TableGraphics: <TableUpgraded>");
        // Captures the type name from table lines carrying a skin. A line shaped like
        // "Table1/Grump: (Waiting) [skin 1_0]" gives "Grump".
        var regulars = Regex.Matches(plain, @"Table\d/(\w+): \(\w+\) \[skin \d+_\d+\]").Select(m => m.Groups[1].Value).ToArray();
        // Exactly two distinct names are captured from the skinned lines.
        Assert.Equal(2, regulars.Distinct().Count());
    }
}
