// Part of the host (the player): the scenes of the build, one line each, with the root objects and the components
// that the scripts expect each scene to hold. "Name(A, B)" is a root object with components A and B (types found by
// name in the game's and the stand-ins' assemblies; a missing one is logged), "Parent/Name(...)" a child,
// "*Name" a root kept across loads (DontDestroyOnLoad), "Name#Tag" a tagged one, "Button=Type.Method" a button wired
// to a method, as the inspector does. Objects are blank placeholders.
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
        "MapScene: MapUI(Canvas); MapUI/UserInfo(UserInfo); MapUI/MapUINormal(MapUINormal); MapUI/MapUINormal/Content/Home(ButtonHome, Button=ButtonHome.OnClick, Button=MapUINormal.OnHomeClick); MapUI/MapUINormal/Content/Play(Button=MapUINormal.OnPlayClick); MapUI/MapUINormal/Content/CharacterInfo(Button=MapUINormal.OnCharacterInfoClick); MapUI/MapUINormal/Content/Settings(Button=PopupPanelManager.ShowSettingBox); MapUI/MapUIInfo/Content/MapUITask(MapUITask); MapUI/MapUIEditer(MapUIEditer); MapUI/MapUICharacterInfo(CanvasGroupFade, MapUICharacterInfo); MapUI/SkinCustomizePanel(SkinCustomizePanel); CutsceneManager(CutsceneManager); EventCutsceneTrigger(EventCutsceneTrigger); Closeup(Closeup); EditorPressProgress(EditorPressProgress); HopEnvController(HopEnvController)",
        "LoadingScene: Main Camera#MainCamera(Camera); LoadingScene(LoadingScene)",
        "LevelScene: GridCamera#MainCamera(Camera, GridCamera, CameraShake); LevelUI(Canvas); LevelUI/UserInfo(UserInfo); LevelUI/LevelTopBar(LevelTopBar); LevelUI/SettingsBar(SettingsBar); EffectController(EffectController); AnimCurveManager(AnimCurveManager); LevelRobot(LevelRobot); LevelController(LevelController)",
        "LevelEditorScene: Main Camera#MainCamera(Camera); LevelEditorUI(Canvas); LevelEditorUI/UserInfo(UserInfo); LevelEditorController(LEAssets, OperationManager, PropertyViewManager, LECellViewManager, LevelEditorController)",
    };

    // The prefabs whose components the scripts look up, one line each: a path prefix, then the root's components, then
    // "; Child/Path(A, B)" parts: named children (a blank one per path part) with their components.
    public static readonly string[] Prefabs =
    {
        "Assets/Art/AbResources/HopEnv/Charactors/: NavMeshAgent, Animator, MapCharactorObject",
        "Assets/Art/AbResources/HopEnv/Areas/DoorwayPrefab/DoorwayPrefab.prefab: ; DoorwayDoor(MapEnviromentObject); DoorwayFlowers(MapEnviromentObject); DoorwayAutoDoor(Animator, MapAutoDoor); Doorway_P1(MapPoint); Doorway_P1/C1; Buildings/T_DoorwayRepairDoor(MapBuildingInfoObject); Buildings/T_DoorwayPlantFlowers(MapBuildingInfoObject); DoorwayAnimalArea(MapAnimalArea); DoorwayPond/Fish(SkeletonAnimation, MapFish)",
        "Assets/Art/AbResources/HopEnv/Areas/EntrancePrefab/EntrancePrefab.prefab: ; EntranceFloor(MapEnviromentObject); EntranceCouch(MapEnviromentObject); EntrancePainting(MapEnviromentObject); Entrance_P1(MapPoint); Entrance_P1/C1; Entrance_P2(MapPoint); Entrance_P2/C1; Entrance_P2/C4; Indicators/EntranceCouch(MapCameraViewPoint, MapIndicatorObject); Indicators/EntranceCouch/EditorView/icon(SpriteRenderer); Indicators/EntranceCouch/NoticeView; Indicators/EntrancePainting(MapCameraViewPoint, MapIndicatorObject); Indicators/EntrancePainting/EditorView/icon(SpriteRenderer); Indicators/EntrancePainting/NoticeView; Buildings/T_EntranceCleanFloor(MapBuildingInfoObject); Buildings/T_EntranceCouch(MapBuildingInfoObject); Buildings/T_EntranceHangPainting(MapBuildingInfoObject); Buildings/T_EntranceFramePainting(MapBuildingInfoObject); Buildings/T_EntranceMeettheNeighbors(MapBuildingInfoObject)",
        "Assets/Art/AbResources/HopEnv/Areas/BedroomPrefab/BedroomPrefab.prefab: ; BedroomWishtree(MapWishingTree); Bedroom_P1(MapPoint); Bedroom_P1/C9; Buildings/T_BedroomCleanWishtree(MapBuildingInfoObject)",
        "Assets/Art/AbResources/HopEnv/Areas/BedroomPrefab/BedroomWishtree_: MapWishingTreeItem",
        "MTPurchaseManager/MTIPurchasePlatformItem: StoreBillingPlatform",
        "Activity/EasterDay/Mapegg: MapEggManager",
        "Assets/Art/AbResources/DailyEventFoodTruck/DailyEventFoodTruck.prefab: IcecreamCar",
        "Level/Elements/: SkeletonAnimation",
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

    // A prefab line's parts: the root's components, then "Child/Path(A, B)" children (made by name) with theirs.
    private static List<KeyValuePair<GameObject, string>> PrefabParts(GameObject prefab, string body)
    {
        List<KeyValuePair<GameObject, string>> parts = new List<KeyValuePair<GameObject, string>>();
        string[] entries = body.Split(';');
        for (int i = 0; i < entries.Length; i++)
        {
            string entry = entries[i].Trim();
            GameObject target = prefab;
            int open = entry.IndexOf('(');
            if (i > 0)
            {
                target = prefab.transform.Find(open >= 0 ? entry.Substring(0, open).Trim() : entry).gameObject;
                entry = open >= 0 ? entry.Substring(open + 1, entry.LastIndexOf(')') - open - 1) : string.Empty;
            }
            foreach (string c in entry.Split(','))
                if (c.Trim().Length > 0)
                    parts.Add(new KeyValuePair<GameObject, string>(target, c.Trim()));
        }
        return parts;
    }

    private static void BuildPrefab(string path, GameObject prefab)
    {
        foreach (string line in Prefabs)
        {
            int colon = line.IndexOf(": ");
            if (!path.StartsWith(line.Substring(0, colon)))
                continue;
            foreach (KeyValuePair<GameObject, string> c in PrefabParts(prefab, line.Substring(colon + 2)))
            {
                Type type = FindType(c.Value);
                if (type != null && c.Key.GetComponent(type) == null)
                    c.Key.AddComponent(type);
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
                // "Button=Type.Method": the button's onClick as the inspector wires it, to Type on this object or above
                // it, or else the live one.
                int wired = name.IndexOf('=');
                if (wired >= 0)
                {
                    WireClick(go.GetComponent<UnityEngine.UI.Button>(), name.Substring(wired + 1));
                    continue;
                }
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

    private static void WireClick(UnityEngine.UI.Button button, string handler)
    {
        int dot = handler.LastIndexOf('.');
        Type type = FindType(handler.Substring(0, dot));
        MethodInfo method = type.GetMethod(handler.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        button.onClick.AddListener(() =>
        {
            Component target = null;
            for (Transform t = button.transform; t != null && target == null; t = t.parent)
                foreach (Component c in t.GetComponents<Component>())
                    if (type.IsInstanceOfType(c))
                        target = c;
            method.Invoke(target != null ? target : UnityEngine.Object.FindObjectOfType(type), null);
        });
    }

    // What the scene file holds in serialized fields that the scripts read, then Unity's OnAfterDeserialize.
    // Runs before the components' Awake (the scene is built inside a batch).
    private static void SetSceneData(Component c)
    {
        if (c is MapUIBase panel) panel.hopEnvStatus = (HopEnvStatus)Enum.Parse(typeof(HopEnvStatus), c.GetType().Name.Substring(5)); // MapUI<Status>, shown in that status
        if (c is MapUIEditer editer) { UIElementEffect back = editer.backButton; back.activeChange = true; back.activeChangeTarget = back.effectView.gameObject; back.showAction = back.gameObject.AddComponent<UIElementEffectFadeInAction>(); back.hideAction = back.gameObject.AddComponent<UIElementEffectFadeOutAction>(); back.activeChangeTarget.SetActive(false); } // its back button fades its content in and out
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
