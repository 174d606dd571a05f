// Runs the built console player as its own process (the game keeps its singletons in statics),
// on a save folder of the test's own, feeds it commands and returns what it printed.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public static class PlayerProcess
{
    public static string NewSave()
    {
        string dir = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string SavePath(string save) => Path.Combine(save, "DefaultUser.json");

    public static JObject ReadSave(string save) => JObject.Parse(File.ReadAllText(SavePath(save)));

    // A new player's save, started and quit once, then changed as the test needs.
    public static string SaveWith(Action<JObject> change)
    {
        string save = NewSave();
        Run(save, "quit");
        JObject data = ReadSave(save);
        change(data);
        File.WriteAllText(SavePath(save), data.ToString());
        return save;
    }

    public static string Run(string save, params string[] commands) => RunWith(new string[0], save, commands);

    // Starts the built player on the save folder, its input and output redirected.
    public static Process Start(string save, params string[] options)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "player.dll"));
        start.ArgumentList.Add("--save");
        start.ArgumentList.Add(save);
        foreach (string option in options)
        {
            start.ArgumentList.Add(option);
        }
        start.Environment["LANG"] = "en_US.UTF-8";
        return Process.Start(start);
    }

    // Runs the player with more options (such as --developer).
    public static string RunWith(string[] options, string save, params string[] commands)
    {
        using (Process process = Start(save, options))
        {
            var output = process.StandardOutput.ReadToEndAsync();
            var errors = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(string.Join("\n", commands) + "\n");
            process.StandardInput.Close();
            Assert.True(process.WaitForExit(300000), "the player did not end");
            return output.Result + errors.Result;
        }
    }

    // Waits for the game's background writer until the save in this folder shows what the test
    // waits for, a few seconds at most (a save still being written does not parse).
    public static JObject WaitForSave(string save, Func<JObject, bool> done)
    {
        for (var watch = Stopwatch.StartNew(); watch.Elapsed.TotalSeconds < 5; System.Threading.Thread.Sleep(20))
        {
            try
            {
                JObject data = ReadSave(save);
                if (done(data))
                {
                    return data;
                }
            }
            catch (Exception)
            {
            }
        }
        throw new TimeoutException("the save was not written");
    }

    // The screen line of the object at this path (path, then what it shows).
    public static string Shown(string output, string path)
    {
        return output.Split('\n').LastOrDefault(l => l.StartsWith(path + " "));
    }
}
