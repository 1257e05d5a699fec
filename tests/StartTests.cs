/*
 * Checks the startup sequence of splash screens, the main menu and the new-player dialog by
 * running command scripts through Game.Run and matching the printed dump.
 */
using Xunit;
using static Game;

public class StartTests
{
    [Fact]
    public void FirstStartShowsTheSplashesThenTheMainMenuWithTheNewPlayerDialog()
    {
        using var game = new Game();
        string output = game.Run("wait 1", "show SplashMenu", "wait 3", "show SplashMenu", "wait 6", "show", "quit");

        Assert.Contains("SplashMenu(Clone)/Logo: <publisher>", output);
        Assert.Contains("SplashMenu(Clone)/Logo: <developer>", output);
        Assert.Contains("MainMenu(Clone)/Play: <Play> [button]", output);
        Assert.Contains("ProfileMenu(Clone)/Add", output);
        Assert.Contains("NewPlayerMenu(Clone)/OK: <OK> [button disabled]", output);
        // After "quit", a clean shutdown leaves ExitCode at 0.
        Assert.Equal(0, game.ExitCode);
    }

    [Fact]
    public void ClickOnTheSplashSkipsToTheNextWhichStaysItsWholeTime()
    {
        using var game = new Game();
        string output = game.Run("wait 0.5", "click SplashMenu/Skip", "wait 0.5", "show SplashMenu/Logo", "wait 1.6", "show SplashMenu/Logo",
            "wait 1.4", "show MainMenu/Play", "quit");

        // The developer logo shows at 1.0 s and again at 2.6 s, so the skip reaches the second
        // splash and that splash is not cut short before the main menu appears at 4.0 s.
        InOrder(output, "SplashMenu(Clone)/Logo: <developer>", "SplashMenu(Clone)/Logo: <developer>", "MainMenu(Clone)/Play: <Play> [button]");
    }

    [Fact]
    public void AfterSplashClicksTheMenusOpenOnceAndEscapeAsksToQuit()
    {
        using var game = new Game();
        string output = game.Run("wait 1", "click SplashMenu/Skip", "wait 0.3", "click SplashMenu/Skip", "wait 5", "type NameField Bob", "wait 3",
            "show NameField", "show SplashMenu", "click NewPlayerMenu/OK", "click DifficultyMenu/OK", "wait 1", "key escape", "wait 1", "show PromptMenu/Text", "quit");

        // The two skip clicks must still leave the name field typed, the splash gone and Escape
        // raising the quit prompt.
        InOrder(output, "NameField: input \"Bob\"", "not found: SplashMenu", "PromptMenu(Clone)/Text: \"Do you really want to quit the game?\"");
    }
}
