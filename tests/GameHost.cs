using System;
using System.IO;
using System.Reflection;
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
        Reset();
        Application.dataPath = AssetsPath;
        string persistent = Path.Combine(Path.GetTempPath(), "program-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(persistent);
        Application.persistentDataPath = persistent;
    }

    /// A second start of the program on the same saved data: every object and the engine's state reset, the
    /// persistent data folder kept.
    public static void Restart()
    {
        string persistent = Application.persistentDataPath;
        Reset();
        Application.persistentDataPath = persistent;
    }

    // What a new process starts without: every object and the engine's state, the game's plain-class
    // instances held in a static field of their own type (the configs' and managers' Current), and the
    // handlers registered with the framework's event and binding registries.
    static void Reset()
    {
        EngineLoop.Reset();
        foreach (Type registry in new[] { typeof(QuabeRex.EventManager), typeof(QuabeRex.ModelBinder) })
            foreach (FieldInfo field in registry.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                if (field.GetValue(null) is System.Collections.IDictionary handlers)
                    handlers.Clear();
        foreach (Type type in typeof(GameConfig).Assembly.GetTypes())
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (field.FieldType == type && !field.IsLiteral && !field.IsInitOnly && !type.IsValueType && !type.ContainsGenericParameters)
                    field.SetValue(null, null);
    }
}
