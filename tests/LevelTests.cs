/*
 * Drives level 1 of restaurant 1 through scripted runs and checks the printed scene state. Each
 * test builds a fresh Game and passes its commands through Play. Play first makes a new player
 * named Bob, switches the tutorial off in the settings and clicks through the start comic, so a
 * test's own commands begin at the level's dialogue. Commands may be single strings or whole
 * arrays such as Talked and Pizza. Play flattens them in order and appends "quit". Waits are in
 * seconds, and a timed level starts at 01:10, which is 70 s.
 */
using System;
using System.Linq;
using Xunit;
using static Game;

/// <summary>
/// Where the untimed case clicks Untimed, the timed case sends "wait 0". Both runs then go through
/// the same remaining setup, and the timed one keeps the default Timed choice.
/// </summary>
public class LevelTests
{
    /// <summary>The dialogue of level 1 clicked through: the customers start coming.</summary>
    private static readonly string[] Talked = { "click Skipper", "click Skipper" };

    /// <summary>Dough baked in the oven, the pizza taken from the oven's stash (about 7 s from the kitchen's middle).</summary>
    private static readonly string[] Pizza = { "click Dough", "wait 2", "click Oven", "wait 4", "click OvenStash", "wait 0.5" };

    /// <summary>A new player's first Play, tutorial off (the first red customer and burnt food would stop time for theirs): the start comic clicked through,
    /// then level 1 of restaurant 1 at its dialogue; then the commands.</summary>
    private static string Play(Game game, bool timed, params object[] commands) => game.Run(new object[]
        {
            "wait 10", "type NameField Bob", "click NewPlayerMenu/OK", timed ? "wait 0" : "click DifficultyMenu/Untimed", "click DifficultyMenu/OK",
            "click Options", "wait 1", "click Settings", "wait 1", "click SettingsMenu/Tutorial", "click SettingsMenu/Accept", "wait 1", "click MiscellaneousMenu/Back", "wait 1",
            "click MainMenu/Play", "wait 1.5", "click ComicsMenu", "click ComicsMenu", "click ComicsMenu", "wait 2",
        }.Concat(commands).Append("quit").SelectMany(c => c as string[] ?? new[] { (string)c }).ToArray());

    [Fact]
    public void LevelStartsWithItsMusicHudAndDialogueThenCustomersArriveAndOrder()
    {
        using var game = new Game();
        // The second Skipper click ends the dialogue, and the customer counter reads 4. By 2.8 s
        // later it reads 2 and table 1 has ordered a pizza. Table 2's order shows 0.7 s after
        // that.
        string output = Play(game, true, "show", "click Skipper", "show Dialogue", "click Skipper", "show HUD/Customers",
            "wait 2.8", "show Tables", "show HUD/Customers", "wait 0.7", "show Tables");

        InOrder(output, "MusicManager/Music: playing restaurant1", "HUD/Timer/TimerView/Text: \"01:10\"", "HUD/LevelNumber: \"1\"",
            "Dialogue/BelmeraSays/Text: \"Scott, the doors are open: our first guests are coming!\"",
            "Dialogue/ScottSays/Text: \"Dough is ready, the oven is hot. Click me when you need a salad.\"", "HUD/Customers/Text: \"4\"",
            "Table1/OrderVisuals/Cloud/Food1: <PizzaPlated>", "HUD/Customers/Text: \"2\"",
            "Table2/OrderVisuals/Cloud/Food1: <SaladPlated>", "Table2/OrderVisuals/Cloud/Food2: <Soda>");
        // Table 2's first line must come after the counter's second reading, so table 2 has not
        // ordered yet at the 2.8 s show.
        Assert.True(output.IndexOf("Table2/OrderVisuals") > output.IndexOf("HUD/Customers/Text: \"2\""), "table 2 orders after table 1");
        Assert.DoesNotContain("MenuManager/", output); // the gameplay menu covers the menus under it
    }

