// Part of the host (the player): the scenes of the build, one line each, with the root objects and the components
// that the scripts expect each scene to hold. "Name(A, B)" is a root object with components A and B (types found by
// name in the game's and the stand-ins' assemblies; a missing one is logged), "Parent/Name(...)" a child,
// "*Name" a root kept across loads (DontDestroyOnLoad), "Name#Tag" a tagged one. Objects are blank placeholders.
// Awake runs in table order once the whole scene exists, so a scene's managers come before the scripts that use them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneTable
{
    public static readonly string[] Lines =
    {
        "LauncherScene: Main Camera#MainCamera(Camera); *Global(EventSystem); Global/LoadingTips(LoadingTips); Global/ConnectingServerCanvas(ConnectingServerCanvas); Global/HopHelpshift(HopHelpshift); Cheat(Cheat); PopupPanelManager(PopupPanelManager); GameObjectPoolManager(GameObjectPoolManager); FPSHelper(FPSHelper); Timmer(Timmer); UnityPerformanceHelper(UnityPerformanceHelper); Launcher(Launcher)",
        "MapScene: MapUI(Canvas); MapUI/UserInfo(UserInfo); CutsceneManager(CutsceneManager); EventCutsceneTrigger(EventCutsceneTrigger); Closeup(Closeup); EditorPressProgress(EditorPressProgress); HopEnvController(HopEnvController)",
        "LoadingScene: Main Camera#MainCamera(Camera); LoadingScene(LoadingScene)",
        "LevelScene: GridCamera#MainCamera(Camera, GridCamera, CameraShake); LevelUI(Canvas); LevelUI/LevelTopBar(LevelTopBar); LevelUI/SettingsBar(SettingsBar); EffectController(EffectController); AnimCurveManager(AnimCurveManager); LevelRobot(LevelRobot); LevelController(LevelController)",
        "LevelEditorScene: Main Camera#MainCamera(Camera); LevelEditorController(LEAssets, OperationManager, PropertyViewManager, LECellViewManager, LevelEditorController)",
    };

    // The prefabs whose components the scripts look up, one line each: a path prefix, then the root's components.
    public static readonly string[] Prefabs =
    {
        "Assets/Art/AbResources/HopEnv/Charactors/: NavMeshAgent, Animator, MapCharactorObject",
        "MTPurchaseManager/MTIPurchasePlatformItem: StoreBillingPlatform",
    };

    private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

    // Registers every scene of the table with the stand-in's SceneManager.
    public static void Register()
    {
        foreach (string line in Lines)
        {
            int colon = line.IndexOf(':');
            string scene = line.Substring(0, colon).Trim();
            string body = line.Substring(colon + 1);
            SceneManager.HostRegisterScene(scene, () => Build(scene, body));
        }
        Placeholder.PrefabBuilder = BuildPrefab;
    }

    private static void BuildPrefab(string path, GameObject prefab)
    {
        foreach (string line in Prefabs)
        {
            int colon = line.IndexOf(": ");
            if (!path.StartsWith(line.Substring(0, colon)))
                continue;
            foreach (string c in line.Substring(colon + 2).Split(','))
            {
                Type type = FindType(c.Trim());
                if (type != null && prefab.GetComponent(type) == null)
                    prefab.AddComponent(type);
            }
        }
    }

    private static void Build(string scene, string body)
    {
        Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
        foreach (string part in body.Split(';'))
        {
            string entry = part.Trim();
            if (entry.Length == 0)
                continue;
            string path = entry;
            string[] components = new string[0];
            int open = entry.IndexOf('(');
            if (open >= 0)
            {
                path = entry.Substring(0, open).Trim();
                components = entry.Substring(open + 1, entry.LastIndexOf(')') - open - 1).Split(',');
            }
            bool keep = path.StartsWith("*");
            if (keep)
                path = path.Substring(1);
            string tag = null;
            int hash = path.IndexOf('#');
            if (hash >= 0)
            {
                tag = path.Substring(hash + 1);
                path = path.Substring(0, hash);
            }
            GameObject go = MakeObject(made, path);
            if (tag != null)
                go.tag = tag;
            if (keep)
                UnityEngine.Object.DontDestroyOnLoad(go);
            foreach (string c in components)
            {
                string name = c.Trim();
                if (name.Length == 0)
                    continue;
                Type type = FindType(name);
                if (type == null)
                {
                    Debug.LogError("SceneTable: " + scene + ": no component type '" + name + "'");
                    continue;
                }
                Component added = Placeholder.AddComponent(go, type);
                SetSceneData(added);
            }
        }
    }

    // What the scene file holds in serialized fields that the scripts read, then Unity's OnAfterDeserialize.
    // Runs before the components' Awake (the scene is built inside a batch).
    private static void SetSceneData(Component c)
    {
        if (c is GameObjectPoolManager pool)
        {
            // One (empty) pool list for each place but None, in PoolPlace order.
            int places = Enum.GetValues(typeof(PoolPlace)).Length - 1;
            pool.configArray = new GameObjectPoolManager.ArrayWrapper[places];
            for (int i = 0; i < places; i++)
                pool.configArray[i] = new GameObjectPoolManager.ArrayWrapper();
        }
        try
        {
            if (c is ISerializationCallbackReceiver receiver)
                receiver.OnAfterDeserialize();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private static GameObject MakeObject(Dictionary<string, GameObject> made, string path)
    {
        if (made.TryGetValue(path, out GameObject go))
            return go;
        int slash = path.LastIndexOf('/');
        go = Placeholder.CreateGameObject(slash >= 0 ? path.Substring(slash + 1) : path, false);
        if (slash >= 0)
            go.transform.SetParent(MakeObject(made, path.Substring(0, slash)).transform, false);
        made[path] = go;
        return go;
    }

    // A component type by its name or full name, from the game's assembly first, then the stand-ins'.
    public static Type FindType(string name)
    {
        if (s_types.TryGetValue(name, out Type found))
            return found;
        foreach (string assembly in new[] { "Program", "UnityEngine", "Sdks" })
        {
            Assembly a;
            try
            {
                a = Assembly.Load(assembly);
            }
            catch (Exception)
            {
                continue;
            }
            foreach (Type t in a.GetTypes())
            {
                if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                {
                    found = t;
                    break;
                }
            }
            if (found != null)
                break;
        }
        s_types[name] = found;
        return found;
    }
}
