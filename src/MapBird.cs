/*
 * Drives one bird of a MapAnimalArea as a small state machine stepped each frame by the area. When
 * no action runs, Step either flies to a point set through NextMapBirdPoint or picks a random
 * action: fly to another point, hop within the current point, or play a perched animation.
 * CurveTemplate objects carry out flights and hops and call back when done. Starting any action
 * goes through SetAction, which cancels a running curve, so a new action always replaces the old
 * one. Perched animations end their action through the Spine Complete event.
 */
using System;
using QuabeRex.Utils;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Rendering;

public class MapBird : MapSortingOrderItem
{
    public static string FallAnim = "luo";
    public static string TakeOffAnim = "qifei";
    public static string GlideAnim = "fei";
    /// <summary>
    /// Camera-space distance below which a flight may become a single-phase hop instead of
    /// take-off, glide and landing.
    /// </summary>
    public static float IgnoreGlideLength = 5;
    /// <summary>
    /// Depth of the skeleton during flight, in the camera-point space Fly works in.
    /// </summary>
    public static float FlyZ = -80;

    public string[] perchedAnims = { "di_1", "di_2", "di_3" };
    /// <summary>
    /// glidePathes and the three glide rate arrays are parallel: Fly uses one pathIndex into all
    /// four, so they must keep the same length.
    /// </summary>
    public string[] glidePathes = { "Bird_Glide_2d", "Bird_Glide_2d_8", "Bird_Glide_2d_o", "Bird_Glide_2d_c" };
    public float[] glideTimeRates = { 0.25f, 2, 1.5f, 0.5f };
    public float[] glidePathMinRates = { 0.3f, 0.9f, 0.8f, 0.3f };
    public float[] glidePathMaxRates = { 1.2f, 1.1f, 1.2f, 1.2f };
    public string[] moveAnims = { "di_yidong" };
    /// <summary>
    /// movePathes and moveScale are parallel in the same way, indexed by one curveIndex in Move.
    /// </summary>
    public string[] movePathes = { "Bird_Jump" };
    public float[] moveScale = { 1 };
    public float spineScale = 0.9f;
    public Vector3 spinePosition = new Vector3(0, 0.1f, 0);

    private SortingGroup _sortingGroup;
    private SkeletonAnimation _skeletonAnimation;

    private CurveTemplate _currCurveTemplate;
    private MapBirdPoint _currPoint;
    private Vector3 _groudPosition;
    private Vector3 _flyPosition;
    /// <summary>
    /// True from Fly until FlyFinish. It selects the in-air branch of Step and blocks flights
    /// started by a tap or touch.
    /// </summary>
    private bool _isInAir;
    /// <summary>
    /// Thresholds on the curve's time count: the take-off animation plays before _takeoffTimeCount,
    /// landing after _fallTimeCount, and gliding in between.
    /// </summary>
    private float _takeoffTimeCount;
    private float _fallTimeCount;
    private BirdType _birdType;
    private MapAnimalArea _mapAnimalArea;
    private MapAnimalGenerateSource _generateSouce;
    /// <summary>
    /// True while a flight, hop or perched animation runs. Step picks a new action only when it is
    /// false.
    /// </summary>
    private bool _isAction;

    private MapBirdPoint _nextMapBirdPoint;

    public override Vector3 CheckPositon()
    {
        return transform.position;
    }

    public override void SetOrder(int order)
    {
        _sortingGroup.sortingOrder = order;
    }

    public MapBirdPoint NextMapBirdPoint
    {
        set { _nextMapBirdPoint = value; }
    }

    public MapAnimalGenerateSource MapAnimalGenerateSource
    {
        get { return _generateSouce; }
    }

    public void Init(MapAnimalArea mapAnimalArea, BirdType birdType, MapAnimalGenerateSource generateSouce)
    {
        _mapAnimalArea = mapAnimalArea;
        _birdType = birdType;
        _generateSouce = generateSouce;
        gameObject.name = birdType.ToString();
        _sortingGroup = gameObject.AddComponent<SortingGroup>();
        _skeletonAnimation = gameObject.GetComponentInChildren<SkeletonAnimation>();
        _skeletonAnimation.AnimationState.Complete += OnComplete;

        EventTriggerListener listener = EventTriggerListener.Get(gameObject);
        listener.onDown += OnPointerDown;

        _currPoint = _mapAnimalArea.GetRandomMapBirdPoint(_currPoint, _birdType);
        _groudPosition = _currPoint.GetRandomPosition();
        transform.position = _groudPosition;
    }

