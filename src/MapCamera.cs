/*
 * Drives an orthographic map camera: it keeps the camera's local position inside a fixed
 * rectangle, moves it by one-finger drags and zooms by two-finger pinches, plays queued animated
 * moves, follows a Transform, and adds inertia and a soft rebound near the edges. Each LateUpdate
 * picks one source of motion in priority order: queued view steps, then the follow target, then
 * touch input. Whichever source runs, _moveSpeed is rebuilt from that frame's displacement, and
 * the shared edge-buffer and deceleration code then sets the final position. FixCamera re-clamps
 * size and position after every change, and Awake must run first because it sets the camera
 * reference and the aspect ratio.
 */
using UnityEngine;
using System.Collections;
using QuabeRex.Actions;
using System.Collections.Generic;
using System;
public class MapCamera : MonoBehaviour
{
    public const float cameraFar = 500f;
    public static string DragStartEvent = "MapCameraDragStart";
    public static string DragEndEvent = "MapCameraDragEnd";
    public static string ScaleStartEvent = "MapCameraScaleStart";
    public static string ScaleEndEvent = "MapCameraScaleEnd";
    public static string OrthographicUpdateEvent = "OrthographicUpdate";

    /// <summary>
    /// Map bounds in camera-local units, shrunk in FixPos by the half-view width (orthographicSize
    /// * _sceneRate) and the half-view height (orthographicSize). At size 5.5 on a 16:9 screen, x
    /// is clamped to about -45.72 through 45.02.
    /// </summary>
    private static float viewWidthMin = -55.5f;
    private static float viewWidthMax = 54.8f;
    private static float viewHeightMin = -39f;
    private static float viewHeightMax = 38f;

    /// <summary>
    /// FixCamera holds this size range only while Operable is true; Awake applies the default size.
    /// </summary>
    private static float cameraMinOrthographicSize = 3.5f;
    private static float cameraMaxOrthographicSize = 8.5f;
    private static float cameraDefaultOrthographicSize = 5.5f;
    private static float cameraOrthographicActionDefaultSpeed = 0.8f;


    /// <summary>
    /// Pixel threshold a single-frame drag or pinch change must exceed before an operation starts,
    /// and the largest last-frame delta at which an ended touch still counts as a tap.
    /// </summary>
    private static float operationAgility = 5f;//操作敏感度
    /// <summary>
    /// Orthographic size change per pixel of change in pinch distance.
    /// </summary>
    private static float scaleMultiple = 0.01f;//缩放倍数
    //惯性
    private static float inchSideRate = 0.25f;
    /// <summary>
    /// Sets the buffer's rebound acceleration as 2 * inchSide / inchSideTime², about 30.6 at size
    /// 5.5.
    /// </summary>
    private static float inchSideTime = 0.3f;
    /// <summary>
    /// Speed decays to zero over this many seconds, because the deceleration is set to -speed /
    /// inchAcceleratedTime.
    /// </summary>
    private static float inchAcceleratedTime = 0.8f;

    private static float cameraZ = -100f;

    /// <summary>
    /// Replaced in Awake by the first Camera found on this object or its children.
    /// </summary>
    public Camera camera;

    private bool _dragAction = false;
    private bool _scaleAction = false;
    /// <summary>
    /// Velocity in local units per second. It is re-measured from actual displacement while
    /// something drives the camera and carried on as inertia afterwards.
    /// </summary>
    private Vector3 _moveSpeed = Vector3.zero;
    private Vector3 _inchAccelerated = Vector3.zero;
    /// <summary>
    /// A value of -1 or less means following has no speed cap.
    /// </summary>
    private float _followSpeed = -1f;
    /// <summary>
    /// Screen width divided by screen height, read once in Awake.
    /// </summary>
    private float _sceneRate = 0f;
    /// <summary>
    /// Equals sqrt(aspect² + 1), so orthographicSize * _sceneDiagonalRate * 2 is the full diagonal
    /// of the view.
    /// </summary>
    private float _sceneDiagonalRate = 0f;

    /// <summary>
    /// Queue of animation steps, where the head is the active one.
    /// </summary>
    private Queue<MapCameraViewPointInfo> _viewInfo = new Queue<MapCameraViewPointInfo>();

