using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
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

    // The program's start as the player runs it: LauncherScene, then frames until the map is up and its
    // entry popups have run.
    public static void Launch()
    {
        Start();
        FromTheLauncherToTheMap();
    }

    // A second start on the same saved data, up to the map.
    public static void Relaunch()
    {
        Restart();
        FromTheLauncherToTheMap();
    }

    public static void FromTheLauncherToTheMap()
    {
        SceneTable.Register();
        SceneManager.LoadSceneNow("LauncherScene", LoadSceneMode.Single);
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "MapScene"
            && GameManager.Instance.CurrSceneType == SceneType.MapScene && HopEnvController.Current != null, 300));
        EngineLoop.Run(30);
        // A first start opens the version-update mail, a box over the map that holds the other entry popups back;
        // the player closes it.
        if (MailBoxUI.current != null)
        {
            MailBoxUI.current.OnClose();
            EngineLoop.Run(30);
        }
    }

    // A tap as the player gives it: down, a frame, up over the same object, then frames for its effects.
    public static void Click(GameObject go)
    {
        HostInput.Down(go);
        EngineLoop.Step();
        HostInput.Up(go);
        EngineLoop.Run(10);
    }

    public static void Click(string name)
    {
        GameObject go = HostInput.Find(name);
        Assert.True(go != null, "no active object " + name);
        Click(go);
    }

    // The one box of that type, shown on the UI's box holder.
    public static T Shown<T>() where T : Component
    {
        T box = UnityEngine.Object.FindObjectOfType<T>();
        Assert.True(box != null, typeof(T).Name + " not shown");
        Assert.True(box.gameObject.activeInHierarchy);
        Assert.Same(UIManager.Instance.GetHolderByType(UIHolderType.Box), box.transform.parent);
        return box;
    }

    // After a box's close: a few frames, then no box of that type is left.
    public static void Gone<T>() where T : Component
    {
        EngineLoop.Run(2);
        Assert.Null(UnityEngine.Object.FindObjectOfType<T>());
    }

    // What a new process starts without: every object and the engine's state, the map's popup queue, the tutorial
    // step a scene has settled on, the level editor's test level, the game's plain-class instances held in a static
    // field of their own type (the configs' and managers' Current), and the handlers registered with the framework's
    // event and binding registries.
    static void Reset()
    {
        EngineLoop.Reset();
        UnityEngine.Random.InitState(0);
        OrderActionManager.ClearActions();
        TutorManager.CurrentSceneTutor = 0;
        LevelEditor.LevelEditorController.testLevelConf = null;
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
