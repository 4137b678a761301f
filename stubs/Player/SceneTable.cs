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
        "MapScene: MapUI(Canvas); MapUI/UserInfo(UserInfo); MapUI/MapUINormal(MapUINormal); MapUI/MapUINormal/Content/Home(ButtonHome, Button=ButtonHome.OnClick, Button=MapUINormal.OnHomeClick); MapUI/MapUINormal/Content/Play(Button=MapUINormal.OnPlayClick); MapUI/MapUINormal/Content/CharacterInfo(Button=MapUINormal.OnCharacterInfoClick); MapUI/MapUINormal/Content/Settings(Button=PopupPanelManager.ShowSettingBox); MapUI/MapUINormal/Content/Shop(Button=PopupPanelManager.ShowDiamondShopBox); MapUI/MapUINormal/Content/Social(Button=MapUINormal.OnSocialClick); MapUI/MapUINormal/Content/MailBox(HopUIMailBoxEntry, MapMailBoxTips); MapUI/MapUIInfo/Content/MapUITask(MapUITask); MapUI/MapUIEditer(MapUIEditer); MapUI/MapUICharacterInfo(CanvasGroupFade, MapUICharacterInfo); MapUI/SkinCustomizePanel(SkinCustomizePanel); MapUI/MapUISocial/Close(Button=MapUISocial.OnCloseClick); MapUI/MapUISocial(CanvasGroupFade, MapUISocial); MapUI/MapUIVisit/Back(Button=HopEnvController.FinishedVisit); MapUI/MapUIVisit(MapUIVisit); CutsceneManager(CutsceneManager); EventCutsceneTrigger(EventCutsceneTrigger); Closeup(Closeup); EditorPressProgress(EditorPressProgress); TutorialManager(TutorialManager); HopEnvController(HopEnvController); MapUI/MapButtonEntryContainer(MapButtonEntryContainer); MapUI/MapButtonEntryContainer/DailyBonus/Content(Button=HopUIDailyBonusEntry.OnClick); MapUI/MapButtonEntryContainer/DailyBonus(HopUIDailyBonusEntry); MapUI/MapButtonEntryContainer/DiamondGift/Content(Button=HopUIDiamondGiftEntry.OnClick); MapUI/MapButtonEntryContainer/DiamondGift(HopUIDiamondGiftEntry); MapUI/MapButtonEntryContainer/FeatureGift/Content(Button=FeatureGiftEntry.OnClick); MapUI/MapButtonEntryContainer/FeatureGift(FeatureGiftEntry); MapUI/MapButtonEntryContainer/FoodTruck/Content(Button=FoodTruckActivityEntry.OnClick); MapUI/MapButtonEntryContainer/FoodTruck(FoodTruckActivityEntry); MapUI/MapButtonEntryContainer/PiggyBank/Content(Button=SaveMoneyActivityEntry.OnClick); MapUI/MapButtonEntryContainer/PiggyBank(SaveMoneyActivityEntry); MapUI/MapButtonEntryContainer/Balloon/Content(HighLightButton, Button=BalloonActivityEntry.OnClick); MapUI/MapButtonEntryContainer/Balloon(BalloonActivityEntry); MapUI/MapButtonEntryContainer/Easter/Content(Button=EasterDayActivityEntry.OnClick); MapUI/MapButtonEntryContainer/Easter/Content/EggCounter(EasterDayActivityEntryEggCounter); MapUI/MapButtonEntryContainer/Easter(EasterDayActivityEntry)",
        "LoadingScene: Main Camera#MainCamera(Camera); LoadingScene(LoadingScene)",
        "LevelScene: GridCamera#MainCamera(Camera, GridCamera, CameraShake); LevelUI(Canvas); LevelUI/UserInfo(UserInfo); LevelUI/LevelTopBar(LevelTopBar); LevelUI/SettingsBar(SettingsBar); EffectController(EffectController); AnimCurveManager(AnimCurveManager); LevelRobot(LevelRobot); LevelController(LevelController)",
        "LevelEditorScene: Main Camera#MainCamera(Camera); LevelEditorUI(Canvas); LevelEditorUI/UserInfo(UserInfo); LevelEditorController(LEAssets, OperationManager, PropertyViewManager, LECellViewManager, LevelEditorController)",
    };

    // The prefabs whose components the scripts look up, one line each: a path prefix, then the root's components, then
    // "; Child/Path(A, B)" parts: named children (a blank one per path part) with their components.
    public static readonly string[] Prefabs =
    {
        "Assets/Art/AbResources/HopEnv/Charactors/: NavMeshAgent, Animator, MapCharactorObject",
        "Assets/Art/AbResources/HopEnv/Areas/DoorwayPrefab/DoorwayPrefab.prefab: ; DoorwayDoor(MapEnviromentObject); DoorwayFlowers(MapEnviromentObject); DoorwayAutoDoor(Animator, MapAutoDoor); Doorway_P1(MapPoint); Doorway_P1/C1; Buildings/T_DoorwayRepairDoor(MapBuildingInfoObject); Buildings/T_DoorwayPlantFlowers(MapBuildingInfoObject); DoorwayAnimalArea(MapAnimalArea); DoorwayAnimalArea/birdsHolder/BirdPoint1(MapBirdPoint); DoorwayAnimalArea/birdsHolder/BirdPoint2(MapBirdPoint); DoorwayAnimalArea/birdsHolder/BonusBirdPoint(MapBirdPoint); DoorwayAnimalArea/southPoint(MapBirdPoint); DoorwayPond/Fish(SkeletonAnimation, MapFish)",
        "Assets/Art/AbResources/HopEnv/Areas/EntrancePrefab/EntrancePrefab.prefab: ; EntranceFloor(MapEnviromentObject); EntranceCouch(MapEnviromentObject); EntrancePainting(MapEnviromentObject); Entrance_P1(MapPoint); Entrance_P1/C1; Entrance_P2(MapPoint); Entrance_P2/C1; Entrance_P2/C4; Indicators/EntranceCouch(MapCameraViewPoint, MapIndicatorObject); Indicators/EntranceCouch/EditorView/icon(SpriteRenderer); Indicators/EntranceCouch/NoticeView; Indicators/EntrancePainting(MapCameraViewPoint, MapIndicatorObject); Indicators/EntrancePainting/EditorView/icon(SpriteRenderer); Indicators/EntrancePainting/NoticeView; Buildings/T_EntranceCleanFloor(MapBuildingInfoObject); Buildings/T_EntranceCouch(MapBuildingInfoObject); Buildings/T_EntranceHangPainting(MapBuildingInfoObject); Buildings/T_EntranceFramePainting(MapBuildingInfoObject); Buildings/T_EntranceMeettheNeighbors(MapBuildingInfoObject)",
        "Assets/Art/AbResources/HopEnv/Areas/BedroomPrefab/BedroomPrefab.prefab: ; BedroomWishtree(MapWishingTree); Bedroom_P1(MapPoint); Bedroom_P1/C9; Buildings/T_BedroomCleanWishtree(MapBuildingInfoObject)",
        "Assets/Art/AbResources/HopEnv/Areas/BedroomPrefab/BedroomWishtree_: MapWishingTreeItem",
        "MTPurchaseManager/MTIPurchasePlatformItem: StoreBillingPlatform",
        "Popup/FoodTruckActivityMainUI: FoodTruckActivityMainUI; GiftBoxes/GiftBox0; GiftBoxes/GiftBox1; GiftBoxes/GiftBox2; GiftBoxes/GiftBox3; GiftBoxes/GiftBox4; GiftBoxes/GiftBox5; GiftBoxes/GiftBox6; GiftBoxes/GiftBox7",
        "Popup/EasterDayActivityMainUI: EasterDayActivityMainUI; Eggs/Egg1(SkeletonGraphic); Eggs/Egg2(SkeletonGraphic); Eggs/Egg3(SkeletonGraphic); Eggs/Egg4(SkeletonGraphic); Eggs/Egg5(SkeletonGraphic)",
        "Popup/HopUIDailyBonus: HopUIDailyBonus; Cells/Day1(HopUIDailyBonusCell); Cells/Day2(HopUIDailyBonusCell); Cells/Day3(HopUIDailyBonusCell); Cells/Day4(HopUIDailyBonusCell); Cells/Day5(HopUIDailyBonusCell)",
        "Popup/DiamondShopBox: DiamondShopBox; Items/Item1(DiamondShopItem); Items/Item2(DiamondShopItem); Items/Item3(DiamondShopItem); Items/Item4(DiamondShopItem); Items/Item5(DiamondShopItem); Items/Item6(DiamondShopItem)",
        "Popup/StarAwards: UILevelReward; CoinReward/Coin/LabelCoinReward(Text)",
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
            List<KeyValuePair<GameObject, string>> parts = PrefabParts(prefab, line.Substring(colon + 2));
            foreach (KeyValuePair<GameObject, string> c in parts)
            {
                Type type = FindType(c.Value);
                if (type != null && c.Key.GetComponent(type) == null)
                    c.Key.AddComponent(type);
            }
            WireArrays(prefab, parts);
            SetPrefabData(prefab);
        }
    }

    // What a prefab holds in serialized fields that the scripts read (as SetSceneData for a scene's objects).
    private static void SetPrefabData(GameObject prefab)
    {
        foreach (MapAnimalArea area in prefab.GetComponentsInChildren<MapAnimalArea>(true))
        {
            // Its bird points under birdsHolder, the point birds leave by, and two ambient birds.
            area.birdsHolder = area.transform.Find("birdsHolder");
            area.southPoint = area.transform.Find("southPoint").GetComponent<MapBirdPoint>();
            area.southPoint.transform.localPosition = new Vector3(-20f, 0f, 0f);
            area.birdCount = 2;
        }
        foreach (FoodTruckActivityMainUI truck in prefab.GetComponents<FoodTruckActivityMainUI>())
        {
            // Its eight gift boxes (milestones 2, 5, 9 and 15, before and reached), all hidden at first.
            Transform boxes = prefab.transform.Find("GiftBoxes");
            truck.giftBoxIcons = new GameObject[boxes.childCount];
            for (int i = 0; i < boxes.childCount; i++)
            {
                truck.giftBoxIcons[i] = boxes.GetChild(i).gameObject;
                truck.giftBoxIcons[i].SetActive(false);
            }
        }
        foreach (UILevelReward reward in prefab.GetComponents<UILevelReward>()) // the coin counter's group, hidden once the coins fly
            reward.LabelCoinReward = reward.transform.Find("CoinReward/Coin/LabelCoinReward").GetComponent<UnityEngine.UI.Text>();
        foreach (MapBirdPoint point in prefab.GetComponentsInChildren<MapBirdPoint>(true))
            if (point.name.StartsWith("Bonus")) // the bonus birds of BirdsWeights
                point.targetBirdTypes = new[] { BirdType.BlackMagpie, BirdType.WhiteHomer, BirdType.Flamingo, BirdType.Peacock, BirdType.BaldEagle };
    }

    // A root component's public array of components holds the line's children that carry its element type, in table
    // order, as the inspector wires a list of a prefab's parts (DiamondShopBox.items).
    private static void WireArrays(GameObject prefab, List<KeyValuePair<GameObject, string>> parts)
    {
        foreach (Component owner in prefab.GetComponents<Component>())
        {
            foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type element = f.FieldType.GetElementType();
                if (!f.FieldType.IsArray || !typeof(Component).IsAssignableFrom(element) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    continue;
                List<Component> found = new List<Component>();
                foreach (KeyValuePair<GameObject, string> c in parts)
                    if (c.Key != prefab && FindType(c.Value) == element)
                        found.Add(c.Key.GetComponent(element));
                if (found.Count == 0)
                    continue;
                Array array = Array.CreateInstance(element, found.Count);
                for (int i = 0; i < found.Count; i++)
                    array.SetValue(found[i], i);
                f.SetValue(owner, array);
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
        if (c is HopEnvController hop) { hop.mapCamera.camera.tag = "MainCamera"; hop.uiRoot.worldCamera = hop.mapCamera.camera; } // the map's camera is the scene's, and draws its UI canvas
        if (c is MapButtonEntryContainer column) { column.inCurveAction = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.6f, 0f)); column.upCurveAction = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)); } // slide from the start x to the target (the first 60% is read), move up from 0 to 1
        if (c is MapButtonEntry entry) while (entry.transform.childCount > 1) entry.transform.GetChild(1).SetParent(entry.transform.GetChild(0), false); // its parts (label, icon, counter) sit in its content, the first child
        if (c is EasterDayActivityEntry easter) { UnityEngine.Object.DestroyImmediate(easter.counter.gameObject); easter.counter = easter.transform.Find("Content/EggCounter").GetComponent<EasterDayActivityEntryEggCounter>(); } // its egg counter is the one in its content
        if (c is BalloonActivityEntry balloon) { UnityEngine.Object.DestroyImmediate(balloon.content.gameObject); balloon.content = (RectTransform)balloon.transform.GetChild(0); } // its content is the first child (its button)
        if (c is MapUISocial social)
        {
            // The new-visitor count sits in its own badge, the item template on the items' holder; an item's box
            // ([HideInInspector]) is set when the panel shows.
            GameObject badge = Placeholder.CreateGameObject("newVisitors", false);
            badge.transform.SetParent(social.visitorGroup.transform, false);
            social.visitorNew.transform.SetParent(badge.transform, false);
            social.itemPrefab.transform.SetParent(social.itemHolder, false);
            if (social.itemPrefab.box != null)
                UnityEngine.Object.DestroyImmediate(social.itemPrefab.box.gameObject);
            // Its OnDestroy unhooks from the visit item's tutorial part, and the stand-in destroys a panel's children
            // before it: that item (a blank) sits beside the panel, destroyed after it.
            social.visitNeighbour.SetParent(social.transform.parent, false);
            social.visitNeighbour.SetAsFirstSibling();
        }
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