    public void Step(bool puase)
    {
        // While paused, only the sort order is refreshed; no animation or action changes.
        if (puase)
        {
            if (gameObject.activeSelf)
            {
                UpdateOrder();
            }
            return;
        }
        if (_isAction)
        {
            if (_isInAir && _currCurveTemplate != null)
            {
                // The skeleton's displacement since the previous step; the sign of its x decides
                // which way the sprite faces.
                Vector3 movePosition = _skeletonAnimation.transform.localPosition - _flyPosition;
                if (_currCurveTemplate.TimeCount() < _takeoffTimeCount)
                {
                    if (!IsTakeOff(_skeletonAnimation.AnimationName))
                    {
                        PlayAnim(TakeOffAnim);
                        _skeletonAnimation.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    }

                    if (movePosition.x > 0)
                    {
                        _skeletonAnimation.transform.localScale = new Vector3(-1, 1, 1) * spineScale;
                    }
                    else
                    {
                        _skeletonAnimation.transform.localScale = new Vector3(1, 1, 1) * spineScale;
                    }
                }
                else if (_currCurveTemplate.TimeCount() > _fallTimeCount)
                {
                    if (!IsFalling(_skeletonAnimation.AnimationName))
                    {
                        PlayAnim(FallAnim);
                        _skeletonAnimation.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    }
                    if (movePosition.x > 0)
                    {
                        _skeletonAnimation.transform.localScale = new Vector3(-1, 1, 1) * spineScale;
                    }
                    else
                    {
                        _skeletonAnimation.transform.localScale = new Vector3(1, 1, 1) * spineScale;
                    }
                }
                else
                {
                    if (!IsGliding(_skeletonAnimation.AnimationName))
                    {
                        PlayAnim(GlideAnim);
                    }
                    // Vector2.Angle gives 0 to 180 degrees from up. For rightward motion it
                    // becomes 360 minus that, so moving along (1,0) gives 270 and the bird turns
                    // clockwise.
                    float rotationAngle = Vector2.Angle(Vector2.up, new Vector2(movePosition.x, movePosition.y));
                    if (movePosition.x > 0)
                    {
                        rotationAngle = 360 - rotationAngle;
                    }
                    _skeletonAnimation.transform.localRotation = Quaternion.Euler(0, 0, rotationAngle);
                }
                _flyPosition = _skeletonAnimation.transform.localPosition;
                // A fixed high order keeps flying birds drawn above ground items for the whole
                // flight.
                _sortingGroup.sortingOrder = 10000;
            }
            else
            {
                UpdateOrder();
                // During a hop the curve moves the root transform, so the ground position follows
                // it and the facing flips with the screen-space x of each step.
                if (IsMoving(_skeletonAnimation.AnimationName))
                {
                    Vector3 oldCameraPoint = MapManager.Current.mapCamera.WorldToCameraPoint(_groudPosition);
                    _groudPosition = transform.position;
                    Vector3 newCameraPoint = MapManager.Current.mapCamera.WorldToCameraPoint(_groudPosition);
                    if (((Vector2)(newCameraPoint - oldCameraPoint)).x > 0)
                    {
                        _skeletonAnimation.transform.localScale = new Vector3(-1, 1, 1) * spineScale;
                    }
                    else
                    {
                        _skeletonAnimation.transform.localScale = new Vector3(1, 1, 1) * spineScale;
                    }
                }
            }
        }
        else
        {
            if (_nextMapBirdPoint != null)
            {
                Fly();
            }
            else
            {
                RandomAction();
            }
        }
    }

