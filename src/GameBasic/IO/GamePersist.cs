/*
 * The save system: save paths under Application.persistentDataPath, and one background worker
 * that runs submitted PersistTasks one at a time in the order submitted. The process waits for
 * the tasks still queued before it ends, so a save made on quit is written.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class GamePersist
{
    private static BlockingCollection<PersistTask> s_Tasks;
    private static Thread s_Worker;

    public static void Init()
    {
        if (s_Worker != null)
        {
            return;
        }
        s_Tasks = new BlockingCollection<PersistTask>();
        s_Worker = new Thread(Run) { IsBackground = true, Name = "GamePersist" };
        s_Worker.Start();
        AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
        {
            s_Tasks.CompleteAdding();
            s_Worker.Join();
        };
    }

    public static string GetSavePath(string fileName)
    {
        return Path.Combine(Application.persistentDataPath, fileName);
    }

    public static void Submit(PersistTask task)
    {
        s_Tasks.Add(task);
    }

    private static void Run()
    {
        foreach (PersistTask task in s_Tasks.GetConsumingEnumerable())
        {
            try
            {
                task.Execute();
            }
            catch (Exception e)
            {
                Debug.LogError("GamePersist: " + task.type + " " + task.path + " failed: " + e.Message);
            }
        }
    }
}
