using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// The test's host: starts each test clean (every object destroyed, timers, coroutines, scenes and time reset),
/// points the stand-in's data path at the repository's Assets and gives each test a fresh persistent data folder.
public static class GameHost
{
    public static string AssetsPath
    {
        get
        {
            string dir = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "Assets", "ConfCreator")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "Assets");
        }
    }

    public static void Start()
    {
        EngineLoop.Reset();
        Application.dataPath = AssetsPath;
        string persistent = Path.Combine(Path.GetTempPath(), "program-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(persistent);
        Application.persistentDataPath = persistent;
    }
}