    /// <summary>
    /// Serialized, so a target set in the inspector is followed from the first LateUpdate.
    /// </summary>
    [SerializeField]
    private Transform _followTarget = null;
    private System.Action _followFinished = null;

    private bool _operable = true;

    /// <summary>
    /// 将一个世界坐标转换成适应camera坐标
    /// </summary>
    public Vector3 WorldToCameraPoint(Vector3 worldPos)
    {
        // Returns the point in this object's local space with z forced to cameraZ.
        Vector3 pos = transform.InverseTransformPoint(worldPos);
        pos.z = cameraZ;
        return pos;
    }

    public void ViewViewPoint(MapCameraViewPoint viewPoint)
    {
        // A start size of -1 keeps the current size, and the move runs over 0.5 seconds.
        MoveToLocalPosition(camera.transform.localPosition
            , viewPoint.TargetView
            , -1
            , viewPoint.cameraOrthographicSize
            , 0.5f);
    }
    public void ViewTarget(Transform target, float timeLength)
    {
        ViewPosition(target.position, timeLength);
    }
    public void ViewPosition(Vector3 pos, float timeLength)
    {
        Vector3 start = camera.transform.localPosition;
        // Places the camera at the world position only to learn the matching local position.
        // MoveToLocalPosition then returns to start and animates from there.
        camera.transform.position = pos;
        MoveToLocalPosition(start, camera.transform.localPosition, -1, -1, timeLength);
    }
    public void MoveToLocalPosition(Vector3 pos, float timeLength)
    {
        MoveToLocalPosition(camera.transform.localPosition, pos, -1, -1, timeLength);
    }
    /// <summary>
    /// Clears any queued steps and inertia, places the camera at end and clamps it, so endPos is
    /// the reachable destination clamped with the starting size. When timeLength is 0 or less, the
    /// camera simply stays there and nothing is queued.
    /// </summary>
    public void MoveToLocalPosition(Vector3 start, Vector3 end, float startOrthographicSize, float endOrthographicSize, float timeLength)
    {
        this.FinishViewInfo();
        
        this.camera.transform.localPosition = end;
        if (startOrthographicSize > 0)
        {
            camera.orthographicSize = startOrthographicSize;
        }
        FixCamera();
        if (timeLength > 0)
        {
            Vector3 endPos = camera.transform.localPosition;
            camera.transform.localPosition = start;
            FixCamera();
            Vector3 startPos = camera.transform.localPosition;
            Vector3 moveLength = endPos - startPos;
            // The midpoint between the current and end size, used by the first leg of a long move.
            // It stays -1 when no end size was given.
            float middleOrthographic = -1f;
            if (endOrthographicSize > 0)
            {
                middleOrthographic = (endOrthographicSize + camera.orthographicSize) / 2f;
            }

            float length = moveLength.magnitude;
            // Trace at size 5.5 on 16:9: the diagonal is about 22.4. A 50-unit move is cut to legs
            // of about 11.2 units: an ease-in to start + 11.2 over half the time, a zero-duration
            // step at end - 11.2, and an ease-out to end over the other half.
            if (length > camera.orthographicSize * _sceneDiagonalRate * 2f)
            {
                //移动的距离大于一个画面的对角线,则分段计算
                moveLength = moveLength * camera.orthographicSize * _sceneDiagonalRate / length;
                //这里做了2个动画,第一段快速切到目标视角.第二段减速回到目标地点.总时间不变
                _viewInfo.Enqueue(new MapCameraViewPointInfo(startPos + moveLength, middleOrthographic, timeLength / 2f, MTEaseMath.SineIn));
                _viewInfo.Enqueue(new MapCameraViewPointInfo(endPos - moveLength, -1, 0f, null));
                _viewInfo.Enqueue(new MapCameraViewPointInfo(endPos, endOrthographicSize, timeLength / 2f, MTEaseMath.SineOut));
            }
            else
            {
                _viewInfo.Enqueue(new MapCameraViewPointInfo(endPos, endOrthographicSize, timeLength, MTEaseMath.SineInOut));
            }
            // Starts the first step, and LateUpdate advances the rest.
            _viewInfo.Peek().Tigger(this);
        }
    }
    private void FinishViewInfo()
    {
        // Runs before each new move and when LateUpdate empties the queue, so leftover inertia
        // never mixes into an animation.
        _viewInfo.Clear();
        ResetSpeed();
    }
    /// <summary>
    /// 对比例进行平缓动画
    /// </summary>
    public void SetOrthographicSizeByMoveToAction(float value, float timeLength = -1)
    {
        if (timeLength < 0f)
        {
            // For example, going from 5.5 to 8.5 takes 3 * 0.8 = 2.4 seconds.
            timeLength = Mathf.Abs(camera.orthographicSize - value) * cameraOrthographicActionDefaultSpeed;
        }
        // Start and end positions are equal, so only the size animates, and only through a queued
        // step, which exists only when timeLength is greater than 0.
        MoveToLocalPosition(camera.transform.localPosition, camera.transform.localPosition, camera.orthographicSize, value, timeLength);
    }
    public void SetOrthographicSizeToDefaultByMoveToAction(float timeLength = -1)
    {
        SetOrthographicSizeByMoveToAction(cameraDefaultOrthographicSize, timeLength);
    }


