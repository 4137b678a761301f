/*
 * Runs the map scene through a single kept MonoBehaviour. It instantiates character and area
 * content, registers the MapObjects, points, characters, environments and indicators it finds in
 * id-keyed dictionaries, and drives them from Update. LoadCharactorModel parents models under the
 * object created by LoadResouce, and Init places the registered characters on free points; Update
 * does nothing until Init has finished. Cutscene events registered in Awake pause or release
 * characters and schedule a deferred pause pass through _pauseDirtyFrameCount. ClickObject counts
 * repeated clicks on one object and plays a matching feedback cutscene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Actions;
using QuabeRex.Utils;
using CinemaDirector;

public class MapManager : MonoBehaviour
{
	/// <summary>
	/// Instantiated by LoadResouce; the last one that loads becomes the parent for character
	/// models.
	/// </summary>
	public static string[] defualtResouces = new string[]
	{
		"Assets/Art/AbResources/HopEnv/Charactors.prefab",
	};

	private GameObject _charactorsParentObj;

	/// <summary>
	/// Character moved by cheat movement in ShootingMap; the indexer there throws if this id is not
	/// a key of Charactors.
	/// </summary>
	public string currControlCharactorId = "C1";

    public Dictionary<string, MapArea> mapArea = new Dictionary<string, MapArea>();
	public Dictionary<string, MapPoint> MapPoints = new Dictionary<string, MapPoint>();
	public Dictionary<string, MapObject> MapObjects = new Dictionary<string, MapObject>();
	public Dictionary<string, MapCharactorObject> Charactors = new Dictionary<string, MapCharactorObject>();
	public Dictionary<string, MapEnviromentObject> Environments = new Dictionary<string, MapEnviromentObject>();
    public Dictionary<string, MapIndicatorObject> Indicators = new Dictionary<string, MapIndicatorObject>();
    public MapCamera mapCamera;
	public Transform defaultRotation;

    private MapAnimalArea _bonusLevelMapAnimalArea;
    /// <summary>
    /// While the doorway object is not found, the lookup repeats on each access and null is
    /// returned.
    /// </summary>
    public MapAnimalArea bonusLevelMapAnimalArea
    {
        get
        {
            if (null == _bonusLevelMapAnimalArea)
            {
                Transform door = transform.Find("DoorwayPrefab/DoorwayAnimalArea");
                if ((null != door))
                {
                    _bonusLevelMapAnimalArea = door.GetComponent<MapAnimalArea>();
                }
            }
            return _bonusLevelMapAnimalArea;
        }
    }


    public MapCameraViewPoint visitMapCameraViewPoint;

	#region Current
	/// <summary>
	/// Set by Awake to the first MapManager; any later instance destroys itself.
	/// </summary>
	private static MapManager _instance;
	public static MapManager Current
	{
		get
		{
			return _instance;
		}
	}
	#endregion

	#region User
	private UserModel _user;
	/// <summary>
	/// Reading falls back to a locally deserialized user when none was assigned. Assigning a
	/// different user rebuilds area views and skins and refreshes the wishing tree; assigning the
	/// same reference does nothing.
	/// </summary>
	public UserModel User
	{
		get
		{
			if(_user == null)
			{
				_user = UserModel.Create(false, null, UserDataDeserializeType.Local);
			}
			return _user;
		}
		set
		{
			if(_user != value)
			{
				_user = value;
				UpdateViews();
                RefreshMapWishingTree();
            }
		}
	}

	void RefreshMapWishingTree()
	{
		if(MapWishingTree.instance != null)
			MapWishingTree.instance.Refresh();
    }
	#endregion

	#region IsSelfMap
	/// <summary>
	/// Compares references, and reading User here may create the local fallback user.
	/// </summary>
	public bool IsSelfMap()
	{
		return User == GameManager.Instance.User;
	}
	#endregion

	#region GetPoint
	/// <summary>
	/// Returns null for an unknown id instead of throwing.
	/// </summary>
	public MapPoint GetPoint(string id)
	{
		MapPoint point = null;
		MapPoints.TryGetValue(id, out point);
		return point;
	}
	#endregion
	
	#region GetMapEnviromentObject
	public MapEnviromentObject GetMapEnviromentObject(string id)
	{
		MapEnviromentObject obj = null;
		Environments.TryGetValue(id, out obj);
		return obj;
	}
	#endregion

	#region NextPoints
	/// <summary>
	/// Point queued for a forced action. Update triggers it once it can act, clearing the locked
	/// points first and then this property.
	/// </summary>
	public MapPoint NextPoints
	{
		get;
		set;
	}
	#endregion

	#region NextCutsceneId
	/// <summary>
	/// Update checks this once and then clears it, so an id queued while feedback cannot play is
	/// dropped.
	/// </summary>
	public string NextCutsceneId
	{
		get;
		set;
	}
	#endregion

	#region Lock points
	/// <summary>
	/// Points that Update tries to trigger every unpaused frame. The list is emptied when a forced
	/// point fires or a blocking cutscene starts.
	/// </summary>
	private List<MapPoint> _lockMapPoints = new List<MapPoint>();
	/// <summary>
	/// Replaces rather than extends the locked set; unknown ids are skipped.
	/// </summary>
	public void LockMapPoints(List<string> mapPointIds)
	{
		ResetLockMapPoints();
		for(int i = 0; i < mapPointIds.Count; i++)
		{
			MapPoint mapPoint = Current.GetPoint(mapPointIds[i]);
			if(mapPoint != null)
			{
				_lockMapPoints.Add(mapPoint);
			}
		}
	}
	public void ResetLockMapPoints()
	{
		_lockMapPoints.Clear();
	}
	#endregion

	#region LoadResouce
	/// <summary>
	/// Attaches the default prefabs and adds one MapArea component per area config item. It then
	/// registers points only from areas that are both active and unlocked, after every area exists,
	/// and collects animal areas from the whole map object.
	/// </summary>
	public void LoadResouce()
	{
		for(int i = 0; i < defualtResouces.Length; i++)
		{
			GameObject go = AssetUtility.InstantiatePrefab(MapManager.defualtResouces[i]);
            if (go != null)
			{
				go.name = go.name.Replace("(Clone)", string.Empty);
				transform.AddChild(go.transform);
				_charactorsParentObj = go;
			}
		}

		List<GameObject> arr = new List<GameObject>();
        AreaConfig areaConfig = AreaConfig.Current;
		for (int i = 0; i < areaConfig.items.Count; i++)
		{
			AreaItem item = areaConfig.items[i];
			MapArea area = gameObject.AddComponent<MapArea>();
			area.Init(item, this);
			// Dictionary.Add throws if the config repeats an area id.
			mapArea.Add(item.id, area);
			if(area.IsActive && area.IsUnlock)
			{
				arr.Add(area.UnLockView);
			}
		}

		for(int i = 0; i < arr.Count; i++)
		{
			LoadMapPoints(arr[i]);
		}

        LoadAnimalArea(gameObject);
    }

	/// <summary>
	/// Only ids known to CharactorConfig get a model. Each model sits at the origin of the
	/// characters parent with its NavMeshAgent disabled, and its map objects are registered through
	/// LoadDataOfGameObject.
	/// </summary>
	public void LoadCharactorModel(MapArea area)
	{
		if(area.IsActive && area.IsUnlock)
		{
			string[] charactors = area.UnLockCharactors();
			for(int j = 0; j < charactors.Length; j++)
			{
				if(!CharactorConfig.Current.ContainsId(charactors[j]))
				{
					continue;
				}
				GameObject charactorGO = AssetUtility.InstantiatePrefab(string.Format("Assets/Art/AbResources/HopEnv/Charactors/{0}.prefab", charactors[j]));
				if(charactorGO != null)
				{
					charactorGO.name = charactors[j];
					_charactorsParentObj.transform.AddChild(charactorGO.transform);
					charactorGO.transform.localPosition = Vector3.zero;
					charactorGO.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
					LoadDataOfGameObject(charactorGO);
				}
			}
		}
	}

	/// <summary>
	/// Returns false at the first area found, scanning from the last config item back, that is
	/// active but still locked. Before returning it shows a download box while missing assets are
	/// downloading, or otherwise a reload-map alert. The named visit-home tutorial skips the check.
	/// </summary>
	public bool AreaResouceIsOK()
	{
		if (TutorialManager.Current != null
			&& TutorialManager.Current.Tutorial != null
			&& TutorialManager.Current.Tutorial.gameObject.name == "27.VisitHomeTutorial")
			return true;

		for (int i = AreaConfig.Current.items.Count-1; i >-1; i--)
		{
			AreaItem item = AreaConfig.Current.items[i];
			if(mapArea.ContainsKey(item.id))
			{
				if(mapArea[item.id].IsActive && !mapArea[item.id].IsUnlock)
				{
					if(!AssetBundleManager.Instance.IsMissingAssetsDownloadComplete())
					{
						PopupPanelManager.Current.ShowResourcesDownloadBox();
					}
					else
					{
						GameManager.Instance.ReloadingMapSceneWithAlert(PopupPanelType.Alert_DownloadFinishReloadMapScene, LangConfig.Current.GetLangByKey("ab.notice.reloadmap"));
					}
					return false;
				}
			}
		}
		return true;
	}

    /// <summary>
    /// Same scan without UI: the first active but locked area decides the result from the
    /// missing-asset download state, and with none the result is true.
    /// </summary>
    public bool AreaResourceIsDownloaded()
    {
        for (int i = AreaConfig.Current.items.Count - 1; i > -1; i--)
        {
            AreaItem item = AreaConfig.Current.items[i];
            if (mapArea.ContainsKey(item.id))
            {
                if (mapArea[item.id].IsActive && !mapArea[item.id].IsUnlock)
                {
                    if (!AssetBundleManager.Instance.IsMissingAssetsDownloadComplete())
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }
        return true;
    }

    #endregion


    #region Unity acts
    /// <summary>
    /// A second MapManager destroys its GameObject and returns before registering events, so only
    /// the kept instance receives them.
    /// </summary>
    private void Awake()
        {
            if(Current != null && Current != this)
            {
                MTDebug.LogError("[MapManager] Awake Curr has exist!");
                Destroy(gameObject);
                return;
            }
            else
            {
                _instance = this;
            }

        EventManager.RegisterEvent<Cutscene, CutsceneStartType>(CutsceneManager.CutsceneStartEvent, OnCutsceneStarted);
        EventManager.RegisterEvent<Cutscene, CutsceneStartType>(CutsceneManager.CutsceneFinishEvent, OnCutsceneFinished);
        EventManager.RegisterEvent<HashSet<string>>(MapObjectConfig.ITEMS_SPECIAL_ACTIVCE_COUNT_CHANGE, OnItemsSpecialActiveCountChange);
        EventManager.RegisterEvent<string>(TaskInfo.FinishTaskEvent, OnTaskFinished);
    }

    /// <summary>
    /// Each registration made in Awake is removed here with the same handler.
    /// </summary>
    void OnDestroy()
    {
        EventManager.UnregisterEvent<Cutscene, CutsceneStartType>(CutsceneManager.CutsceneStartEvent, OnCutsceneStarted);
        EventManager.UnregisterEvent<Cutscene, CutsceneStartType>(CutsceneManager.CutsceneFinishEvent, OnCutsceneFinished);
        EventManager.UnregisterEvent<HashSet<string>>(MapObjectConfig.ITEMS_SPECIAL_ACTIVCE_COUNT_CHANGE, OnItemsSpecialActiveCountChange);
        EventManager.UnregisterEvent<string>(TaskInfo.FinishTaskEvent, OnTaskFinished);
    }

    /// <summary>
    /// Map objects step before the pause check, so they advance even while paused or blocked. Every
    /// other step runs only while unpaused and unblocked.
    /// </summary>
    void Update()
	{
		if(!_init)
		{
			return;
		}

		// The pass runs on a frame after the change was recorded. While a blocking cutscene runs
		// it is retried each frame, since only UpdateObjectsPauseOrResume resets the counter to
		// -1.
		if(_pauseDirtyFrameCount > 0 && (Time.frameCount > _pauseDirtyFrameCount))
		{
			if (!CutsceneManager.Current.Has(CutsceneStartType.Block))
				UpdateObjectsPauseOrResume(_pause);
        }
		

		foreach(KeyValuePair<string, MapObject> kv in MapObjects)
		{
			if (kv.Value.gameObject.activeSelf)
			{
				kv.Value.Step();
			}
		}

		if(_pause || CutsceneManager.Current.Has(CutsceneStartType.Block))
		{
			return;
		}

		// The cooldown starts at 3 seconds on the first click of a new object, and running out
		// restarts the count. Example: clicks at 0 s and 2 s count 1 and 2; at 3 s the info
		// resets, so a click at 4 s counts as 1 again.
		if(_clickObjectCooldown > 0)
		{
			_clickObjectCooldown -= Time.deltaTime;
			if(_clickObjectCooldown <= 0)
			{
				ResetClickInfo();
			}
		}

		if(!String.IsNullOrEmpty(NextCutsceneId))
		{
			if(FeedbackConfig.Current.CanPlayFeedback())
			{
				CutsceneManager.Current.Play(NextCutsceneId, CutsceneStartType.MapNext);
			}
			NextCutsceneId = string.Empty;
		}

		if(NextPoints != null && NextPoints.CanAction(false))
		{
			ResetLockMapPoints();
			NextPoints.TriggerAction(true);
			NextPoints = null;
		}

        // Reshuffled each frame so no locked point always gets the first chance when several could
        // act.
        _lockMapPoints.RandomShuffle();
		for(int i = 0; i < _lockMapPoints.Count; i++)
		{
			MapPoint point = _lockMapPoints[i];
			if(!point.IsAction() && point.CanAction(false))
			{
				point.TriggerAction(false);
			}
		}

		foreach(KeyValuePair<string, MapPoint> kv in MapPoints)
		{
			if(kv.Value.IsActive())
			{
				kv.Value.Step();
			}
		}

		// Characters that report free status are sent on to another map point.
		foreach(KeyValuePair<string, MapCharactorObject> kv in Charactors)
		{
            if (kv.Value.IsFreeStatus(true, false))
            {
                kv.Value.ChangeMapPoint();
            }
		}


	}
		#endregion
	#region Load data
	/// <summary>
	/// Registers each MapObject under go by id, also in Charactors or Environments according to its
	/// runtime type, and restores its skin. Indicators are registered and reset. A duplicate id is
	/// logged and the later object skipped, so the first loaded wins.
	/// </summary>
	public void LoadDataOfGameObject(GameObject go)
	{
		MapObject[] objs = go.GetComponentsInChildren<MapObject>();
		for(int i = 0; i < objs.Length; i++)
		{
			MapObject obj = objs[i];
			if(MapObjects.ContainsKey(obj.id))
			{
				MTDebug.LogError("[MapManager]LoadDataOfGameObject: more than one MapObject = " + obj.id + ", go.name = " + go.name);
				continue;
			}

			MapObjects.Add(obj.id, obj);

			MapCharactorObject charactor = obj as MapCharactorObject;
			if(charactor != null)
			{
				Charactors.Add(obj.id, charactor);
			}

			MapEnviromentObject env = obj as MapEnviromentObject;
			if(env != null)
			{
				Environments.Add(obj.id, env);
			}

			obj.RecoverSkin();
		}

        MapIndicatorObject[] indicatorObjects = go.GetComponentsInChildren<MapIndicatorObject>();
        for (int i = 0; i < indicatorObjects.Length; i++)
        {
            MapIndicatorObject indicatorObj = indicatorObjects[i];
            if (Indicators.ContainsKey(indicatorObj.id))
            {
                MTDebug.LogError("[MapManager]LoadDataOfGameObject: more than one indicatorObject = " + indicatorObj.id + ", go.name = " + go.name);
                continue;
            }

            Indicators.Add(indicatorObj.id, indicatorObj);
            indicatorObj.Reset();
        }
    }

    /// <summary>
    /// Points without a MapPointItem are skipped. A free point is reset and added once to the idle
    /// list of each registered character it targets. Only characters already in Charactors are
    /// linked, so later calls from UpdateViews through LoadArea pick up characters loaded after the
    /// points.
    /// </summary>
    public void LoadMapPoints(GameObject go)
    {
        MapPoint[] points = go.GetComponentsInChildren<MapPoint>();
        for (int i = 0; i < points.Length; i++)
        {
            MapPoint point = points[i];
            if (point.MapPointItem == null)
            {
                MTDebug.LogError(" [MapManager]LoadDataOfGameObject: point.MapPointItem == null, id =  " + point.id + ", go.name = " + go.name);
                continue;
            }

            // An already known id keeps its first point, but the point is still checked for idle
            // linking below.
            if (!MapPoints.ContainsKey(point.id))
            {
                MapPoints.Add(point.id, point);
            }

            if (point.MapPointItem.type == (int)MapPointType.Free)
            {
                foreach (KeyValuePair<string, MapCharactorObject> kv in Charactors)
                {
                    if (point.IsIdelTarget(kv.Key))
                    {
                        if (!kv.Value.IdelPoints.Contains(point))
                        {
                            point.Reset();
                            kv.Value.IdelPoints.Add(point);
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region Init
    /// <summary>
    /// Set only at the end of Init; until then Update and the pause pass return early, and Init
    /// runs only once.
    /// </summary>
    private bool _init;

    public void Init()
    {
        if(_init)
        {
            return;
        }
        UpdateViews();
        RefreshMapWishingTree();

        // Groups active free points by their order value so characters are placed from the highest
        // order down.
        List<int> orders = new List<int>();
        Dictionary<int, List<MapPoint>> kv = new Dictionary<int, List<MapPoint>>();
        List<string> charactorIds = new List<string>();
        foreach(KeyValuePair<string, MapCharactorObject> v in Charactors)
        {
            charactorIds.Add(v.Key);
        }

		foreach(KeyValuePair<string, MapPoint> v in MapPoints)
		{
            if (v.Value.MapPointItem.type == (int)MapPointType.Free)
            {
				if (v.Value.IsActive())
				{
					if (!kv.ContainsKey(v.Value.MapPointItem.order))
					{
						orders.Add(v.Value.MapPointItem.order);
						kv.Add(v.Value.MapPointItem.order, new List<MapPoint>());
					}
					kv[v.Value.MapPointItem.order].Add(v.Value);
				}
            }
        }

        orders.Sort();
        for (int i = orders.Count - 1; i > -1; i--)
        {
            if (charactorIds.Count == 0)
                break;

            // Each order group starts at a random point and wraps around: with 4 points and index
            // 2, points are tried as 2, 3, 0, 1. Each point takes the first remaining character
            // that InitCharactors accepts, and placement stops once every character is placed.
            int index = UnityEngine.Random.Range(0, kv[orders[i]].Count);

            for (int j = index; j < kv[orders[i]].Count; j++)
            {
                if (charactorIds.Count == 0)
                    break;

                for (int n = 0; n < charactorIds.Count; n++)
                {
                    if (kv[orders[i]][j].InitCharactors(charactorIds[n]))
                    {
                        charactorIds.RemoveAt(n);
                        break;
                    }
                }
            }

            for (int j = 0; j < index; j++)
            {
                if (charactorIds.Count == 0)
                    break;

                for (int n = 0; n < charactorIds.Count; n++)
                {
                    if (kv[orders[i]][j].InitCharactors(charactorIds[n]))
                    {
                        charactorIds.RemoveAt(n);
                        break;
                    }
                }
            }
        }

        //初始化相机位置
        mapCamera.ViewTarget(Charactors["C1"].transform, -1);

		//try to play build cutscene,防止因为自动编号在动画播完之前，玩家切换了关卡，导致的编号等待问题。
		List<string> taskIds = User.GetTasks(TaskStatus.Build);
		// Only build tasks whose area is unlocked get their build cutscene played and replayed.
		for(int i = 0; i < taskIds.Count; i++)
		{
			TaskItem task = TaskConfig.Current.GetItem(taskIds[i]);
            if (task != null && mapArea[task.areaId].IsUnlock)
            {
                CutsceneManager.Current.Play(task.sBuildCutsceneId, CutsceneStartType.Task);
                Cutscene cutscene = CutsceneManager.Current.Get(task.sBuildCutsceneId);
                cutscene.Replay();
            }
        }

        // Queued rather than played, so Update starts it on the first unpaused, unblocked frame
        // after init.
        NextCutsceneId = FeedbackConfig.Current.GetEnterMapCutsceneId();
        _init = true;
    }
    #endregion

    #region Set object name
    public void SetObjectName(string key)
    {
        PopupPanelManager.Current.ShowInputNameBox(key);
    }

    // A task that unlocks a nameable object or pet (ObjectNameConfig) asks the player for its name.
    private void OnTaskFinished(string taskId)
    {
        // Each key unlocked by the task opens its own name input box.
        foreach (string key in ObjectNameConfig.Current.GetKeysUnlockedBy(taskId))
        {
            SetObjectName(key);
        }
    }
    #endregion

    #region Pause
    private bool _pause;
    /// <summary>
    /// Only records the state and the current frame; Update applies it to map objects on a later
    /// frame.
    /// </summary>
    public void SetPause(bool value)
    {
        _pause = value;
		_pauseDirtyFrameCount = Time.frameCount;
	}
    public bool IsPause()
    {
        return _pause;
    }

	/// <summary>
	/// -1 means no pause change is pending.
	/// </summary>
	private int _pauseDirtyFrameCount = -1;
	/// <summary>
	/// Ids of characters in a running blocking cutscene; the pause pass leaves them out.
	/// </summary>
	private HashSet<string> _pasusExceptKeys = new HashSet<string>();
    /// <summary>
    /// A running feedback cutscene is skipped first. Then every map object except the exempt ids,
    /// and every collected animal area, is paused or resumed.
    /// </summary>
    private void UpdateObjectsPauseOrResume(bool value)
	{
		if(!_init)
		{
			return;
		}

        if (CutsceneManager.Current.Has(CutsceneStartType.Feedback))
        {
            CutsceneManager.Current.Get(CutsceneStartType.Feedback).Skip();
        }

        _pauseDirtyFrameCount = -1;
		foreach(KeyValuePair<string, MapObject> kv in MapObjects)
		{
			if(!_pasusExceptKeys.Contains(kv.Key))
			{
                kv.Value.PauseOrResume(value);
			}
		}

		foreach(MapAnimalArea area in _mapAnimalArea)
		{
			area.PauseOrResume(value);
		}
	}
    #endregion

    #region Load and Resume
    /// <summary>
    /// LoadMapPoints ignores known ids for registration, so repeated calls do not duplicate points.
    /// </summary>
    public void LoadArea()
	{
		foreach(KeyValuePair<string, MapArea> kv in mapArea)
		{
			kv.Value.LoadResource();
			if(kv.Value.IsActive && kv.Value.IsUnlock)
			{
				LoadMapPoints(kv.Value.UnLockView);
			}
		}
	}
	private List<MapAnimalArea> _mapAnimalArea;
	/// <summary>
	/// Adds each MapAnimalArea under go once; a null go is ignored.
	/// </summary>
	public void LoadAnimalArea(GameObject go)
	{
		if(go == null)
		{
			return;
		}
		if(_mapAnimalArea == null)
		{
			_mapAnimalArea = new List<MapAnimalArea>();
		}
		MapAnimalArea[] areas = go.GetComponentsInChildren<MapAnimalArea>();
		for(int i = 0; i < areas.Length; i++)
		{
			if(!_mapAnimalArea.Contains(areas[i]))
			{
				_mapAnimalArea.Add(areas[i]);
			}
		}
	}
	/// <summary>
	/// Refreshes the map for the current user: area resources and points, every object's skin, and
	/// the active state of each non-null animal area.
	/// </summary>
	public void UpdateViews()
	{
		LoadArea();
		foreach(KeyValuePair<string, MapObject> kv in MapObjects)
		{
			kv.Value.RecoverSkin();
		}

		if(_mapAnimalArea != null)
		{
			foreach(MapAnimalArea area in _mapAnimalArea)
			{
				if(area != null)
				{
					area.UpdateActive();
				}
			}
		}
	}
	#endregion

	#region Cutscene event
	/// <summary>
	/// A blocking cutscene clears clicks, the forced point and the locked points. It exempts its
	/// characters from pausing, resets their animation and reapplies the pause state at once. A
	/// feedback cutscene pauses its characters, and any other cutscene attaches to its characters,
	/// resetting their animation when it asks to.
	/// </summary>
	public void OnCutsceneStarted(Cutscene cutscene, CutsceneStartType startType)
	{
        bool isBlock = CutsceneStartType.Block.Has(startType);
        bool isFeedback = (CutsceneStartType.Feedback == startType);

        if (isBlock)
        {
            ResetClickInfo();
            NextPoints = null;
            ResetLockMapPoints();
        }
        CharacterTrackGroup[] charactors = cutscene.CharacterTrackGroups;
		for(int i = 0; i < charactors.Length; i++)
		{
			MapCharactorObject co = charactors[i].Actor.GetComponent<MapCharactorObject>();
			if(co == null)
			{
				MTDebug.LogError("[MapManager]OnCutsceneStarted: cutscene = " + cutscene + ", charactors [i].actor" + charactors[i].Actor);
			}
			else
			{
                if (isBlock)
                {
                    _pasusExceptKeys.Add(co.id);
                    co.ResetAnim();
                }
                else if (isFeedback)
                {
                    co.PauseOrResume(true, false);
                }
                else
                {
                    if (cutscene.ResetCharactorAnim)
                    {
                        co.ResetAnim();
                    }
                    co.SetCurrCutscene(cutscene);
                }
			}
		}

        if (isBlock)
        {
            UpdateObjectsPauseOrResume(_pause);
        }
	}

	/// <summary>
	/// After a blocking cutscene the exemptions are cleared and the pause pass is deferred to a
	/// later frame. Otherwise feedback characters resume, and characters still tied to this
	/// cutscene are released.
	/// </summary>
	public void OnCutsceneFinished(Cutscene cutscene, CutsceneStartType startType)
	{
		if(cutscene.ResetMapCameraOrthographicByMoveAction)
		{
			mapCamera.SetOrthographicSizeToDefaultByMoveToAction();
		}

        bool isBlock = CutsceneStartType.Block.Has(startType);
        bool isFeedback = (CutsceneStartType.Feedback == startType);

        if (isBlock)
        {
            //保持一帧,所有Collider的状态就是为Start之前的,实际逻辑OnDisable和OnEnable需要一Update才触发.
            _pasusExceptKeys.Clear();
            _pauseDirtyFrameCount = Time.frameCount;
        }
        else
        {
            CharacterTrackGroup[] charactors = cutscene.CharacterTrackGroups;
            for (int i = 0; i < charactors.Length; i++)
            {
                MapCharactorObject co = charactors[i].Actor.GetComponent<MapCharactorObject>();
                if (co != null)
                {
                    if (isFeedback)
                    {
                        co.PauseOrResume(false, false);
                    }
                    else if (co.CurrCutscene == cutscene)
                    {
                        co.SetCurrCutscene(null);
                    }
                }
            }
        }

        // Overwrites any cutscene already queued in NextCutsceneId.
        NextCutsceneId = FeedbackConfig.Current.GetCutsceneFinishMapCutsceneId(cutscene.name);
	}

    /// <summary>
    /// Only keys naming a registered MapObject get their skin refreshed.
    /// </summary>
    public void OnItemsSpecialActiveCountChange(HashSet<string> changeItemKeys)
    {
        MapObject item = null;
        foreach (var kv in changeItemKeys)
        {
            if (MapObjects.TryGetValue(kv, out item))
            {
                item.RecoverSkin();
            }
        }
    }
    #endregion

    #region Shooting map
    /// <summary>
    /// pos is a screen point. Outside blocking cutscenes it is passed to the egg manager. With
    /// cheat movement on, the first returned ray hit tagged EnvCollider gets a marker sphere
    /// removed after one second, and the controlled character moves to it.
    /// </summary>
    public void ShootingMap(Vector3 pos)
    {
        if (!CutsceneManager.Current.Has(CutsceneStartType.Block) && MapEggManager.instance != null)
        {

            MapEggManager.instance.HitEgg(pos);

        }

        if (CheatPanel.cheatMove && !CutsceneManager.Current.Has(CutsceneStartType.Block) && Charactors.Count > 0)
        {
			Ray ray = UnityEngine.Camera.main.ScreenPointToRay(pos);
			RaycastHit[] hits = Physics.RaycastAll(ray, 500);
			for (int i = 0; i < hits.Length; i++)
			{
				RaycastHit hit = hits[i];
				if (hit.collider.gameObject.tag == "EnvCollider")
				{
					var control = Charactors[currControlCharactorId];
					if (control != null)
					{
						GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
						go.RunActions(new MTDelayTime(1.0f), new MTRemoveSelf());
						go.transform.position = hit.point;
						go.transform.localScale = Vector3.one * 0.5f;
						control.MoveTo(go.transform);
					}
					break;
				}
			}
		}
    }
    #endregion

    #region EnvColliderVector
    public Vector3 GetEnvColliderVector(Vector3 source)
	{
		RaycastHit hit;
		// Casts down from height 50 over 100 units, so only EnvCollider-layer ground between y 50
		// and y -50 is found; otherwise the source is returned unchanged.
		if (Physics.Raycast(new Vector3(source.x, 50, source.z), Vector3.down, out hit, 100, LayerMask.GetMask("EnvCollider")))
		{
			return hit.point;
		}
		else
		{
			MTDebug.LogError("[MapManager]GetEnvColliderVector not found pos, source = " + source);
			return source;
		}
	}
	#endregion

	#region ClickObject
	private int _clickObjectCount;


    private float _clickObjectCooldown = -1;
    private string _clickObjectId = string.Empty;
    private string _clickCutSceneId = String.Empty;
    /// <summary>
    /// Ignored while paused or blocked. Every accepted click raises the click event, and the
    /// running count for the object selects feedback items from ClickFeedbackConfig.
    /// </summary>
    public void ClickObject(string obj)
	{
        if (_pause || CutsceneManager.Current.Has(CutsceneStartType.Block))
        {
            return;
        }

		EventManager.ExecuteEvent<string>("MAP_OBJECT_ON_CLICK", obj);

		if(_clickObjectId.CompareTo(obj) != 0)
		{
			ResetClickInfo();
			_clickObjectId = obj;
			_clickObjectCooldown = 3;
		}

		_clickObjectCount++;
        ClickFeedbackConfig.Current.GetItems(ref _clickFeedbackItems, _clickObjectId, _clickObjectCount, User);

		if(_clickFeedbackItems.Count > 0)
		{
			MapCharactorObject co = null;
			if(Charactors.TryGetValue(obj, out co))
			{
                int index = -1;
                // The first non-mutex item whose actions the character is playing wins at once;
                // otherwise the first mutex item it is not playing is kept. Example: with items
                // [mutex A, plain B], a character playing B gets B and one playing neither gets A.
                for (int i = 0; i < _clickFeedbackItems.Count; i++)
                {
                    if (!_clickFeedbackItems[i].mutex && co.IsAnim(_clickFeedbackItems[i].actions))
                    {
                        index = i;
                        break;
                    }

                    if (index == -1 && _clickFeedbackItems[i].mutex && !co.IsAnim(_clickFeedbackItems[i].actions))
                    {
                        index = i;
                    }
                }

                if (index != -1)
                {
                    CutsceneManager.Current.Play(_clickFeedbackItems[index].RandomCutsceneId(), CutsceneStartType.Feedback);
                }
			}
			else
			{
				// Objects that are not characters always use the first item.
				CutsceneManager.Current.Play(_clickFeedbackItems[0].RandomCutsceneId(), CutsceneStartType.Feedback);
			}
		}
	}

    /// <summary>
    /// Reused list passed by ref to GetItems on each click.
    /// </summary>
    private List<ClickFeedbackItem> _clickFeedbackItems = new List<ClickFeedbackItem>();
    /// <summary>
    /// Clearing the id makes the next click on any object start a new count and cooldown.
    /// </summary>
    private void ResetClickInfo()
	{
		_clickObjectId = string.Empty;
		_clickObjectCount = 0;
		_clickObjectCooldown = -1;
	}
	#endregion
}