    [Fact]
    public void PizzaIsBakedServedAndTippedWhileASecondOneBurnsInTheOvenAndIsTrashed()
    {
        using var game = new Game();
        // Dough is placed in the oven and baked; the finished pizza shows up in OvenStash without
        // a click, and the oven takes the second dough. Burning shows 3.5 s after that dough goes
        // in, and Burnt shows 8.5 s after. The first pizza scores 12 at table 1.
        string output = Play(game, true, Talked, "click Dough", "click Dough", "click Dough", "wait 2.5", "show Player",
            "click Oven", "wait 1", "show Oven", "show Player", "wait 3", "show OvenStash", "click Oven", "wait 3.5", "show Oven", "wait 5", "show Oven",
            "wait 1", "click OvenStash", "click Table1", "wait 3", "show Table1", "wait 4", "show HUD/Score/Text",
            "click Oven", "click Dough", "wait 3", "show Player", "click Trash", "wait 2.5", "show Player");

        InOrder(output, "Player/Graphics/HandL: <Dough>", "Player/Graphics/HandR: <Dough>", "Oven/Progress/Bar: <Preparing>", "Oven/Progress/Food: <Pizza>",
            "Player/Graphics/HandL: <Dough>", "OvenStash/Food: <Pizza>", "Oven/Progress/Burning: <BurningIcon>", "Oven/Progress/Bar: <Burning>",
            "Oven/Cooked: <Burnt>", "Table1/Food: <PizzaPlated>", "(Eating)", "HUD/Score/Text: \"12 / 60\"",
            "Player/Graphics/HandL: <Burnt>", "Player/Graphics/HandR: <Dough>");
        // Trash takes the burnt food but not the dough, so the last printed line is still the
        // right hand's dough.
        Assert.EndsWith("Player/Graphics/HandR: <Dough>", output.TrimEnd());
    }

    [Fact]
    public void MachinesGenerateCutTopAndTrash()
    {
        using var game = new Game();
        // The soda machine fills two slots within 6 s and has no third. Scott cuts the vegetables
        // into salad, and the warmer yields pepperoni pizzas. Trash removes the pepperoni and
        // leaves the salad. Cheese turns an oven pizza into a cheese pizza.
        string output = Play(game, true, Talked, "wait 6", "show SodaMachine",
            "click Vegetables", "click CuttingBoard", "wait 2", "show Scott", "show SoundManager", "wait 2", "show Scott", "show CuttingBoard", "click CuttingBoard",
            "click PizzaWarmer", "wait 1", "show PizzaWarmer", "wait 4", "show PizzaWarmer", "click WarmerStash", "wait 1", "show Player",
            "click Trash", "wait 2", "show Player", "click Dough", "click Oven", "wait 6", "click OvenStash", "click Cheese", "wait 1.5", "show Player");

        InOrder(output, "SodaMachine/Slot1: <Soda>", "SodaMachine/Slot2: <Soda>", "Kitchen/Scott: (Cutting)", "playing Chopping",
            "CuttingBoard/Cooked: <Salad>", "PizzaWarmer/Slot1: <PepperoniPizza>", "PizzaWarmer/Slot2: <PepperoniPizza>",
            "Player/Graphics/HandL: <Salad>", "Player/Graphics/HandR: <PepperoniPizza>", "Player/Graphics/HandL: <Salad>",
            "Player/Graphics/HandL: <Salad>", "Player/Graphics/HandR: <CheesePizza>");
        Assert.DoesNotContain("SodaMachine/Slot3", output);
        // Only one Cutting line shows up across the two Scott shows, so he has finished by the
        // second one, 4 s in. The warmer's first show, 1 s in, prints no slot.
        Assert.Single(output.Split('\n'), line => line.Contains("Scott: (Cutting)"));
        Assert.Equal(2, output.Split('\n').Count(line => line.Contains("PizzaWarmer/Slot")));
    }

    [Fact]
    public void WaitingCustomerTurnsYellowThenRedThenLeavesAndTheTableTakesTheNext()
    {
        using var game = new Game();
        // The waits add up to 18, 33, 48.8 and 50.3 s after the dialogue. The cloud is yellow by
        // the first and red by the second. By the later shows a new customer sits at table 1 with
        // a green cloud and a cheese pizza order.
        string output = Play(game, true, Talked, "wait 18", "show Table1", "wait 15", "show Table1", "wait 15.8", "show Table1", "wait 1.5", "show Table1");

        InOrder(output, "(WaitingYellow)", "Table1/OrderVisuals/Cloud: <CloudYellow>", "(WaitingRed)", "Table1/OrderVisuals/Cloud: <CloudRed>",
            "(Seated)", "Table1/OrderVisuals/Cloud: <CloudGreen>", "Table1/OrderVisuals/Cloud/Food1: <CheesePizzaPlated>");
    }

