/*
 * Moves a land animal along waypoint paths chosen near the map camera and hides it between
 * appearances. It starts hidden for a random time. Step counts that time down, and OutAction then
 * picks the path whose cameraPos is closest to the camera, places the animal at its first point
 * and walks it outward point by point. At points marked canIdel it may play idle animations, and
 * each idle completion decides again between idling and moving. After the last point it walks back
 * to point 0 and hides again, and a tap sends it back toward the start at double speed.
 */
using UnityEngine;
using System;
using QuabeRex.Utils;
using QuabeRex.Actions;
using QuabeRex;
using Spine.Unity;

[Serializable]
public class MapTerrestrialPoint
{
	public Vector3 pos;
	/// <summary>
	/// Marks points where the animal may stop for idle animations; at other points it keeps
	/// walking.
	/// </summary>
	public bool canIdel;
}
[Serializable]
public class MapTerrestrialPath
{
	public Vector3 cameraPos;
	public MapTerrestrialPoint[] points;
}
public class MapTerrestrialAnimal : MapSortingOrderItem {
	public MapTerrestrialPath[] pathes;
	public float moveSpeed;
	public string[] skins;
	public string[] idelAnims;
	public string upMoveAnim;
	public string downMoveAnin;

	MapTerrestrialPath _currPath;
	bool _outMove = false;
	bool _quicklyMove = false;
	int _targetPointIndex = 0;
	/// <summary>
	/// Chance in percent of idling at a stop. Each idle lowers it by 10 and each arrival resets it
	/// to 70, so successive idles have chances 70, 60, 50.
	/// </summary>
	int _idleRate = 70;
	MTSpeedState _moveActionState;

