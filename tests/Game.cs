using System;
using System.Diagnostics;
using System.IO;

/// <summary>Runs the example as its user does: a child process fed commands on standard input, with its own profile folders.</summary>
public sealed class Game : IDisposable
{
    public string Home { get; } = Directory.CreateTempSubdirectory("belmera").FullName;

    public string ProfilesPath => Path.Combine(Home, "DalvetraEntertainment", "TaldaRex", "BakingBustle 2", "SE");

    public int ExitCode { get; private set; }

    /// <summary>Runs the commands, one a line, and returns what the program printed.</summary>
    public string Run(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.Environment["XDG_CONFIG_HOME"] = Home;
        start.Environment["HOME"] = Home;
        using var process = Process.Start(start);
        process.ErrorDataReceived += (_, _) => { };
        process.BeginErrorReadLine();
        process.StandardInput.Write(string.Join("\n", commands) + "\n");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        ExitCode = process.ExitCode;
        return output;
    }

    public void Dispose() => Directory.Delete(Home, true);
}