    [Fact]
    public void WonLevelShowsStarsSavesCoinsUnlocksTheNextAndRestartKeepsTheBest()
    {
        using var game = new Game();
        // A pizza is served and the level's 70 s run out within the 6.5 + 5.2 + 64.8 = 76.5 s of
        // waits. The level is won with 24 coins and one star. The restarted level, with nothing
        // served, fails. Level 1 still shows its earlier star afterwards.
        string output = Play(game, true, Talked, Pizza, "click Table1", "wait 5.2", "click Table1", "wait 64.8", "show LevelEndMenu", "show MusicManager",
            "click LevelEndMenu/Restart", "wait 2", "show Dialogue", Talked, "wait 75", "show LevelEndMenu",
            "click LevelEndMenu/Back", "wait 2", "show LevelSelectMenu1", "show MusicManager");

        InOrder(output, "LevelEndMenu(Clone)/Background: <Won>", "Header: \"Level complete!\"", "Earned: \"Earned: <sprite=\"coin\" index=0> 24\"",
            "Star1: <StarOn>", "Star2: <StarOff>", "Star3: <StarOff>", "playing restaurant1", "Dialogue/BelmeraSays", "Header: \"Level failed\"",
            "LevelSelectMenu1(Clone)/Level1: <LevelPlayed> [button]", "Level1/Stars/Star1: <Star>", "Level2: <LevelCurrent> [button]", "playing menu");
        // current_level moves from 0 to 1, the zero-based index of level 2, which now shows as
        // current.
        Assert.Equal(24, game.Saved().GetPersistentData("Balance"));
        Assert.Equal(1, game.Saved().GetPersistentData("current_level"));
    }

    [Fact]
    public void PauseStopsTimeAndResumesAndItsMenuRestartsOrLeavesAfterAsking()
    {
        using var game = new Game();
        // While paused, 4 s of waits leave the timer at 01:10. After Resume, 2.1 s bring it to
        // 01:08. Restart and LevelSelect each ask before acting, and after leaving for level
        // select the HUD is gone.
        string output = Play(game, true, Talked, "click HUD/Pause", "wait 1", "show PauseMenu", "show HUD/Timer", "wait 3", "show HUD/Timer",
            "click PauseMenu/Resume", "wait 2.1", "show HUD/Timer", "key escape", "wait 1", "show PauseMenu", "key escape", "focus off", "wait 1",
            "show PauseMenu", "focus on", "click PauseMenu/Settings", "wait 1", "show SettingsMenu/Accept", "click SettingsMenu/Cancel", "wait 1",
            "click PauseMenu/Help", "wait 1", "show HelpMenu/Back", "click HelpMenu/Back", "click PauseMenu/Restart", "wait 1", "show PromptMenu/Text",
            "click PromptMenu/Yes", "wait 3", "show Dialogue", "click HUD/Pause", "wait 1", "click PauseMenu/LevelSelect", "wait 1", "show PromptMenu/Text",
            "click PromptMenu/Yes", "wait 3", "show LevelSelectMenu1/Level1", "show HUD");

        InOrder(output, "PauseMenu(Clone)/Resume: <Resume> [button]", "TimerView/Text: \"01:10\"", "TimerView/Text: \"01:10\"", "TimerView/Text: \"01:08\"",
            "PauseMenu(Clone)/Resume", "PauseMenu(Clone)/Resume", "SettingsMenu(Clone)/Accept", "HelpMenu(Clone)/Back",
            "Text: \"Do you really want to restart the level?\"", "Dialogue/BelmeraSays",
            "Text: \"Do you really want to go back to the level selection?\"", "LevelSelectMenu1(Clone)/Level1: <LevelCurrent> [button]", "not found: HUD");
    }

    [Fact]
    public void LanguageChangedInALevelAsksThenRestartsItInTheNewLanguage()
    {
        using var game = new Game();
        // After only one Skipper click, the dialogue rests on Scott's line. No keeps it there in
        // English. Yes closes Pause and Settings and restarts the dialogue at Belmera's first line
        // in Russian.
        string output = Play(game, true, "click Skipper", "click HUD/Pause", "wait 1", "click PauseMenu/Settings", "wait 1", "click SettingsMenu/Language",
            "wait 1", "click Russian", "wait 1", "show PromptMenu/Text", "click PromptMenu/No", "wait 1", "show Dialogue", "click Russian", "wait 1",
            "click PromptMenu/Yes", "wait 3", "show PauseMenu", "show SettingsMenu", "show Dialogue");

        InOrder(output, "PromptMenu(Clone)/Text: \"Changing the language will restart the level. Continue?\"", "ScottSays/Text: \"Dough is ready",
            "not found: PauseMenu", "not found: SettingsMenu", "BelmeraSays/Text: \"Скотт, двери открыты: идут наши первые гости!\"");
    }

