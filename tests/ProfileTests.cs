/*
 * Checks player profiles through whole runs: creating a player with a filtered name, switching,
 * deleting and capping the list, settings, language, reloading the active profile and dropping a
 * damaged file. Several tests call Run more than once on one Game, and a later run starts from the
 * profile files the earlier one left in ProfilesPath. Files are edited between runs to set up a
 * case. Splash waits out a run's start. NewPlayer types a name and accepts both it and the default
 * difficulty.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using static Game;

public class ProfileTests
{
    public static readonly string[] Splash = { "wait 8" };

    public static string[] NewPlayer(string name) =>
        new[] { "type NameField " + name, "click NewPlayerMenu/OK", "wait 1", "click DifficultyMenu/OK", "wait 1" };


    [Fact]
    public void NewPlayerGetsAFilteredNameAndTheStartValues()
    {
        using var game = new Game();
        // "Bob!1" becomes "Bob1" with the "!" dropped. OK stays disabled until a name is typed.
        string output = game.Run(Commands(Splash, "show NewPlayerMenu/OK", "type NameField Bob!1", "show NewPlayerMenu",
            "click NewPlayerMenu/OK", "wait 1", "show", "quit"));

        Assert.Contains("NewPlayerMenu(Clone)/OK: <OK> [button disabled]", output);
        Assert.Contains("NameField: input \"Bob1\"", output);
        Assert.Contains("NewPlayerMenu(Clone)/OK: <OK> [button]", output);
        Assert.Contains("Hello, Bob1!", output);
        Assert.Contains("DifficultyMenu(Clone)/Timed: [toggle on]", output);
        Assert.True(File.Exists(Path.Combine(game.ProfilesPath, "profiles.collection")));
        var profile = game.Saved("Bob1");
        // A new player starts at restaurant and level 0, with one restaurant available, no coins,
        // and tutorial and timer both at 1.
        Assert.Equal(new float?[] { 0, 0, 1, 0, 1, 1 },
            new[] { "current_restaurant", "current_level", "available_restaurants", "Balance", "tutorial", "timer" }.Select(profile.GetPersistentData));
        // All 48 level entries start at −1 stars. That is below the 0 that the restaurant tests
        // save for a one-star level.
        Assert.Equal(48, profile.LevelScoreDataCollection.Count(l => l.Stars == -1));
    }

    [Fact]
    public void ExistingNameInAnyCaseDisablesOk()
    {
        using var game = new Game();
        // Typing "aNN" while "Ann" exists disables OK, so the name check ignores case.
        string output = game.Run(Commands(Splash, NewPlayer("Ann"), "click PlayerName", "wait 1", "click ProfileMenu/Add", "wait 1",
            "type NameField aNN", "show NewPlayerMenu/OK", "quit"));

        Assert.Contains("NewPlayerMenu(Clone)/OK: <OK> [button disabled]", output);
    }

    [Fact]
    public void DifficultyChoiceIsSavedAndShownAgain()
    {
        using var game = new Game();
        string output = game.Run(Commands(Splash, "type NameField Ann", "click NewPlayerMenu/OK", "wait 1", "click Untimed", "click DifficultyMenu/OK",
            "wait 1", "click Options", "wait 1", "click Settings", "wait 1", "click SettingsMenu/Difficulty", "wait 1", "show DifficultyMenu", "quit"));

        Assert.Contains("DifficultyMenu(Clone)/Untimed: [toggle on]", output);
        Assert.Contains("DifficultyMenu(Clone)/Timed: [toggle off]", output);
        Assert.Equal(0, game.Saved("Ann").GetPersistentData("timer"));
    }

    [Fact]
    public void ProfilesAreListedSwitchedAndDeleted()
    {
        using var game = new Game();
        // The newest player is active, so Bob's toggle is on. Choosing Player1 switches to Ann.
        // Deleting her after Yes moves Bob to the first row, removes Ann.profile and disables
        // Delete with one player left.
        string output = game.Run(Commands(Splash, NewPlayer("Ann"), "click PlayerName", "wait 1", "click ProfileMenu/Add", "wait 1", NewPlayer("Bob"),
            "click PlayerName", "wait 1", "show ProfileMenu", "click Player1", "click ProfileMenu/OK", "wait 1", "show PlayerName",
            "click PlayerName", "wait 1", "click ProfileMenu/Delete", "wait 1", "show PromptMenu", "click PromptMenu/Yes", "wait 1", "show ProfileMenu", "quit"));

        Assert.Contains("Player1: [toggle off]\nCanvas/MenuManager/ProfileMenu(Clone)/Player1/Name: \"Ann\"", output);
        Assert.Contains("Player2: [toggle on]\nCanvas/MenuManager/ProfileMenu(Clone)/Player2/Name: \"Bob\"", output);
        Assert.Contains("Hello, Ann!", output);
        Assert.Contains("Do you really want to delete this player?", output);
        Assert.Contains("Player1/Name: \"Bob\"", output.Substring(output.LastIndexOf("PromptMenu")));
        Assert.Contains("ProfileMenu(Clone)/Delete: <Delete> [button disabled]", output);
        Assert.False(File.Exists(Path.Combine(game.ProfilesPath, "Ann.profile")));
    }

    [Fact]
    public void APlayerWithoutTutorialOrTimerEntriesSwitchesAndAddsPlayers()
    {
        using var game = new Game();
        game.Run(Commands(NewBob, "click PlayerName", "wait 1", "click ProfileMenu/Add", "wait 1", NewPlayer("Ann"),
            "click PlayerName", "wait 1", "click Player1", "click ProfileMenu/OK", "wait 1", "quit"));
        // Stripped gives Played an edit that drops the tutorial and timer entries. It runs before
        // each later run, so that run starts without them.
        void Stripped() => game.Played(p => p.PersistentDataCollection.RemoveAll(d => d.Name is "tutorial" or "timer"));
        Stripped();
        string switched = game.Run(Commands(Splash, "click PlayerName", "wait 1", "click Player2", "click ProfileMenu/OK", "wait 1", "show", "quit"));
        Stripped();
        File.Delete(Path.Combine(game.ProfilesPath, "Ann.profile")); // Bob, the first left, is active at the next start
        // Carl, added to a list whose profiles lack the entries, still gets tutorial and timer at
        // 1.
        string added = game.Run(Commands(Splash, "click PlayerName", "wait 1", "click ProfileMenu/Add", "wait 1", NewPlayer("Carl"), "show", "quit"));

        Assert.Contains("Hello, Ann!", switched);
        Assert.DoesNotContain("ProfileMenu", switched);
        Assert.Contains("Hello, Carl!", added);
        Assert.Equal(new float?[] { 1, 1 }, new[] { "tutorial", "timer" }.Select(game.Saved("Carl").GetPersistentData));
    }

    [Fact]
    public void FullListDisablesAdd()
    {
        using var game = new Game();
        // Ann plus A, B and C make four players. With four, Add is disabled.
        var players = new[] { "A", "B", "C" }.SelectMany(n => Commands("click PlayerName", "wait 1", "click ProfileMenu/Add", "wait 1", NewPlayer(n)));
        string output = game.Run(Commands(Splash, NewPlayer("Ann"), players.ToArray(), "click PlayerName", "wait 1", "show ProfileMenu/Add", "quit"));

        Assert.Contains("ProfileMenu(Clone)/Add: <Add> [button disabled]", output);
    }

    [Fact]
    public void NextStartLoadsTheActiveProfileAndDropsACorruptOne()
    {
        using var game = new Game();
        game.Run(Commands(Splash, NewPlayer("Ann"), "click PlayerName", "wait 1", "click ProfileMenu/Add", "wait 1", NewPlayer("Bob"), "quit"));
        // Bob, made last, is active at the next start, which skips the new-player menu.
        string output = game.Run(Commands(Splash, "show", "quit"));

        Assert.Contains("Hello, Bob!", output);
        Assert.DoesNotContain("NewPlayerMenu", output);

        // Bob's file is overwritten with text that is not a profile. The next start removes it,
        // shows the alert and falls back to Ann.
        File.WriteAllText(Path.Combine(game.ProfilesPath, "Bob.profile"), "garbage");
        output = game.Run(Commands(Splash, "show", "quit"));

        Assert.Contains("Hello, Ann!", output);
        Assert.Contains("CorruptProfileAlert/Content: \"The profile of Bob was damaged and has been removed.\"", output);
        Assert.False(File.Exists(Path.Combine(game.ProfilesPath, "Bob.profile")));
    }

    [Fact]
    public void ACorruptOnlyProfileAsksForANewPlayerOnceThenEscapeAsksToQuit()
    {
        using var game = new Game();
        game.Run(Commands(Splash, NewPlayer("Bob"), "quit"));
        File.WriteAllText(Path.Combine(game.ProfilesPath, "Bob.profile"), "garbage");
        // With its only profile damaged, the start asks for a new player. Once Ann exists, Escape
        // asks to quit.
        string output = game.Run(Commands(Splash, NewPlayer("Ann"), "key escape", "wait 1", "show PromptMenu/Text", "quit"));

        Assert.Contains("PromptMenu(Clone)/Text: \"Do you really want to quit the game?\"", output);
    }

    [Fact]
    public void SettingsAcceptSavesAndCancelPutsBackTheOpeningValues()
    {
        using var game = new Game();
        string[] open = { "click Options", "wait 1", "click Settings", "wait 1" };
        // Sound goes to 0.5, Fullscreen and Cursor get one click each, and Tutorial gets two
        // clicks, so it ends at 1.
        game.Run(Commands(Splash, NewPlayer("Ann"), open, "slide SettingsMenu/Sound 0.5", "click SettingsMenu/Fullscreen", "click Cursor",
            "click SettingsMenu/Tutorial", "click SettingsMenu/Tutorial", "click SettingsMenu/Accept", "wait 1", "quit"));
        var accepted = game.Saved("Ann");
        // Music, Tutorial and Fullscreen change and then Cancel is pressed, so the saved and
        // reopened values are those accepted earlier.
        string output = game.Run(Commands(Splash, open, "slide SettingsMenu/Music 0.2", "click SettingsMenu/Tutorial", "click SettingsMenu/Fullscreen",
            "click SettingsMenu/Cancel", "wait 1", open, "show SettingsMenu", "quit"));
        var cancelled = game.Saved("Ann");

        // Here the Fullscreen click saved false and the Cursor click saved true.
        Assert.Equal((0.5f, false, true, 1f), (accepted.SoundVolume, accepted.Fullscreen, accepted.SystemCursor, accepted.GetPersistentData("tutorial")));
        Assert.Equal((1f, false, 1f), (cancelled.MusicVolume, cancelled.Fullscreen, cancelled.GetPersistentData("tutorial")));
        Assert.Contains("SettingsMenu(Clone)/Sound: [slider 0.5]", output);
        Assert.Contains("SettingsMenu(Clone)/Tutorial: [toggle on]", output);
    }

    [Fact]
    public void RussianIsChosenFromTheLanguageMenuAndHoldsAtTheNextStart()
    {
        using var game = new Game();
        // English is checked before Russian is picked. The flag and greeting then turn Russian and
        // stay so in the next run.
        string output = game.Run(Commands(Splash, NewPlayer("Ann"), "click Language", "wait 1", "show LanguageSelectMenu",
            "click LanguageSelectMenu/Russian", "wait 3", "show MainMenu", "quit"));
        string next = game.Run(Commands(Splash, "show MainMenu", "quit"));

        Assert.Contains("LanguageSelectMenu(Clone)/English/Checked", output);
        Assert.Contains("MainMenu(Clone)/Language: <RussianFlag>", output);
        Assert.Contains("Привет, Ann!", output);
        Assert.Contains("MainMenu(Clone)/Language: <RussianFlag>", next);
        Assert.Contains("Привет, Ann!", next);
    }

    [Fact]
    public void EscapeOnTheMainMenuAsksThenQuitsAndSaves()
    {
        using var game = new Game();
        // No quit command is sent. Yes ends the run with exit code 0, and Ann.profile is on disk.
        string output = game.Run(Commands(Splash, NewPlayer("Ann"), "key escape", "wait 1", "show PromptMenu", "click PromptMenu/Yes", "wait 1", "show"));

        Assert.Contains("Do you really want to quit the game?", output);
        Assert.DoesNotContain("MainMenu", output);
        Assert.Equal(0, game.ExitCode);
        Assert.True(File.Exists(Path.Combine(game.ProfilesPath, "Ann.profile")));
    }

    [Fact]
    public void WithASingleLocaleTheLanguageButtonHidesItself()
    {
        using var game = new Game();
        // Copies every file beside the tests, except Russian.csv, into a program folder under
        // Home, keeping relative paths. One locale remains, and the Language button is absent.
        game.Folder = Path.Combine(game.Home, "program");
        foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith("Russian.csv")))
        {
            string copy = Path.Combine(game.Folder, Path.GetRelativePath(AppContext.BaseDirectory, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        string output = game.Run(Commands(Splash, NewPlayer("Ann"), "show MainMenu", "quit"));

        Assert.Contains("MainMenu(Clone)/Play", output);
        Assert.DoesNotContain("MainMenu(Clone)/Language", output);
    }
}