    public void SetOrthographicSize(float value)
    {
        // Takes effect at once. FixCamera clamps the size while Operable is true and then
        // re-clamps the position, because the visible extents depend on size.
        camera.orthographicSize = value;
        FixCamera();
    }
    public void SetOrthographicSizeToDefault()
    {
        SetOrthographicSize(cameraDefaultOrthographicSize);
    }

    /// <summary>
    /// 当前视角大小百分比
    /// </summary>
    public float CurrOrthographicSizePercent()
    {
        // Divides by the min-to-max range. At default 5.5 this gives 2 / 5 = 0.4, and at max 8.5
        // it gives 1.
        return Mathf.Clamp((camera.orthographicSize - cameraMinOrthographicSize) / (cameraMaxOrthographicSize - cameraMinOrthographicSize), 0, 1);
    }

    /// <summary>
    /// When the value changes, drag and scale flags and inertia are dropped and LateUpdate runs at
    /// once. While false, touches are ignored and FixCamera stops clamping the size.
    /// </summary>
    public bool Operable
    {
        get { return _operable; }
        set
        {
            if (_operable == value)
            {
                return;
            }
            _operable = value;
            _dragAction = false;
            _scaleAction = false;
            ResetSpeed();
            this.LateUpdate();
        }
    }
    public bool IsOperating
    {
        get
        {
            return _scaleAction || _dragAction;
        }
    }
    /// <summary>
    /// 跟随目标一段时间,之后继续执行新的行为
    /// </summary>
    public void FollowTarget(Transform target, float speed, System.Action action)
    {
        ResetFollowInfo();
        if (target != null)
        {
            _followTarget = target;
            _followSpeed = speed;
            _followFinished = action;
            this.LateUpdate();
        }
    }
    private void ResetFollowInfo()
    {
        _followFinished = null;
        _followTarget = null;
        _followSpeed = -1f;
        ResetSpeed();
    }
    /// <summary>
    /// The callback runs once. The target stays set, so the camera keeps tracking it until
    /// ResetFollowInfo runs.
    /// </summary>
    private void FollowFinished()
    {
        if (_followFinished != null)
        {
            _followFinished();
        }
        _followFinished = null;
    }

    private void ResetSpeed()
    {
        _moveSpeed = Vector3.zero;
        _inchAccelerated = Vector3.zero;
    }


	void Awake ()
    {
        // The aspect ratio is captured once, so later screen-size changes do not affect the
        // bounds.
        _sceneRate = (float)Screen.width / (float)Screen.height;
        _sceneDiagonalRate = Mathf.Sqrt(_sceneRate * _sceneRate + 1f);

        // The reference is set to the first Camera found on this object or its children. Setup
        // runs only when one is found.
        camera = gameObject.GetComponentInChildren<Camera>();
        if (camera != null)
        {
            camera.farClipPlane = cameraFar;
            SetOrthographicSizeToDefault();
        }
	}

    private float _lastCameraOrthographicSize = 0f;

