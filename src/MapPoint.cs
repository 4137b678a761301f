/*
 * Drives a map point where a group of characters gathers and performs. Awake collects the point's
 * child transforms as per-character move targets, and the Charactors getter matches those names
 * against MapManager's characters. TriggerAction sends each character to its target and
 * OnCharactorMoveFinish counts the arrivals. Once every character has arrived, CheckMoveNextAction
 * plays either a cutscene or an opening action followed by random actions that external Step calls
 * advance. StopAction ends the run at any stage and releases the characters; _isAction and the
 * arrival set are the state all of these share.
 */
using UnityEngine;
using System.Collections.Generic;
using QuabeRex;
using CinemaDirector;

public class MapPoint : MonoBehaviour
{

	public string id = string.Empty;

	/// <summary>
	/// Characters that reached their target during the current action; CheckMoveNextAction compares
	/// its size with Charactors.Count.
	/// </summary>
	private HashSet<MapCharactorObject> _finishMovingCharactor = new HashSet<MapCharactorObject>();
	private bool _isAction;
	private Cutscene _cutscene;

	public MapPointItem MapPointItem
	{
        get { return MapPointConfig.Current.GetItem(id); }
	}

	/// <summary>
	/// Clears the action state and the resolved-character cache but keeps the move targets, so the
	/// next Charactors access rebuilds the cache from them.
	/// </summary>
	public void Reset()
	{
        _isAction = false;
        _finishMovingCharactor.Clear();
		_cutscene = null;
		_anim = string.Empty;
		_leftMActionCount = 0;
		_charactors.Clear();
	}

	private Dictionary<string, MapCharactorObject> _charactors = new Dictionary<string, MapCharactorObject>();
	/// <summary>
	/// Target names whose characters MapManager did not have yet; while it is non-empty, IsActive
	/// returns false and each Charactors access retries the lookup.
	/// </summary>
	private List<string> _noLoadedCharactors = new List<string>();
	private string _anim = string.Empty;

	public Dictionary<string, MapCharactorObject> Charactors
	{
		get
		{
			// Rebuilds only when nothing is cached yet or some names are still missing. With
			// targets A and B and only A loaded, the first call caches A and lists B; a later call
			// adds B once it appears.
			if (_charactors.Count == 0 || _noLoadedCharactors.Count != 0)
			{
                var itr = _charactorMoveTargets.GetEnumerator();
				while (itr.MoveNext())
				{
					MapCharactorObject charactor = null;
					if (MapManager.Current.Charactors.TryGetValue(itr.Current.Key, out charactor))
					{
						if (!_charactors.ContainsKey(itr.Current.Key))
						{
							_charactors.Add(itr.Current.Key, charactor);
						}
						if (_noLoadedCharactors.Contains(itr.Current.Key))
						{
							_noLoadedCharactors.Remove(itr.Current.Key);
						}
					}
					else if (!_noLoadedCharactors.Contains(itr.Current.Key))
					{
						_noLoadedCharactors.Add(itr.Current.Key);
					}
				}
			}
			return _charactors;
		}
	}

	/// <summary>
	/// Set to mMaxCount + 1 when the action phase starts and reduced by DoMAction; Step does
	/// nothing while it is zero.
	/// </summary>
	private int _leftMActionCount;
    /// <summary>
    /// Child transforms keyed by child name, filled in Awake; each name is the id of the character
    /// that moves there.
    /// </summary>
    private Dictionary<string, Transform> _charactorMoveTargets = new Dictionary<string, Transform>();

	public bool IsActive()
	{
		if (_noLoadedCharactors.Count != 0)
		{
			return false;
		}
        return MapPointConfig.Current.ItemIsActive(id, MapManager.Current.User);
	}
    public bool IsAction()
	{
		return _isAction;
	}

	public bool IsBoss()
	{
        return MapPointConfig.Current.ItemIsBoss(id, MapManager.Current.User);
    }

	/// <summary>
	/// True only when the point is active, no point named in mutexPoints is in action, and every
	/// character reports IsFreeStatus.
	/// </summary>
	public bool CanAction(bool checkMapPoint)
	{
        if (IsActive())
		{
			for (int i = 0; i < MapPointItem.mutexPoints.Count; i++)
			{
                if(MapManager.Current.MapPoints[MapPointItem.mutexPoints[i]].IsAction())
				{
					return false;
				}
			}
            var itr = Charactors.GetEnumerator();
            while (itr.MoveNext())
            {
                if (!itr.Current.Value.IsFreeStatus(checkMapPoint, true))
                {
                    return false;
                }
            }
			return true;
		}
		return false;
	}

    public bool IsIdelTarget(string objId)
    {
        return Charactors.ContainsKey(objId);
    }

    /// <summary>
    /// Snaps the character straight to its target pose; returns false for an id this point does not
    /// use.
    /// </summary>
    public bool InitCharactors(string objId)
	{
        if (Charactors.ContainsKey(objId))
		{
			var charactor = Charactors[objId];
			charactor.transform.position = _charactorMoveTargets[charactor.id].position;
			charactor.transform.rotation = _charactorMoveTargets[charactor.id].rotation;
			return true;
		}
		return false;
	}