    [Fact]
    public void UntimedLevelHidesTheTimerAndEndsWhenItsCustomersAreDone()
    {
        using var game = new Game();
        // No Timer is printed. At 80 s, past a timed level's 70, there is still no end menu. By
        // 105 s, with nothing served, the level has failed.
        string output = Play(game, false, Talked, "show HUD", "wait 80", "show LevelEndMenu", "wait 25", "show LevelEndMenu");

        InOrder(output, "HUD/Score/Text", "not found: LevelEndMenu", "LevelEndMenu(Clone)/Header: \"Level failed\"");
        Assert.DoesNotContain("Timer", output);
    }

    [Fact]
    public void RedCustomerTipsHalfAndRichUncleDoubleEvenWhenYellow()
    {
        using var game = new Game();
        // 32 s plus the Pizza waits passes the 33 s by which a waiting customer turns red. That
        // pizza then scores 6, half of 12. Table 2's rich uncle, served while yellow, takes the
        // score to 44.
        string output = Play(game, false, Talked, "wait 32", Pizza, "click Table1", "wait 7", "show HUD/Score/Text",
            "click PizzaWarmer", "wait 6", "click WarmerStash", "click SodaMachine", "wait 15", "show Table2", "click Table2", "click Table2", "wait 8", "show HUD/Score/Text");

        InOrder(output, "HUD/Score/Text: \"6 / 60\"", "Table2/RichUncle: (WaitingYellow)", "Table2/OrderVisuals/Cloud: <CloudYellow>",
            "Table2/OrderVisuals/Cloud/Food1: <PepperoniPizzaPlated>", "HUD/Score/Text: \"44 / 60\"");
    }

    [Fact]
    public void MachinesAndCustomersTakeOnlyFoodsOfTheirOrders()
    {
        using var game = new Game();
        // Vegetables and soda are refused by the oven, by Cheese and by table 1, which wants
        // pizza. Table 2 takes the soda its order lists.
        string output = Play(game, true, Talked, "wait 3", "click Vegetables", "click SodaMachine", "click Oven", "click Cheese", "click Table1",
            "wait 6", "show Player", "show Oven", "show Table1", "click Table2", "wait 3", "show Player", "show Table2");

        InOrder(output, "Player/Graphics/HandL: <Vegetables>", "Player/Graphics/HandR: <Soda>", "Table1/OrderVisuals/Cloud/Food1: <PizzaPlated>",
            "Player/Graphics/HandL: <Vegetables>", "Table2/Drink: <Soda>", "Table2/OrderVisuals/Cloud/Food1: <SaladPlated>");
        Assert.DoesNotContain("Oven/Progress", output);
        Assert.DoesNotContain("Table1/Food:", output);
        // From table 1's first order line onward, the right hand never shows soda again, because
        // table 2 took it.
        Assert.DoesNotContain("HandR: <Soda>", output.Substring(output.IndexOf("Table1/OrderVisuals")));
    }

    [Fact]
    public void PlayerWalksAroundTheLoopsCorner()
    {
        using var game = new Game();
        // Only one of the two shows, 1 s and 1.5 s after the table click, prints a move icon.
        string output = Play(game, true, Talked, "wait 3", "click Dough", "wait 1.5", "click Table1", "wait 1", "show MoveIcons", "wait 0.5", "show MoveIcons");

        Assert.Single(output.Split('\n'), line => line.Contains("MoveIcons/MoveIcon(Clone): <MoveIcon>"));
    }

    [Fact]
    public void LostLevelSavesNoStarsAndUnlocksNothing()
    {
        using var game = new Game();
        // With 75 s gone and nobody served, the level is lost. No star is shown or kept, level 2
        // stays locked and current_level stays 0.
        string output = Play(game, true, Talked, "wait 75", "show LevelEndMenu", "click LevelEndMenu/Back", "wait 2", "show LevelSelectMenu1");

        InOrder(output, "LevelEndMenu(Clone)/Background: <Lost>", "Star1: <StarOff>", "LevelSelectMenu1(Clone)/Level1: <LevelCurrent> [button]",
            "Level2: <LevelLocked> [button disabled]");
        Assert.DoesNotContain("Level1/Stars/Star1", output);
        Assert.Equal(0, game.Saved().GetPersistentData("current_level"));
    }
}