	void LateUpdate ()
    {
        // Clamping comes first, so startPos is always a legal position from which to measure this
        // frame's displacement.
        FixCamera();

        Vector3 startPos = this.camera.transform.localPosition;
        float deltaTime = Time.deltaTime;

        bool lockForce = false;
        if (_viewInfo.Count > 0)
        {
            // Each pass subtracts the head step's NeedTime before updating it, and a step that
            // reports no time left is dequeued and the next is triggered. The loop moves to
            // another step within one frame only while remainTime stays above 0.
            float remainTime = deltaTime;

            while (remainTime > 0 && _viewInfo.Count> 0)
            {
                var viewInfo = _viewInfo.Peek();
                remainTime -= viewInfo.NeedTime();
                viewInfo.Update(this, deltaTime);
                if (viewInfo.NeedTime() <= 0)
                {
                    _viewInfo.Dequeue();
                    if (_viewInfo.Count > 0)
                    {
                        viewInfo = _viewInfo.Peek();
                        _viewInfo.Peek().Tigger(this);
                    }
                }
            }
            // lockForce marks the position as externally driven. The edge buffer then only scales
            // speed, and no deceleration is applied.
            lockForce = true;

            // The measured speed lets the camera drift on as inertia after the last step ends.
            UpdateSpeedInfo(startPos, deltaTime);
            if (_viewInfo.Count == 0)
            {
                FinishViewInfo();
            }
        }
        else if (_followTarget != null)
        {
            // The snap only measures how far the target is. The final position is startPos +
            // _moveSpeed * deltaTime, so a capped speed limits real movement, for example to about
            // 0.167 units per frame at cap 10 and 60 fps.
            camera.transform.position = _followTarget.position;
            lockForce = true;

            UpdateSpeedInfo(startPos, deltaTime);
            bool isFollowFinished = true;
            if (_followSpeed > 0)
            {
                float speed = _moveSpeed.magnitude;
                if (speed  > _followSpeed)
                {
                    _moveSpeed = _moveSpeed * (_followSpeed / speed);
                    isFollowFinished = false;
                }
            }
            // Finished when no cap is set or when the whole gap fit within the cap this frame.
            if (isFollowFinished)
            {
                FollowFinished();
            }
        }
        else
        {
            // Touch handling may replace deltaTime with the touch's own deltaTime, which the speed
            // and position steps below then use.
            CheckOperation(ref deltaTime);

            // While a finger drives the camera, speed is measured from the finger's motion. After
            // release, that speed decays as inertia.
            if (_dragAction || _scaleAction)
            {
                lockForce = true;
                UpdateSpeedInfo(startPos, deltaTime);
            }
        }

        bool newAccelerated = false;

        float inchSide = inchSideRate * camera.orthographicSize;
        // Equals 2 * inchSide / inchSideTime²; with inchSide 1.375 it gives 2.75 / 0.09 ≈ 30.6.
        float inchAcceleratedDefault = (inchSide + inchSide) / inchSideTime / inchSideTime;


        // These match the clamp limits in FixPos for the current size.
        float minPosX = viewWidthMin + camera.orthographicSize * _sceneRate;
        float maxPosX = viewWidthMax - camera.orthographicSize * _sceneRate;

        float minPosY = viewHeightMin + camera.orthographicSize;
        float maxPosY = viewHeightMax - camera.orthographicSize;

        //X轴开始缓冲
        if ((startPos.x - minPosX) < inchSide)
        {
            if (lockForce || _moveSpeed.x < 0)
            {
                // Driven, or moving toward the edge: speed is scaled by how much buffer remains.
                // At 0.5 units from the edge with a 1.375 buffer, about 36% of it is kept,
                // reaching 0 at the edge.
                _moveSpeed.x = _moveSpeed.x * (startPos.x - minPosX) / inchSide;
            }
            else
            {
                //新达到缓冲阶段.重置初速度跟加速度
                newAccelerated = true;
                // Free and not moving toward the edge: speed is set to sqrt(2·a·d) outward, where
                // d is the depth into the buffer. At the edge itself that is 2.75 / 0.3 ≈ 9.17
                // units per second, recomputed each frame while inside the buffer.
                _moveSpeed.x = Mathf.Sqrt(((inchSide - startPos.x + minPosX) * 2f) / inchAcceleratedDefault) * inchAcceleratedDefault;
                _inchAccelerated.x = -_moveSpeed.x / inchAcceleratedTime;
            }
        }
        else if ((maxPosX - startPos.x) < inchSide)
        {
            if (lockForce || _moveSpeed.x > 0)
            {
                _moveSpeed.x = _moveSpeed.x * (maxPosX - startPos.x) / inchSide;
            }
            else
            {
                //新达到缓冲阶段.重置初速度跟加速度
                newAccelerated = true;
                // Mirror of the minimum-edge case, pushing toward negative x.
                _moveSpeed.x = -Mathf.Sqrt(((inchSide + startPos.x - maxPosX) * 2f) / inchAcceleratedDefault) * inchAcceleratedDefault;
                _inchAccelerated.x = -_moveSpeed.x / inchAcceleratedTime;
            }
        }
        //Y轴开始缓冲
        if ((startPos.y - minPosY) < inchSide)
        {
            if (lockForce || _moveSpeed.y < 0)
            {
                _moveSpeed.y = _moveSpeed.y * (startPos.y - minPosY) / inchSide;
            }
            else
            {
                //新达到缓冲阶段.重置初速度跟加速度
                newAccelerated = true;
                // The same rebound along y, using the half-view height instead of the half-view
                // width.
                _moveSpeed.y = Mathf.Sqrt(((inchSide - startPos.y + minPosY) * 2f) / inchAcceleratedDefault) * inchAcceleratedDefault;
                _inchAccelerated.y = -_moveSpeed.y / inchAcceleratedTime;
            }
        }
        else if ((maxPosY - startPos.y) < inchSide)
        {
            if (lockForce || _moveSpeed.y > 0)
            {
                _moveSpeed.y = _moveSpeed.y * (maxPosY - startPos.y) / inchSide;
            }
            else
            {
                //新达到缓冲阶段.重置初速度跟加速度
                newAccelerated = true;
                // Mirror for the top edge, pushing toward negative y.
                _moveSpeed.y = -Mathf.Sqrt(((inchSide + startPos.y - maxPosY) * 2.0f) / inchAcceleratedDefault) * inchAcceleratedDefault;
                _inchAccelerated.y = -_moveSpeed.y / inchAcceleratedTime;
            }
            
        }

        // Each axis moves toward zero by |_inchAccelerated| * deltaTime without crossing it, so a
        // speed set by UpdateSpeedInfo stops in about 0.8 seconds.
        if (lockForce == false && newAccelerated == false)
        {
            //开始减速
            if (_moveSpeed.x > 0)
            {
                _moveSpeed.x -= Mathf.Min(-_inchAccelerated.x * deltaTime, _moveSpeed.x);
            }
            else if (_moveSpeed.x < 0)
            {
                _moveSpeed.x += Mathf.Min(_inchAccelerated.x * deltaTime, -_moveSpeed.x);
            }
            if (_moveSpeed.y > 0)
            {
                _moveSpeed.y -= Mathf.Min(-_inchAccelerated.y * deltaTime, _moveSpeed.y);
            }
            else if (_moveSpeed.y < 0)
            {
                _moveSpeed.y += Mathf.Min(_inchAccelerated.y * deltaTime, -_moveSpeed.y);
            }

        }

        // Only x and y are integrated, and FixCamera then resets z and clamps.
        startPos.x += _moveSpeed.x * deltaTime;
        startPos.y += _moveSpeed.y * deltaTime;

        this.camera.transform.localPosition = startPos;
        FixCamera();


        // Fires once per frame in which the size changed. Starting from 0 makes the first frame
        // fire as well.
        if (_lastCameraOrthographicSize != camera.orthographicSize)
        {
            _lastCameraOrthographicSize = camera.orthographicSize;
            QuabeRex.EventManager.ExecuteEvent(OrthographicUpdateEvent);
        }
    }
    private void UpdateSpeedInfo(Vector3 sPos, float deltaTime)
    {
        // Clamps first, so speed reflects the displacement the camera really achieved.
        FixCamera();
        _moveSpeed = (this.camera.transform.localPosition - sPos) / deltaTime;
        _inchAccelerated = -_moveSpeed / inchAcceleratedTime;
    }