	public void TriggerAction(bool manual)
	{
        if (IsAction())
	    {
		    return;
	    }
	    _isAction = true;
        var itr = Charactors.GetEnumerator();
        while (itr.MoveNext())
	    {
            MapCharactorObject charactor = itr.Current.Value;
            MapPoint lastMapPoint = charactor.LastMapPoint;
            charactor.SetCurrMapPoint(this, false);
            // On an automatic trigger, a character already at this point counts as arrived without
            // moving; a manual trigger always moves it.
            if (!manual && lastMapPoint == this)
            {
                _finishMovingCharactor.Add(charactor);
            }
            else
            {
                charactor.MoveTo(_charactorMoveTargets[charactor.id], OnCharactorMoveFinish);
            }
	    }
        // Needed here because when every character is already in place, or there are none, no move
        // callback arrives to start the next phase.
        CheckMoveNextAction();
	}

	public void StopAction()
	{
		if (IsAction())
		{
			// Cleared first, so any move or cutscene callback that reaches this object during the
			// steps below finds it idle and returns.
			_isAction = false;
			_leftMActionCount = 0;
            var itr = Charactors.GetEnumerator();
			while (itr.MoveNext())
			{
                MapCharactorObject charactor = itr.Current.Value;
                // Characters still on their way get MoveTo(null, null) to cancel the move.
                if (!_finishMovingCharactor.Contains(charactor))
                {
                    charactor.MoveTo(null, null);
                }

                charactor.SetCurrMapPoint(null, true);
			}
			_finishMovingCharactor.Clear();
			_anim = string.Empty;
            if (_cutscene != null)
            {
                _cutscene.Skip();
                _cutscene = null;
            }
		}
	}

    private void OnCharactorMoveFinish(MapCharactorObject charactor, bool interrupt)
    {
        // Arrivals after StopAction are ignored; an interrupted move ends the whole action instead
        // of counting.
        if (IsAction())
        {
            _finishMovingCharactor.Add(charactor);
            if (interrupt)
            {
                StopAction();
            }
            else
            {
                CheckMoveNextAction();
            }
        }
    }

    private void CheckMoveNextAction()
    {
        if (_finishMovingCharactor.Count == Charactors.Count)	//开始action
		{
            var cutsceneId = MapPointItem.RandomCutsceneId;
            if (!string.IsNullOrEmpty(cutsceneId))
            {
                _cutscene = CutsceneManager.Current.Play(cutsceneId, CutsceneStartType.Point, false);
                _cutscene.CutsceneFinished += OnCutscenePlayFinish;
            }
            else
            {
                // One more than mMaxCount because DoMAction decrements before it checks. With
                // mMaxCount 2 the count starts at 3: the first DoMAction brings it to 2, which
                // equals mMaxCount, so an mAction always plays; at 1 it plays on a coin flip; at 0
                // the action stops.
                _leftMActionCount = MapPointItem.mMaxCount + 1;
                string sAction = MapPointItem.GetRandomAction(MapPointItem.sActions);
                // After the sAction, Step calls DoMAction once every character's animation is
                // free.
                if(sAction.Length > 0)
                {
                    //play sAction first
                    var itr = Charactors.GetEnumerator();
                    while(itr.MoveNext())
                    {
                        itr.Current.Value.PlayAnim(sAction, false, 0f);
                    }
                }
                else
                {
                    DoMAction();
                }
            }
		}
	}

	private void DoMAction()
	{
		_leftMActionCount--;
		bool topicIsReady = true;
        if (_leftMActionCount > 0)
		{
            // Random.Range(0, 1000) % 2 == 0 holds for even values, about half the time. When no
            // mAction is chosen, topicIsReady stays true and the action stops even if steps
            // remain.
            if (_leftMActionCount == MapPointItem.mMaxCount ||
                 (_leftMActionCount <= MapPointItem.mMaxCount && UnityEngine.Random.Range(0, 1000)%2 == 0))
			{
				_anim = MapPointItem.GetRandomAction(MapPointItem.mActions);
				if (_anim.Length > 0)
				{
                    var itr = Charactors.GetEnumerator();
					while (itr.MoveNext())
					{
                        itr.Current.Value.PlayAnim(_anim, false, 0f);
					}
					topicIsReady = false;
				}
			}
		}
		if (topicIsReady)
		{
			StopAction();
		}
    }

    private void OnCutscenePlayFinish(object sender, CutsceneEventArgs e)
    {
        StopAction();
    }

	private void Awake()
	{
        id = gameObject.name;
		for (int i = 0; i < transform.childCount; i++)
		{
			var targetSpot = transform.GetChild(i);
            // For duplicate child names the error is logged and the first transform is kept.
            if (_charactorMoveTargets.ContainsKey(targetSpot.name))
			{
                MTDebug.LogError("[MapPoint]Awake: more than one Id = " + targetSpot.name + ", point = " + gameObject.name);
			}
			else
			{
                _charactorMoveTargets.Add(targetSpot.name, targetSpot);
			}
		}
	}

	/// <summary>
	/// Advances the sequence only when every character is unpaused and IsFreeAnim; a single busy
	/// character delays it to a later call.
	/// </summary>
	public void Step()
	{
		if (_leftMActionCount > 0)
		{
			bool allReady = true;
	        var itr = Charactors.GetEnumerator();
            while (itr.MoveNext())
	        {
				if (!itr.Current.Value.IsPuase())
                {
                    if (itr.Current.Value.IsFreeAnim(false))
                    {
                        continue;
                    }
				}
                allReady = false;
                break;
	        }
			if (allReady)
			{
				DoMAction();
			}
		}
	}
}
