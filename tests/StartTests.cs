using Xunit;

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
        Assert.Equal(0, game.ExitCode);
    }

    [Fact]
    public void ClickOnTheSplashSkipsToTheNext()
    {
        using var game = new Game();
        string output = game.Run("wait 0.5", "click SplashMenu/Skip", "wait 0.5", "show SplashMenu/Logo", "wait 3", "show MainMenu/Play", "quit");

        Assert.Contains("SplashMenu(Clone)/Logo: <developer>", output);
        Assert.Contains("MainMenu(Clone)/Play: <Play> [button]", output);
    }
}