    /// <summary>
    /// Sets the drag and scale flags from this frame's touches and fires start and end events on
    /// each change.
    /// </summary>
    private void CheckOperation(ref float deltaTime)
    {
        if (Operable == false)
        {
            _dragAction = false;
            _scaleAction = false;
            return;
        }
        bool dragStart = false;
        bool scaleStart = false;
        //拖拽
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                Vector3 deltaPos = Input.GetTouch(0).deltaPosition;
                deltaTime = Input.GetTouch(0).deltaTime;
                // Once dragging, any movement counts; before that, a move must exceed 5 pixels in
                // one frame.
                if (_dragAction || deltaPos.magnitude > operationAgility)
                {
                    Vector3 pos = this.camera.transform.localPosition;
                    // Pixels become world units through pixels / Screen.height * 2 * size. On a
                    // 1080-pixel-high screen at size 5.5, a 108-pixel swipe moves the camera 1.1
                    // units, opposite to the finger.
                    pos.x -= deltaPos.x / Screen.height * camera.orthographicSize * 2f;
                    pos.y -= deltaPos.y / Screen.height * camera.orthographicSize * 2f;
                    this.camera.transform.localPosition = pos;
                    dragStart = true;
                }
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                // Only the last frame's delta is checked to decide whether the touch counts as a
                // tap.
                if (MapManager.Current != null && Input.GetTouch(0).deltaPosition.magnitude < operationAgility)
                {
                    MapManager.Current.ShootingMap(Input.GetTouch(0).position);
                }
            }
        }
        //缩放
        else if (Input.touchCount == 2)
        {

            Vector2 lastPos1 = Input.GetTouch(0).position;
            Vector2 pos1 = lastPos1 + Input.GetTouch(0).deltaPosition;

            Vector2 lastPos2 = Input.GetTouch(1).position;
            Vector2 pos2 = lastPos2 + Input.GetTouch(1).deltaPosition;

            // Uses position as the previous point and position + delta as the next. Fingers
            // spreading 20 pixels apart give -20, which lowers the size by 0.2 and zooms in.
            float scaleMove = (lastPos1 - lastPos2).magnitude - (pos1 - pos2).magnitude;
            if (_scaleAction || (Mathf.Abs(scaleMove) > operationAgility))
            {
                camera.orthographicSize += scaleMove * scaleMultiple;
                scaleStart = true;
            }
        }
        // The flags are recomputed every frame, so a frame with a stationary finger ends the drag
        // and fires DragEndEvent.
        if (_dragAction != dragStart)
        {
            _dragAction = dragStart;
            if (_dragAction)
            {
                QuabeRex.EventManager.ExecuteEvent(DragStartEvent);
            }
            else
            {
                QuabeRex.EventManager.ExecuteEvent(DragEndEvent);
            }
        }

        if (_scaleAction != scaleStart)
        {
            _scaleAction = scaleStart;
            if (_scaleAction)
            {
                QuabeRex.EventManager.ExecuteEvent(ScaleStartEvent);
            }
            else
            {
                QuabeRex.EventManager.ExecuteEvent(ScaleEndEvent);
            }
        }
    }
    private void FixCamera()
    {
        // The size is clamped before the position because the position limits depend on it.
        if (Operable)
        {
            camera.orthographicSize = Mathf.Clamp(camera.orthographicSize, cameraMinOrthographicSize, cameraMaxOrthographicSize);
        }

        Vector3 pos = this.camera.transform.localPosition;
        FixPos(ref pos);
        this.camera.transform.localPosition = pos;
    }
    private void FixPos(ref Vector3 pos)
    {
        pos.x = Mathf.Clamp(pos.x, viewWidthMin + camera.orthographicSize * _sceneRate, viewWidthMax - camera.orthographicSize * _sceneRate);
        pos.y = Mathf.Clamp(pos.y, viewHeightMin + camera.orthographicSize, viewHeightMax - camera.orthographicSize);
        // Every clamped position gets the fixed z.
        pos.z = cameraZ;
    }
}
