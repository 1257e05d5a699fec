using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

/// <summary>Runs the example as its user does: a child process fed commands on standard input, with its own profile folders.</summary>
public sealed class Game : IDisposable
{
    /// <summary>
    /// Each instance gets a fresh folder, so tests never share profiles; Dispose deletes it along
    /// with everything saved under it.
    /// </summary>
    public string Home { get; } = Directory.CreateTempSubdirectory("belmera").FullName;

    public string ProfilesPath => Path.Combine(Home, "DalvetraEntertainment", "TaldaRex", "BakingBustle 2", "SE");

    public int ExitCode { get; private set; }

    /// <summary>The program's folder (with its StreamingAssets).</summary>
    public string Folder { get; set; } = AppContext.BaseDirectory;

    /// <summary>Runs the commands, one a line, and returns what the program printed.</summary>
    public string Run(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(Folder, "Example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = Folder,
        };
        // Both variables point at Home so the child's per-user files land under it, whichever of
        // the two the platform reads.
        start.Environment["XDG_CONFIG_HOME"] = Home;
        start.Environment["HOME"] = Home;
        using var process = Process.Start(start);
        // Standard error is drained and discarded in the background, so a full error pipe cannot
        // block the child while standard output is read to the end.
        process.ErrorDataReceived += (_, _) => { };
        process.BeginErrorReadLine();
        // The trailing newline ends the last command, and closing input tells the program that no
        // more commands will come.
        process.StandardInput.Write(string.Join("\n", commands) + "\n");
        process.StandardInput.Close();
        // Output is read to its end before WaitForExit; waiting first could hang on a full output
        // pipe.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        // This holds only the last Run's code.
        ExitCode = process.ExitCode;
        return output;
    }

    /// <summary>A new player Bob at the first start: the name typed, the difficulty left as it is.</summary>
    public static readonly string[] NewBob = { "wait 10", "type NameField Bob", "click NewPlayerMenu/OK", "click DifficultyMenu/OK", "wait 1" };

    /// <summary>Commands and lists of commands, flattened.</summary>
    public static string[] Commands(params object[] parts) =>
        parts.SelectMany(p => p as string[] ?? (p is string s ? new[] { s } : Commands(((IEnumerable)p).Cast<object>().ToArray()))).ToArray();

    /// <summary>
    /// Reads the profile file directly; this throws if that player was never saved.
    /// </summary>
    public Profile Saved(string name = "Bob")
    {
        using var file = File.OpenRead(Path.Combine(ProfilesPath, name + ".profile"));
        return (Profile)new BinaryFormatter().Deserialize(file);
    }

    /// <summary>Bob (made at a first start if he isn't yet) with his saved profile as earlier play left it: the start comic seen, and the changes.</summary>
    public void Played(Action<Profile> changes = null)
    {
        // The profile is made by a real first start only when none exists, so earlier changes to
        // it are kept.
        if (!File.Exists(Path.Combine(ProfilesPath, "Bob.profile"))) Run(Commands(NewBob, "quit"));
        var profile = Saved();
        // Marking the start comic seen makes the next start go straight to the menus.
        profile.SavePersistentData("StartComic", 1);
        changes?.Invoke(profile);
        // File.Create truncates, so the changed profile replaces the old one.
        using var file = File.Create(Path.Combine(ProfilesPath, "Bob.profile"));
        new BinaryFormatter().Serialize(file, profile);
    }

    /// <summary>Asserts that the output shows the lines in this order.</summary>
    public static void InOrder(string output, params string[] lines)
    {
        // Each search starts where the previous match ended, so the lines must appear in order
        // without overlapping. A line listed twice must be printed twice.
        int at = 0;
        foreach (var line in lines)
        {
            int found = output.IndexOf(line, at, StringComparison.Ordinal);
            Assert.True(found >= 0, $"not shown (in order): {line}\n{output}");
            at = found + line.Length;
        }
    }

    public void Dispose() => Directory.Delete(Home, true);
}