	/// <summary>
	/// Positive while hidden and set to -1 when out, so IsHide is false.
	/// </summary>
	float _hideTimeLeft;
	public override Vector3 CheckPositon()
	{
		return transform.position;
	}
	UnityEngine.Rendering.SortingGroup _sortingGroup;
	SkeletonAnimation _skeletonAnimation;
	public override void SetOrder(int order)
	{
		_sortingGroup.sortingOrder = order;
	}
	public bool IsHide
	{
		get
		{
			return _hideTimeLeft > 0f;
		}
	}
	// Use this for initialization
	void Start () {
		_sortingGroup = gameObject.AddComponent<UnityEngine.Rendering.SortingGroup>();

		_skeletonAnimation = gameObject.GetComponentInChildren<SkeletonAnimation>();
		_skeletonAnimation.AnimationState.Complete += OnComplete;

		EventTriggerListener listener = EventTriggerListener.Get(gameObject);
		listener.onDown += OnPointerDown;
		HideAction();
	}
	/// <summary>
	/// A tap on a visible animal turns it toward point 0 at double speed, either speeding up a
	/// running move or starting one from an idle stop.
	/// </summary>
	void OnPointerDown(GameObject obj)
	{
		if(!IsHide)
		{
			_outMove = false;
			_quicklyMove = true;
			if(_moveActionState != null)
			{
				_moveActionState.Speed = 2f;
				_skeletonAnimation.AnimationState.TimeScale = 2f;
			}
			else
			{
				MoveAction();
			}
		}
	}
	void OnComplete(Spine.TrackEntry trackEntry)
	{
		foreach(var anim in idelAnims)
		{
			if(trackEntry.Animation.Name.CompareTo(anim) == 0)
			{
				PointRandomAction();
				break;
			}
		}
	}
	void HideAction()
	{
		// The int overload of Random.Range excludes its upper bound, so the hide time is 1 or 2
		// seconds.
		_hideTimeLeft = UnityEngine.Random.Range(1, 3);
		gameObject.SetActive(false);
	}
	void OutAction()
	{
		_hideTimeLeft = -1;
		gameObject.SetActive(true);

		_skeletonAnimation.Skeleton.SetSkin(StringUtil.GetRandomValue(skins));

		_outMove = true;
		_quicklyMove = false;
		_targetPointIndex  = 0;
		float minDistance = float.MaxValue;
		// Compares only the x and y of the camera's local position with each path's cameraPos. The
		// nearest path wins, and on a tie the first in array order is kept.
		Vector3 cameraPos = MapManager.Current.mapCamera.camera.transform.localPosition;
		foreach(var path in pathes)
		{
			float distance = (new Vector2(cameraPos.x-path.cameraPos.x,cameraPos.y-path.cameraPos.y)).sqrMagnitude;
			if(distance < minDistance)
			{
				minDistance = distance;
				_currPath = path;
			}
		}
		transform.position = _currPath.points[0].pos;
		MoveAction();
	}
	void MoveAction()
	{
		// At the last point the direction turns inward. The index then moves one point per call,
		// so with 4 points it goes 0→1→2→3, then 2→1→0.
		if(_targetPointIndex == _currPath.points.Length - 1)
		{
			_outMove = false;
		}
		if(_outMove)
		{
			_targetPointIndex ++;
		}
		else
		{
			_targetPointIndex --;
		}
		var currPos = _currPath.points[_targetPointIndex].pos;
		var srcPos = transform.position;
		// Duration is the squared distance divided by moveSpeed, so it grows with the square of
		// the distance.
		float moveDuration =  (currPos - srcPos).sqrMagnitude / moveSpeed;
		// The move and its finish callback run inside a speed wrapper whose state is kept, so a
		// tap can change the speed mid-move.
		_moveActionState = gameObject.RunAction(new MTSpeed(new MTSequence(new MTMoveTo(moveDuration,currPos,false),new MTCallFunc(MoveActionFinish)),_quicklyMove ? 2 : 1)) as MTSpeedState;

		var nextPos = MapManager.Current.mapCamera.WorldToCameraPoint(currPos);
		var lastPos = MapManager.Current.mapCamera.WorldToCameraPoint(srcPos);
		_skeletonAnimation.AnimationState.TimeScale = _quicklyMove ? 2 : 1;
		// The skeleton is mirrored when moving right on screen, and the up or down walk is chosen
		// by screen y.
		if(nextPos.x > lastPos.x)
		{
			_skeletonAnimation.transform.localScale = new Vector3(-1f,1f,1f);
		}
		else
		{
			_skeletonAnimation.transform.localScale = Vector3.one;
		}
		if(nextPos.y > lastPos.y)
		{
			PlayAnim(upMoveAnim);
		}
		else
		{
			PlayAnim(downMoveAnin);
		}
	}
	void MoveActionFinish()
	{
		_moveActionState = null;
		// Outside the active map scene the chain stops here and no new action starts.
		if(!Singleton<GameManager>.Instance.IsActiveMapScene())
		{
			return;
		}
		_idleRate = 70;
		if(_targetPointIndex == 0)
		{
			HideAction();
		}
		else
		{
			// During a quick return, or at a point without canIdel, the animal walks on; otherwise
			// it may idle.
			if(_quicklyMove || !_currPath.points[_targetPointIndex].canIdel)
			{
				MoveAction();
			}
			else
			{
				PointRandomAction();
			}
		}
	}
	void PointRandomAction()
	{
		int randomValue = UnityEngine.Random.Range(0,100);


		if(randomValue < _idleRate)
		{
			_idleRate -= 10;
			if(UnityEngine.Random.Range(0,100) < 50)
			{
				_skeletonAnimation.transform.localScale = new Vector3(-1f,1f,1f);
			}
			else
			{
				_skeletonAnimation.transform.localScale = Vector3.one;
			}
			PlayAnim(StringUtil.GetRandomValue(idelAnims));
		}
		else
		{
			MoveAction();
		}
	}

	private void PlayAnim(string anim)
	{
		_skeletonAnimation.AnimationState.SetAnimation(0, anim, true);
	}

	/// <summary>
	/// Resuming shows the animal only if it is not in its hidden phase.
	/// </summary>
	public void PauseOrResume (bool pause) {
		if(pause)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(!IsHide);
		}
	}
	/// <summary>
	/// The hide countdown advances only while Step is called, and sorting is refreshed only while a
	/// move is running.
	/// </summary>
	public void Step()
	{
		if(IsHide)
		{
			_hideTimeLeft -= Time.deltaTime;
			if(!IsHide)
			{
				OutAction();
			}
		}
		else
		{
			if(_moveActionState != null)
			{
				UpdateOrder();
			}
		}
	}
}
