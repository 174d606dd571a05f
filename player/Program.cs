// The console player: builds the scene (Scene.cs), runs it frame by frame on the engine stand-in
// and carries out one command a line from standard input (Commands.cs).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string save = "save";
        bool developer = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--save" && i + 1 < args.Length)
            {
                save = args[++i];
            }
            else if (args[i] == "--developer")
            {
                developer = true;
            }
        }
        Application.persistentDataPath = Path.GetFullPath(save);
        Directory.CreateDirectory(Application.persistentDataPath);

        Scene.Build(developer);
        Engine.Frame();

        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            if (line == "quit")
            {
                break;
            }
            Commands.Run(line);
        }
        Engine.ApplicationQuit();
        return 0;
    }
}
