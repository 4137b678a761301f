/*
 * Animates a map butterfly that alternates between idling at a ground point and flying along a
 * curve to another point picked from its MapAnimalArea. Init must be called before Step: it adds a
 * SortingGroup, picks a skin, hooks Spine's completion event and a pointer-down listener, and
 * places the butterfly. Step runs each frame. When no action is running it picks flying or idling
 * at random, and during a flight it turns the skeleton along its motion and switches between
 * take-off/landing and cruising animations. A tap or a Player-tagged collider makes an idle
 * butterfly take off, and finishing the curve or an idle loop ends the action.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.Rendering;
using QuabeRex;
using Spine;

public class MapButterfly : MapSortingOrderItem
{
	public static string[] Skins = new string[] {"hudie_1","hudie_2","hudie_3","hudie_4"};
	public static string IdelAnimV = "moren_0";
	public static string IdelAnimH = "moren_90";
	public static string QuicklyFlyAnimV = "qiluo_0";
	public static string QuicklyFlyAnimH = "qiluo_90";
	public static string FlyAnimV = "fei_0";
	public static string FlyAnimH = "fei_90";

	/// <summary>
	/// Flight happens in camera space: the skeleton's local position is set at this depth while the
	/// root sits at the world origin.
	/// </summary>
	public static float FlyZ = -70f;
	public static float SpineScale = 0.9f;
	public static Vector3 SpinePosition = new Vector3(0f,0.1f,0f);

	/// <summary>
	/// These arrays are indexed in parallel by the chosen path, so they must all have the same
	/// length.
	/// </summary>
	public static string[] FlyPathes = new string[] {"Butterfly_Glide_2d"};
	public static float[] FlyTimeRates = new float[] {0.5f};
	public static float[] FlyPathMinRates = new float[] {0.3f};
	public static float[] FlyPathMaxRates = new float[] {1.2f};

	/// <summary>
	/// Shared by all butterflies. The first call starts at a random skin and later calls cycle
	/// through the list, so 4 skins starting at 2 give 2, 3, 0, 1.
	/// </summary>
	static int _generateSkinIndex = -1;
	public int GenerateSkinIndex
	{
		get {
			if (_generateSkinIndex == -1)
			{
				_generateSkinIndex = Random.Range(0, Skins.Length);
			}
			else
			{
				_generateSkinIndex = (_generateSkinIndex + 1) % Skins.Length;
			}

			return _generateSkinIndex;
		}
	}

	SortingGroup _sortingGroup;
	SkeletonAnimation _skeletonAnimation;
	CurveTemplate _currCurveTemplate;
	MapButterflyPoint _currPoint;
	Vector3 _groudPosition;
	Vector3 _flyPosition;
	bool _isInAir = false;
	float _takeoffTimeCount;
	float _fallTimeCount;
	bool _isV = false;
	MapAnimalArea _mapAnimalArea;
	/// <summary>
	/// Sorting uses the ground target rather than the live position, so a flying butterfly is
	/// ordered by where it will land.
	/// </summary>
	public override Vector3 CheckPositon()
	{
		return _groudPosition;
	}
	public override void SetOrder(int order)
	{
		_sortingGroup.sortingOrder = order;
	}
	public void Init(MapAnimalArea mapAnimalArea)
	{
		_mapAnimalArea = mapAnimalArea;
		_sortingGroup = gameObject.AddComponent<SortingGroup>();

		_skeletonAnimation = gameObject.GetComponentInChildren<SkeletonAnimation>();
		_skeletonAnimation.Skeleton.SetSkin(Skins[GenerateSkinIndex]);
		_skeletonAnimation.AnimationState.Complete += OnComplete;

		EventTriggerListener listener = EventTriggerListener.Get(gameObject);
		listener.onDown += OnPointerDown;		

		// Picks the vertical or horizontal animation variants with even odds.
		_isV = Random.Range(0,100)%2 == 0;
		_currPoint = _mapAnimalArea.GetRandomMapButterflyPoint(_currPoint);
		_groudPosition = _currPoint.GetRandomPosition();
		transform.position = _groudPosition;
	}
	bool _isAction = false;
	public void Step () {
		
		if(_isAction)
		{
			if(_isInAir && _currCurveTemplate != null)
			{
				// Uses the movement since the last frame. The angle from straight up is mirrored
				// to 360 minus itself when moving right, so straight right gives 90, which becomes
				// 270, a clockwise quarter turn.
				var disPos = _skeletonAnimation.transform.localPosition - _flyPosition;
				float zAxis =  Mathf.Abs(Vector2.Angle(Vector2.up,new Vector2(disPos.x,disPos.y)));
				if(disPos.x > 0f)
				{
					zAxis = 360f - zAxis;
				}
				_skeletonAnimation.transform.localRotation = Quaternion.Euler(0f,0f,zAxis);
				_flyPosition = _skeletonAnimation.transform.localPosition; 

				// The vertical variant is used when the motion is more vertical than horizontal.
				// An animation restarts only when that choice changes or the wrong kind is
				// playing.
				bool curIsV = Mathf.Abs(disPos.y) > Mathf.Abs(disPos.x);

				// The first _takeoffTimeCount seconds, and the time after _fallTimeCount (made an
				// absolute curve time in Fly), use the quick take-off/landing animation; the
				// stretch in between uses cruising.
				if(_currCurveTemplate.TimeCount(false)< _takeoffTimeCount || _currCurveTemplate.TimeCount(false) > _fallTimeCount)
				{
					if(curIsV != _isV || !IsQuicklyFly(_skeletonAnimation.AnimationName))
					{
						PlayQuicklyFlyAnim();
					}
				}
				else
				{
					if(curIsV != _isV || !IsFly(_skeletonAnimation.AnimationName))
					{
						PlayFlyAnim();
					}
				}
				_isV = curIsV;
			}
		}
		else
		{
			RandomAction();
		}
	}
	public bool IsIdel(string anim)
	{
		return IdelAnimV.CompareTo(anim) == 0 || IdelAnimH.CompareTo(anim) == 0;
	}
	public void PlayIdelAnim()
	{
		if(_isV)
		{
			PlayAnim(IdelAnimV);
		}
		else
		{
			PlayAnim(IdelAnimH);
		}
	}
	public bool IsQuicklyFly(string anim)
	{
		return QuicklyFlyAnimV.CompareTo(anim) == 0 || QuicklyFlyAnimH.CompareTo(anim) == 0;
	}
	public void PlayQuicklyFlyAnim()
	{
		if(_isV)
		{
			PlayAnim(QuicklyFlyAnimV);
		}
		else
		{
			PlayAnim(QuicklyFlyAnimH);
		}
	}

	public bool IsFly(string anim)
	{
		return FlyAnimV.CompareTo(anim) == 0 || FlyAnimH.CompareTo(anim) == 0;
	}
	public void PlayFlyAnim()
	{
		if(_isV)
		{
			PlayAnim(FlyAnimV);
		}
		else
		{
			PlayAnim(FlyAnimH);
		}
	}
	void OnPointerDown(GameObject obj)
	{
		if(_isAction && !_isInAir)
		{
			Fly();
		}
	}
	void OnTriggerEnter(Collider other) {
		if(_isAction && !_isInAir && other.tag.CompareTo("Player") == 0)
		{
			Fly();
		}
	}
	/// <summary>
	/// Only the idle animation ends an action on completion. Since PlayAnim loops, this runs after
	/// each idle cycle and lets Step pick a new action.
	/// </summary>
	void OnComplete(TrackEntry trackEntry)
	{
		if(IsIdel(trackEntry.Animation.Name))
		{
			StopAction();
		}
	}
	void StartAction()
	{
		_isAction = true;
	}
	/// <summary>
	/// Stops the running curve before dropping it, so Step's null check sees no active flight.
	/// </summary>
	void StopAction()
	{
		_isAction = false;
		if(_currCurveTemplate != null)
		{
			_currCurveTemplate.isExecute = false;
		}
		_currCurveTemplate = null;
	}
	CurveTemplate CreateCurveTemplate(string name,Vector3 disPos,Transform target)
	{
		CurveTemplate curveTemplate = AssetUtility.CreateCurveTemplate(name);
		curveTemplate.info.distanceX = disPos.x;
		curveTemplate.info.distanceY = disPos.y;
		curveTemplate.info.distanceZ = disPos.z;
		curveTemplate.target = target;
		_currCurveTemplate = curveTemplate;
		curveTemplate.transform.SetParent(this.transform);
		return curveTemplate;
	}
	void PlayAnim(string anim)
	{
		_skeletonAnimation.AnimationState.SetAnimation(0, anim, true);
	}
	/// <summary>
	/// Converts both positions to the map camera's space, and the curve moves the skeleton child by
	/// their difference. For example, distance 4, rate 0.5 and random offsets 0.3 and 0.4 give a
	/// duration of 2.7, with cruising from 0.3 to 2.3.
	/// </summary>
	void Fly()
	{
		StartAction();
		_currPoint = _mapAnimalArea.GetRandomMapButterflyPoint(_currPoint);
		_groudPosition = _currPoint.GetRandomPosition();

		Vector3 worldLocalPos =MapManager.Current.mapCamera.WorldToCameraPoint(transform.position);
		Vector3 targetLocalPos = MapManager.Current.mapCamera.WorldToCameraPoint(_groudPosition);
		Vector3 disPos = targetLocalPos - worldLocalPos;
		_flyPosition = worldLocalPos + SpinePosition * SpineScale;
		// Sorting order 10000 keeps the butterfly above other sorted items while it is airborne;
		// FlyFinish restores the normal order through UpdateOrder.
		_sortingGroup.sortingOrder = 10000;
		_flyPosition.z = FlyZ;
		transform.position = Vector3.zero;
		_skeletonAnimation.transform.localPosition = _flyPosition;
		CurveTemplate curveTemplate;
		float distance = disPos.magnitude ;
		int index = Random.Range(0, FlyPathes.Length);
		curveTemplate = CreateCurveTemplate(FlyPathes[index],disPos,_skeletonAnimation.transform);
		_takeoffTimeCount = Random.Range(0.2f,0.5f);
		_fallTimeCount = Random.Range(0.2f,0.5f);
		curveTemplate.info.duration = distance * FlyTimeRates[index];
		curveTemplate.info.duration += (_takeoffTimeCount +_fallTimeCount);
		_fallTimeCount = curveTemplate.info.duration -_fallTimeCount;
		
		PlayQuicklyFlyAnim();
		curveTemplate.info.path = 0;
		
		curveTemplate.info.pathRate = Random.Range(FlyPathMinRates[index],FlyPathMaxRates[index]);
		// The random sign bends the curve to one side or the other.
		if(Random.Range(0, 100)%2 == 0)
		{
			curveTemplate.info.pathRate *= -1;
		}
		curveTemplate.endCallBack = FlyFinish;
		_isInAir = true;
		curveTemplate.isExecute = true;
	}
	/// <summary>
	/// Moves the root back to the ground target and the skeleton back to its resting offset before
	/// ending the action.
	/// </summary>
	void FlyFinish()
	{
		transform.position = _groudPosition;
		_skeletonAnimation.transform.localPosition = SpinePosition * SpineScale;
		_isInAir = false;
		UpdateOrder();
		StopAction();
	}
	void Idel()
	{
		StartAction();
		PlayIdelAnim();
	}
	/// <summary>
	/// Flies for results 0 to 24 out of 0 to 49, about half the time. Otherwise it refreshes
	/// sorting and idles.
	/// </summary>
	void RandomAction()
	{
		int result = Random.Range(0,50);
		if(result < 25 && !_isInAir)
		{
			Fly();
		}
		else
		{
			UpdateOrder();
			Idel();
		}
	}
}
