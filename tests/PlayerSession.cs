// A player process that a test talks to command by command, for tests whose next step depends on
// what the game shows (blocks stand at random places).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;

public sealed class PlayerSession : IDisposable
{
    const string Marker = "frames 0";
    readonly Process process;
    readonly StringBuilder output = new StringBuilder();

    public PlayerSession(string save)
    {
        process = PlayerProcess.Start(save);
        process.ErrorDataReceived += (sender, e) => { lock (output) { output.AppendLine(e.Data); } };
        process.BeginErrorReadLine();
    }

    // Everything the player printed so far.
    public string Output
    {
        get { lock (output) { return output.ToString(); } }
    }

    // Runs one command and returns what it printed.
    public string Do(string command)
    {
        process.StandardInput.WriteLine(command);
        process.StandardInput.WriteLine(Marker);
        var printed = new StringBuilder();
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null && line != "> " + Marker)
        {
            printed.AppendLine(line);
        }
        lock (output) { output.Append(printed); }
        return printed.ToString();
    }

    // Touches each live block where the screen shows it, stopping early once stop says so;
    // returns what the touches printed.
    public string TapEveryBlock(float seconds = 0.2f, Func<bool> stop = null)
    {
        var printed = new StringBuilder();
        foreach (Match block in Regex.Matches(Do("screen WorldRoot/SquarList"), @"_HPText ""[^""]*"" @(\d+),(\d+)"))
        {
            if (stop != null && stop())
            {
                break;
            }
            printed.Append(Do("touch " + block.Groups[1].Value + " " + block.Groups[2].Value + " " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }
        return printed.ToString();
    }

    // Taps the blocks, round after round, until the level after this one starts (the game checks
    // its level once a second).
    public void ClearLevel(int level)
    {
        for (int round = 0; round < 20 && !Output.Contains("Start Level_" + (level + 1) + " "); round++)
        {
            TapEveryBlock();
            Do("wait 1");
        }
    }

    public void Dispose()
    {
        process.StandardInput.WriteLine("quit");
        process.StandardInput.Close();
        lock (output) { output.Append(process.StandardOutput.ReadToEnd()); }
        process.WaitForExit(60000);
        process.Dispose();
    }
}
