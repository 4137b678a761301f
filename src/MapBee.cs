/*
 * Controls one bee of a MapAnimalArea, which alternates between waiting at a fly point and easing
 * to a new random point chosen by the area. Step, called from the area's LateUpdate, counts the
 * wait of 3 to 6 seconds down. A tap or a collider tagged Player ends the wait early. The
 * isIdlePoint flag of the destination decides whether the bee rests or hovers on arrival.
 */
using System;
using QuabeRex.Actions;
using QuabeRex.Utils;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Rendering;

public class MapBee : MapSortingOrderItem
{
    public enum BeeState
    {
        Idle,
        Fly,
        FlyIdle,
    }

    public static string IdelAnim = "tingzhi";
    public static string FlyAnim = "fei";
    public static float FlyIdleMinTime = 3;
    public static float FlyIdelMaxTime = 6;
    public static float FlyTimeRate = 1;
    public static string[] FlyPathes = { "Butterfly_Glide_2d" };
    public static float[] FlyTimeRates = { 0.5f };
    public static float[] FlyPathMinRates = { 0.3f };
    public static float[] FlyPathMaxRates = { 1.2f };

    public BeeState CurrState
    {
        get { return _currState; }
        // Setting the state also starts its looping animation. For both waiting states it draws a
        // new wait between FlyIdleMinTime and FlyIdelMaxTime.
        set
        {
            _currState = value;
            switch (_currState)
            {
                case BeeState.FlyIdle:
                    PlayAnim(FlyAnim);
                    _flyRemainTime = MTRandom.GetRandomFloat(FlyIdleMinTime, FlyIdelMaxTime);
                    break;
                case BeeState.Fly:
                    PlayAnim(FlyAnim);
                    break;
                case BeeState.Idle:
                    PlayAnim(IdelAnim);
                    _flyRemainTime = MTRandom.GetRandomFloat(FlyIdleMinTime, FlyIdelMaxTime);
                    break;
            }
        }
    }

    private BeeState _currState;
    private float _flyRemainTime;

    private SortingGroup _sortingGroup;
    private SkeletonAnimation _skeletonAnimation;

    private MapBeeFlyPoint _currPoint;
    private Vector3 _groudPosition;
    private Vector3 _flyPosition;
    private MapAnimalArea _mapAnimalArea;

    /// <summary>
    /// Sorting uses the ground target, which Fly sets to the destination at take-off, so the bee
    /// sorts by where it is heading.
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

        EventTriggerListener listener = EventTriggerListener.Get(gameObject);
        listener.onDown += OnPointerDown;

        // On the first call _currPoint is still null, so any fly point can be chosen.
        _currPoint = _mapAnimalArea.GetRandomMapBeePoint(_currPoint);
        _groudPosition = _currPoint.GetRandomPosition();
        transform.position = _groudPosition;

        // Picks a tilt of -75 or 75 degrees with the matching horizontal mirror. Fly never changes
        // it, so the bee keeps this facing for its lifetime.
        int angle = MTRandom.GetRandomInt(0, 1);
        if (angle == 0)
        {
            _skeletonAnimation.transform.localRotation = Quaternion.Euler(0, 0, -75);
            _skeletonAnimation.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            _skeletonAnimation.transform.localRotation = Quaternion.Euler(0, 0, 75);
            _skeletonAnimation.transform.localScale = new Vector3(-1, 1, 1);
        }

        // A bee that starts on an idle point hovers first instead of resting. On any other point
        // it leaves at once.
        if (_currPoint.isIdlePoint)
        {
            CurrState = BeeState.FlyIdle;
        }
        else
        {
            Fly();
        }
    }

    public void Step()
    {
        if (gameObject.activeSelf)
        {
            UpdateOrder();
        }
        switch (CurrState)
        {
            case BeeState.FlyIdle:
            case BeeState.Idle:
                if (_flyRemainTime > 0)
                {
                    _flyRemainTime -= Time.deltaTime;
                    break;
                }
                else
                {
                    Fly();
                    break;
                }
            // The Fly state waits here; the queued actions move the bee and FlyFinish ends the
            // state.
            case BeeState.Fly:
                break;
        }
    }

    public bool IsIdel()
    {
        return CurrState == BeeState.FlyIdle || CurrState == BeeState.Idle;
    }

    private void OnPointerDown(GameObject obj)
    {
        if (IsIdel())
        {
            Fly();
        }
    }

    /// <summary>
    /// Only a waiting bee reacts, so a bee already in flight is not sent to a second point.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (IsIdel() && other.tag.CompareTo("Player") == 0)
        {
            Fly();
        }
    }

    private void PlayAnim(string anim)
    {
        _skeletonAnimation.AnimationState.SetAnimation(0, anim, true);
    }

    private void Fly()
    {
        CurrState = BeeState.Fly;
        _currPoint = _mapAnimalArea.GetRandomMapBeePoint(_currPoint);
        _groudPosition = _currPoint.GetRandomPosition();

        // Duration grows linearly with distance: 2.5 units at FlyTimeRate 1 take 2.5 seconds.
        float duration = FlyTimeRate * (_groudPosition - transform.position).magnitude;
        gameObject.RunActions(
            new MTEaseSineInOut(new MTMoveTo(duration, _groudPosition))
            , new MTDelayTime(duration)
            , new MTCallFunc(() => { FlyFinish(); }));
    }

    /// <summary>
    /// Idle points make the bee rest with the idle animation; other points make it hover with the
    /// fly animation before the next trip.
    /// </summary>
    private void FlyFinish()
    {
        if (_currPoint.isIdlePoint)
        {
            CurrState = BeeState.Idle;
        }
        else
        {
            CurrState = BeeState.FlyIdle;
        }
    }
}