    public bool IsPerched(string anim)
    {
        foreach (var item in perchedAnims)
        {
            if (item.CompareTo(anim) == 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsMoving(string anim)
    {
        foreach (var item in moveAnims)
        {
            if (item.CompareTo(anim) == 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsTakeOff(string anim)
    {
        return TakeOffAnim.CompareTo(anim) == 0;
    }

    public bool IsFalling(string anim)
    {
        return FallAnim.CompareTo(anim) == 0;
    }

    public bool IsGliding(string anim)
    {
        return GlideAnim.CompareTo(anim) == 0;
    }

    private void OnPointerDown(GameObject obj)
    {
        if (_isAction && !_isInAir)
        {
            Fly();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (_isAction && !_isInAir && other.tag.CompareTo("Player") == 0)
        {
            Fly();
        }
    }

    /// <summary>
    /// PlayAnim loops, so Complete fires at the end of every pass; the first completed pass of a
    /// perched animation frees the bird for its next action.
    /// </summary>
    void OnComplete(Spine.TrackEntry trackEntry)
    {
        if (!_isInAir && IsPerched(trackEntry.Animation.Name))
        {
            SetAction(false);
        }
    }

    /// <summary>
    /// Stops and forgets the running curve, so whatever action follows replaces a hop or flight in
    /// progress.
    /// </summary>
    private void SetAction(bool value)
    {
        _isAction = value;
        if (_currCurveTemplate != null)
        {
            _currCurveTemplate.isExecute = false;
        }
        _currCurveTemplate = null;
    }

    /// <summary>
    /// The curve moves target by disPos and is parented under the bird, so it goes away with the
    /// bird.
    /// </summary>
    private CurveTemplate CreateCurveTemplate(string name, Vector3 disPos, Transform target)
    {
        CurveTemplate result = AssetUtility.CreateCurveTemplate(name);
        result.info.distanceX = disPos.x;
        result.info.distanceY = disPos.y;
        result.info.distanceZ = disPos.z;
        result.target = target;
        _currCurveTemplate = result;

        result.transform.SetParent(transform);
        return result;
    }

    private void PlayAnim(string anim)
    {
        _skeletonAnimation.AnimationState.SetAnimation(0, anim, true);
    }

    private void Fly()
    {
        SetAction(true);

        // A pending point set through NextMapBirdPoint wins and is used only once; otherwise any
        // other point for this type is chosen.
        if (_nextMapBirdPoint != null)
        {
            _currPoint = _nextMapBirdPoint;
            _nextMapBirdPoint = null;
        }
        else
        {
            _currPoint = _mapAnimalArea.GetRandomMapBirdPoint(_currPoint, _birdType);
        }
        _groudPosition = _currPoint.GetRandomPosition();

        // The flight runs in camera-point space. The root is zeroed and the skeleton child is
        // placed at the start's camera point, lifted by spinePosition and set to FlyZ, so the
        // curve moves it by the camera-space distance.
        Vector3 start = MapManager.Current.mapCamera.WorldToCameraPoint(transform.position);
        Vector3 end = MapManager.Current.mapCamera.WorldToCameraPoint(_groudPosition);
        Vector3 distance = end - start;

        _flyPosition = start + spinePosition * spineScale;
        _flyPosition.z = FlyZ;
        transform.position = Vector3.zero;
        _skeletonAnimation.transform.localPosition = _flyPosition;

        CurveTemplate curveTemplate;
        float length = distance.magnitude;
        int pathIndex = 0;

        // Short flights take the single-phase branch on half the draws, the even values of 0 to
        // 99.
        if (length < IgnoreGlideLength && UnityEngine.Random.Range(0, 100) % 2 == 0)
        {
            if (distance.y < 0)
            {
                curveTemplate = CreateCurveTemplate(glidePathes[pathIndex], distance, _skeletonAnimation.transform);
                curveTemplate.info.duration = length * glideTimeRates[pathIndex];
                // A downward hop sets both thresholds to -1, so every non-negative time count
                // lands in the falling branch and it falls throughout.
                _takeoffTimeCount = -1;
                _fallTimeCount = -1;
                PlayAnim(FallAnim);
            }
            else
            {
                curveTemplate = CreateCurveTemplate(glidePathes[pathIndex], distance, _skeletonAnimation.transform);
                curveTemplate.info.duration = length * glideTimeRates[pathIndex];
                // An upward hop puts both thresholds past the duration, so the take-off animation
                // plays throughout.
                _takeoffTimeCount = curveTemplate.info.duration + 1;
                _fallTimeCount = curveTemplate.info.duration + 1;
                PlayAnim(TakeOffAnim);
            }
        }
        else
        {
            // Example: length 8 with pathIndex 1 (rate 2) gives 16 s. A take-off of 0.7 and a fall
            // of 0.6 make 17.3 s, and the fall threshold becomes 16.7, so the bird glides from 0.7
            // s to 16.7 s.
            pathIndex = UnityEngine.Random.Range(0, glidePathes.Length);
            curveTemplate = CreateCurveTemplate(glidePathes[pathIndex], distance, _skeletonAnimation.transform);
            _takeoffTimeCount = UnityEngine.Random.Range(0.5f, 1f);
            _fallTimeCount = UnityEngine.Random.Range(0.5f, 1f);
            curveTemplate.info.duration = length * glideTimeRates[pathIndex];
            curveTemplate.info.duration += _takeoffTimeCount + _fallTimeCount;
            _fallTimeCount = curveTemplate.info.duration - _fallTimeCount;
            PlayAnim(TakeOffAnim);
        }
        curveTemplate.info.path = 0;
        curveTemplate.info.pathRate = UnityEngine.Random.Range(glidePathMinRates[pathIndex], glidePathMaxRates[pathIndex]);
        // On half the draws the path rate is negated.
        if (UnityEngine.Random.Range(0, 100) % 2 == 0)
        {
            curveTemplate.info.pathRate *= -1;
        }
        curveTemplate.endCallBack = FlyFinish;
        _isInAir = true;
        curveTemplate.isExecute = true;
    }

    /// <summary>
    /// Restores the ground layout: root at the landing spot, skeleton back at its rest offset and
    /// unrotated. Landing on the south point makes the area remove and destroy this bird.
    /// </summary>
    private void FlyFinish()
    {
        transform.position = _groudPosition;
        _skeletonAnimation.transform.localPosition = spinePosition * spineScale;
        _skeletonAnimation.transform.localRotation = Quaternion.Euler(0, 0, 0);
        _isInAir = false;
        SetAction(false);

        if (_mapAnimalArea.southPoint == _currPoint)
        {
            _mapAnimalArea.RemoveMapBird(this);
        }
    }

    private void Move()
    {
        SetAction(true);

        PlayAnim(moveAnims.GetRandomValue());
        // The hop target is another random spot within the current point.
        Vector3 distance = _currPoint.GetRandomPosition() - transform.position;
        int curveIndex = UnityEngine.Random.Range(0, movePathes.Length);
        CurveTemplate curveTemplate = CreateCurveTemplate(movePathes[curveIndex], distance, transform);
        curveTemplate.info.scale = moveScale[curveIndex];
        // The hop takes 1 to 1.2 seconds per unit of distance.
        curveTemplate.info.duration = distance.magnitude * UnityEngine.Random.Range(1f, 1.2f);
        curveTemplate.endCallBack = MoveFinish;
        curveTemplate.isExecute = true;
    }

    private void MoveFinish()
    {
        SetAction(false);
    }

    private void Idel()
    {
        SetAction(true);
        PlayAnim(perchedAnims.GetRandomValue());
        // Only the value 2 of 0 to 99 mirrors the sprite, so 1 perched pose in 100 faces the other
        // way.
        _skeletonAnimation.transform.localScale = (UnityEngine.Random.Range(0, 100) % 100 == 2 ? new Vector3(-1, 1, 1) : new Vector3(1, 1, 1)) * spineScale;
    }

    private void RandomAction()
    {
        // Draws 0 to 74. Under 25, a third of draws, the bird flies unless it is in the air or
        // from a bonus level. Under 50 it hops if its point allows. Otherwise it perches. A bonus
        // bird drawing under 25 falls through to the hop test.
        var index = UnityEngine.Random.Range(0, 75);
        if (index < 25 && !_isInAir && _generateSouce != MapAnimalGenerateSource.BonusLevel)
        {
            Fly();
        }
        else if (index < 50 && _currPoint != null && _currPoint.Jumpable())
        {
            Move();
        }
        else
        {
            Idel();
        }
    }
}
