/*
 * Loads tutorial steps from the tutoConf config, indexes them by tutoIndex and by the level each
 * applies to, and decides when a step should start. Init must run first, because it builds the
 * lookup tables and the hidden tutorial canvas. Game objects register under a scene key as
 * TutorObj targets. CheckActive picks the step for the current level, checks its trigger and move
 * conditions, and pushes a TutorLayer when the step's target is registered. The static
 * CurrentSceneTutor keeps the chosen step across calls. IsAllowMove, CheckCellClickable and
 * CheckCellHighlight then read the active layers and CtrlList to limit which cells the player may
 * touch until TutoDone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;
using QuabeRex.Utils;

public class TutorManager:Singleton<TutorManager>
{
	/// <summary>
	/// Values of the tutoType field; only SWAP_TYPE is tested directly, and any other type takes
	/// the object-existence check in CheckActive.
	/// </summary>
	private const int SWAP_TYPE = 0;
	private const int SHOW_TYPE = 1;
	private const int BTN_TYPE = 2;
	/// <summary>
	/// Value of the trigger field for steps that wait for a given move count (tiggermove) rather
	/// than starting at moves of 0 or less.
	/// </summary>
	private const int TRIGGER_TURN_END = 5;
	
	
	/// <summary>
	/// Step entries keyed by their config name, taken from the first top-level entry of the
	/// tutoConf config.
	/// </summary>
	private Dictionary<string, MTJSONObject> _data;

	private GameObject _tutoCanvas = null;
	/// <summary>
	/// Registered tutorial targets keyed by scene name; CheckActive and ActiveNext look up a step's
	/// actScene here.
	/// </summary>
	private Dictionary<string, TutorObj> _activeDict = null;
	/// <summary>
	/// tutoIndex mapped to that step's config fields.
	/// </summary>
	private Dictionary<int, Dictionary<string, MTJSONObject>> _tutoDict = null;
	/// <summary>
	/// Per actLv, the tutoIndex object of the lowest-indexed step; this table holds map steps (any
	/// actScene other than "level"), the next one level steps.
	/// </summary>
	private Dictionary<int, MTJSONObject> _mapSceneTutoDict = null;
	private Dictionary<int, MTJSONObject> _levelSceneTutoDict = null;
	public List<Dictionary<string, MTJSONObject>> tutoLvList = null;
	private List<TutorLayer> _tutoLayerList = null;
	private const string TUTO_KEY = "tutoIndex";
	private BoxCollider2D _collider = null;
	private const int MAP_SCENE = 0;
	private const int LEVEL_SCENE = 1;
	/// <summary>
	/// resetIndex recorded by CheckActive on the first check in a level; CheckHasNextTutorial only
	/// reports a step whose resetIndex matches it.
	/// </summary>
	private int _startResetIndex = 0;

	/// <summary>
	/// tutoIndex of the chosen step. 0 means none is chosen yet, so the next check looks it up from
	/// the level tables. Because it is static, it survives across calls and instances.
	/// </summary>
	public static int CurrentSceneTutor = 0;

	public bool active = true;

	public List<CellModel> CtrlList = new List<CellModel>();
	
	public GameObject GetTutoCanvas()
	{
		return _tutoCanvas;
	}
	

	/// <summary>
	/// Tries to load the image of every step that names one and lists each step index and image
	/// name that fails to load. Returns true with a summary message when none fail, and false with
	/// the list otherwise.
	/// </summary>
	public bool CheckTutorImage(out string content)
	{
		content = string.Empty;
		Dictionary<int, Dictionary<string, MTJSONObject>>.Enumerator enumerator = _tutoDict.GetEnumerator();
		while (enumerator.MoveNext())
		{
			string imageName = enumerator.Current.Value[KeytutoConfEnum.img.ToString()].s;
			if (imageName != string.Empty)
			{
				if (AssetUtility.CreateTutorImage(imageName) == null)
				{
					content += "Index = " + enumerator.Current.Key + ", imageName = " + imageName + "\n";
				}
			}
		}

		if (content.Length == 0)
		{
			content = "Happy, All ImageName have resouce~";
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Can be called again: the tables are rebuilt, and any earlier canvas is destroyed before a
	/// new one is made.
	/// </summary>
	public void Init()
	{
		_tutoLayerList = new List<TutorLayer>(1);
		_tutoDict = new Dictionary<int, Dictionary<string, MTJSONObject>>();
		_mapSceneTutoDict = new Dictionary<int, MTJSONObject>();
		_levelSceneTutoDict = new Dictionary<int, MTJSONObject>();
		_activeDict = new Dictionary<string, TutorObj>();
		tutoLvList = new List<Dictionary<string, MTJSONObject>>();
		string strKey = TutorConfEnumsFileEnum.tutoConf.ToString();
		Dictionary<string, MTJSONObject> configDict = Singleton<GameConfig>.Instance.GetConfig(strKey).dict;
		if(configDict != null)
		{
			var enumerator = configDict.GetEnumerator();
			// Only the first top-level entry of the config is read; its dict holds the steps.
			enumerator.MoveNext();
			_data = enumerator.Current.Value.dict;

			enumerator = _data.GetEnumerator();
			while(enumerator.MoveNext())
			{
				var data = enumerator.Current.Value.dict;

				int curIndex = data[TUTO_KEY].i;
				// Add throws if two steps share a tutoIndex.
				_tutoDict.Add(curIndex, data);

				string actScene = data["actScene"].s;
				// Level-scene and map-scene steps are kept apart. Each table keeps, per actLv, the
				// step with the smallest tutoIndex. Example: steps 12 and 10 that both have actLv
				// 3 leave index 10 in the table.
				if(actScene == "level")
				{
					int lastIndex = data["actLv"].i;
					MTJSONObject jsonObj;
					if(_levelSceneTutoDict.TryGetValue(lastIndex, out jsonObj))
					{
						if(jsonObj.i > data[TUTO_KEY].i)
						{
							_levelSceneTutoDict[lastIndex] = data[TUTO_KEY];
						}
					}
					else
					{
						_levelSceneTutoDict[lastIndex] = data[TUTO_KEY];
					}
				}
				else
				{
					int lastIndex = data["actLv"].i;
					MTJSONObject jsonObj;
					if(_mapSceneTutoDict.TryGetValue(lastIndex, out jsonObj))
					{
						if(jsonObj.i > data[TUTO_KEY].i)
						{
							_mapSceneTutoDict[lastIndex] = data[TUTO_KEY];
						}
					}
					else
					{
						_mapSceneTutoDict[lastIndex] = data[TUTO_KEY];
					}
				}
			}
		}

		loadSceneSwitchData();

		if (_tutoCanvas != null)
		{
			GameObject.Destroy(_tutoCanvas);
		}

		_tutoCanvas = AssetUtility.InstantiatePrefab("Tutor/TutorCanvas", true, true, true);
		_tutoCanvas.transform.SetParent(transform);
		// The collider is sized to the canvas rect so it covers the whole canvas; one is added if
		// the prefab has none.
		Rect r = (_tutoCanvas.transform as RectTransform).rect;
		_collider = _tutoCanvas.gameObject.GetComponent<BoxCollider2D>();
		if (_collider == null)
			_collider = _tutoCanvas.gameObject.AddComponent<BoxCollider2D>();

		_collider.size = new Vector2(r.width, r.height);
		
		// Hidden until ResetCam; isTutorActive reports this visibility.
		_tutoCanvas.SetActive(false);
	}

	private void loadSceneSwitchData()
	{

	}

	/// <summary>
	/// Points the canvas at the current main camera and shows it.
	/// </summary>
	public void ResetCam()
	{
		Canvas comp = _tutoCanvas.GetComponent<Canvas>();
		comp.worldCamera = Camera.main;
		_tutoCanvas.SetActive(true);
	}

	/// <summary>
	/// Static guard that returns false when no manager instance exists.
	/// </summary>
	public static bool isTutorAct()
	{
		if (Singleton<TutorManager>.Instance != null)
		{
			return Singleton<TutorManager>.Instance.isTutorActive();
		}
		return false;
	}

	private bool isTutorActive()
	{
		if (_tutoCanvas != null)
		{
			return _tutoCanvas.activeSelf;
		}
		return false;
	}

	/// <summary>
	/// Runs the same gates and step lookup as CheckActive and may set CurrentSceneTutor the same
	/// way, but creates no layer. Returns true only when the chosen step's resetIndex equals the
	/// one CheckActive recorded on entering the level.
	/// </summary>
	public bool CheckHasNextTutorial(int currentScene, int currentSceneLv)
	{
		if (!active) {
			return false;
		}
		if(!LevelSetConfig.Current.OpenTutor)
		{
			return false;
		}

		if(!Singleton<GameConfig>.Instance.enableTutor)
		{
			return false;
		}
		
		int tutoTag = 0;
		// With no step chosen yet, the map scene looks up by currentSceneLv and the level scene by
		// currentSceneLv - 1. Example: in level 4 the level table is read at actLv 3.
		if(CurrentSceneTutor == 0)
		{
			if(currentScene == MAP_SCENE)
			{
				if (Singleton<GameManager>.Instance.isLevelScene())
				{
					return false;
				}
				if(!_mapSceneTutoDict.ContainsKey(currentSceneLv))
				{
					return false;
				}
				CurrentSceneTutor = _mapSceneTutoDict[currentSceneLv].i;
			}	
			else
			{
				if(!_levelSceneTutoDict.ContainsKey(currentSceneLv - 1))
				{
					return false;
				}
				CurrentSceneTutor = _levelSceneTutoDict[currentSceneLv - 1].i;
			}	
		}
		
		tutoTag = CurrentSceneTutor;
		
		if(!_tutoDict.ContainsKey(tutoTag))
		{
			return false;
		}

		Dictionary<string, MTJSONObject> data = _tutoDict[tutoTag];

		// With debugTutor on, passed or already-surpassed levels are not skipped, so steps replay.
		if (!Singleton<GameConfig>.Instance.debugTutor)
		{
			if (Singleton<GameManager>.Instance.User.IsTutorPassed(currentSceneLv))
			{
				return false;
			}

			// 当前的最高关时是大于当前要引导的目标关卡的话,不用再引导了
			if(Singleton<GameManager>.Instance.User.CurrMaxLevel > currentSceneLv)
			{
				return false;
			}
		}

		int resetIndex = data[KeytutoConfEnum.resetIndex.ToString()].i;
		if(resetIndex != _startResetIndex) {
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// Decides whether the chosen step starts now and, if it does, creates its TutorLayer and
	/// returns true. delay is handed to the layer. moves is the current move count and defaults to
	/// -1. firstCheckInLevel records the step's resetIndex for later CheckHasNextTutorial calls.
	/// </summary>
	public bool CheckActive(int currentScene, float delay = 0f,int currentSceneLv = 0, int moves = -1, bool firstCheckInLevel = false)
	{
		if (!active) {
			return false;
		}
		if(!LevelSetConfig.Current.OpenTutor)
		{
			return false;
		}

		if(!Singleton<GameConfig>.Instance.enableTutor)
		{
			return false;
		}
		
		int tutoTag = 0;
		// Same step lookup as in CheckHasNextTutorial.
		if(CurrentSceneTutor == 0)
		{
			if(currentScene == MAP_SCENE)
			{
				if (Singleton<GameManager>.Instance.isLevelScene())
				{
					return false;
				}
				if(!_mapSceneTutoDict.ContainsKey(currentSceneLv))
				{
					return false;
				}
				CurrentSceneTutor = _mapSceneTutoDict[currentSceneLv].i;
			}	
			else
			{
				if(!_levelSceneTutoDict.ContainsKey(currentSceneLv - 1))
				{
					return false;
				}
				CurrentSceneTutor = _levelSceneTutoDict[currentSceneLv - 1].i;
			}	
		}
		
		tutoTag = CurrentSceneTutor;
		if(!_tutoDict.ContainsKey(tutoTag))
		{
			return false;
		}

		Dictionary<string, MTJSONObject> data = _tutoDict[tutoTag];

		if (!Singleton<GameConfig>.Instance.debugTutor)
		{
			if (Singleton<GameManager>.Instance.User.IsTutorPassed(currentSceneLv))
			{
				return false;
			}

			// 当前的最高关时是大于当前要引导的目标关卡的话,不用再引导了
			if(Singleton<GameManager>.Instance.User.CurrMaxLevel > currentSceneLv)
			{
				return false;
			}
		}
		
		
		int resetIndex = data[KeytutoConfEnum.resetIndex.ToString()].i;
		
		if(firstCheckInLevel)
		{
			_startResetIndex = resetIndex;
		}
		
		// Unless the level controller is already on this step, the data of the step's resetIndex
		// entry is used instead; _tutoDict[resetIndex] throws if that index is missing. Example:
		// tutoTag 7 with resetIndex 5 and _inLvTutorIndex 0 uses step 5's data.
		if(tutoTag != resetIndex && LevelController._inLvTutorIndex != tutoTag)
		{
			data = _tutoDict[resetIndex];
		}
		
		int trigger = data[KeytutoConfEnum.trigger.ToString()].i;
		// Turn-end steps fire only when moves equals tiggermove. Other steps fire only when moves
		// is 0 or less, so the default -1 passes.
		if(trigger == TRIGGER_TURN_END)
		{
			int triggermove = data[KeytutoConfEnum.tiggermove.ToString()].i;
			if(moves != triggermove)
			{
				return false;
			}
		}
		else
		{
			if(moves > 0)
			{
				return false;
			}
		}
		
		// The canvas camera is set here even if the step is rejected below.
		Canvas comp = _tutoCanvas.GetComponent<Canvas>();
		comp.worldCamera = Camera.main;
		
		int hisMaxLevel = Singleton<GameManager>.Instance.User.CurrMaxLevel;
		int actLv = data["actLv"].i;
		string actScene = data["actScene"].s;
		int tutoType = data[KeytutoConfEnum.tutoType.ToString()].i;
		List<MTJSONObject> hightNames = data[KeytutoConfEnum.gameObjNames.ToString()].list;

		// Example: actLv 3 matches currentSceneLv 4. In the level scene it also matches when the
		// highest reached level is 4.
		if(actLv + 1 == currentSceneLv || ((currentScene == LEVEL_SCENE) && (actLv + 1 == hisMaxLevel)))
		{
			TutorObj obj;
			if(_activeDict.TryGetValue(actScene, out obj))
			{
				bool result = false;
				// Swap steps need the exact match actLv == currentSceneLv - 1, so the
				// highest-level route alone does not start them.
				if(tutoType == SWAP_TYPE)
				{
					if(actLv != currentSceneLv - 1)
					{
						result = false;
					}
					else
					{
						result = true;
					}
				}
				else
				{
					// Other types start when the target object exists, or when it does not but the
					// step names no game objects.
					if(!obj.isObjectExist())
					{
						if(hightNames.Count == 0)
						{
							result = true;
						}
					}
					else
					{
						result = true;
					}
				}
				
				if(result)
				{
					TutorLayer newLayer = TutorLayer.Create(obj, data, delay);
					_tutoLayerList.Add(newLayer);
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Starts the step at the user's stored TutorIndex if that step exists and its scene target is
	/// registered; otherwise does nothing.
	/// </summary>
	public void ActiveNext(int tutoIndex, float delay)
	{
		int id = Singleton<GameManager>.Instance.User.TutorIndex;
		Dictionary<string, MTJSONObject> data;

		if (!_tutoDict.TryGetValue(id, out data))
		{
			return;
		}
		string actScene = data["actScene"].s;
		TutorObj obj;

		if (_activeDict.TryGetValue(actScene, out obj))
		{
			TutorLayer newLayer = TutorLayer.Create(obj, data, delay);
			_tutoLayerList.Add(newLayer);
		}
	}

	/// <summary>
	/// Finishes only the first non-null layer and clears CtrlList; the layer stays in the list.
	/// AllTutoDone runs only when that layer is the last entry, and it receives the value the
	/// layer's TutoDone returned.
	/// </summary>
	public void TutoDone()
	{
		if (!active) {
			return;
		}
		if(_tutoLayerList == null) {
			return;
		}
		for (int i = 0; i < _tutoLayerList.Count; i++)
		{
			TutorLayer layer = _tutoLayerList[i];
			if(layer != null)
			{
				int curType = layer.TutoDone();
				CtrlList.Clear();

				if(i == _tutoLayerList.Count - 1)
				{
					AllTutoDone(curType);
				}

				return;
			}
		}
	}

	private void AllTutoDone(int lastTutoType)
	{
		if (LevelController.Current != null)
		{
			// A returned value equal to TRIGGER_TURN_END is reported to the level controller as
			// true; nothing happens outside a level.
			bool isMovesPlus = lastTutoType == TRIGGER_TURN_END;
			LevelController.Current.OnTutorFinished(isMovesPlus);
		}
	}






	/// <summary>
	/// 获取被注册到 - - 教程管理器 - - 并当作引导件的 - - runtime GameObject
	/// </summary>
	/// <param name="keyStr"></param> - - 在教程管理器中的名字
	/// <returns></returns>
	public TutorObj GetTutorObj(string keyStr)
	{
		if(_activeDict != null && _activeDict.ContainsKey(keyStr))
		{
			return _activeDict[keyStr];
		}
		return null;
	}

	/// <summary>
	/// Replaces any object already under keyStr; the call is ignored for a null obj or before Init.
	/// </summary>
	public void Register(string keyStr, TutorObj obj)
	{
		if(obj == null || _activeDict == null)
			return;

		if(_activeDict.ContainsKey(keyStr))
			_activeDict.Remove(keyStr);
		
		_activeDict.Add(keyStr, obj);
	}


	/// <summary>
	/// Static wrapper that does nothing when no manager exists; removing an unknown key changes
	/// nothing.
	/// </summary>
	public static void UnRegist(string keyStr)
	{
		if(Singleton<TutorManager>.Instance != null)
		{
			Singleton<TutorManager>.Instance.UnRegister(keyStr);
		}
	}

	private void UnRegister(string keyStr)
	{
		_activeDict.Remove(keyStr);
	}


	/// <summary>
	/// A null model or an empty CtrlList allows every cell; otherwise only cells in CtrlList are
	/// allowed, compared by reference.
	/// </summary>
	public bool IsAllowMove(CellModel curModel)
	{
		if(curModel == null)
			return true;

		if(CtrlList.Count == 0)
			return true;

		for(int i = 0; i < CtrlList.Count; i++)
		{
			if(curModel == CtrlList[i])
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// 如果当前可点击的方块中出现被削减掉的地方，则当前棋盘不可点击
	/// </summary>
	/// <param name="adjacentCells"></param>
	/// <returns></returns>
	public bool CheckCellClickable(List<CellModel> adjacentCells)
	{
		// Positions are compared through List.Contains, so GridPosition equality decides; with no
		// layers every board is clickable.
		for(int i = 0; i < _tutoLayerList.Count; i++)
		{
			TutorLayer layer = _tutoLayerList[i];
			if(layer != null)
			{
				for(int j = 0; j < adjacentCells.Count; j++)
				{
					if(layer.highlightPoses.Contains(adjacentCells[j].pos))
					{
						return false;
					}
				}
			}
		}
		
		return true;
	}

	/// <summary>
	/// True when the cell's row and col match any highlight position of any layer, compared field
	/// by field.
	/// </summary>
	public bool CheckCellHighlight(CellModel cell)
	{
		for(int i = 0; i < _tutoLayerList.Count; i++)
		{
			TutorLayer layer = _tutoLayerList[i];
			if(layer != null)
			{
				List<GridPosition> highlightPoses = layer.highlightPoses;

				for(int j = 0; j < highlightPoses.Count; j++)
				{
					if(highlightPoses[j].row == cell.row)
					{
						if(highlightPoses[j].col == cell.col)
						{
							return true;
						}
					}
				}
			}
		}
		
		return false;
	}

}
