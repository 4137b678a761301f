/*
 * Drives one button entry through a small state machine. The container starts the slide in, Hide
 * starts the slide out, and once an entry is hidden the container restacks the others, which then
 * glide to their new Y. Update first counts down a stagger delay set by the container, then
 * advances whichever animation the state names; each animation has its own timer, with the start
 * value in _posBefroreMove and the target in _targetAnchroedPos. The visual is a child content
 * object, either the first existing child or a prefab created on demand, and it is active from
 * SlideIn until Hide. SetState is the one place where a state change takes effect and the
 * container is told.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapButtonEntry : MonoBehaviour {
    public enum State {
        None,
        Hide,
        SlideIn,
        SlideOut,
        MoveUp,
        Stay
    }

    private RectTransform _rTrans;
    public string buttonPrafebName;
    private Button _button;
    protected MapButtonEntryContainer _container;

    private Transform _content;
    public Transform GetContent() {
        TryInitContent();
        CreateContentIfContentNull();
        return _content;
    }

    /// <summary>
    /// X is the slide target (posXOutScreen for SlideIn, poxXInScreen for SlideOut); Y is the
    /// stacking slot from the container's GetY.
    /// </summary>
    private Vector2 _targetAnchroedPos;
    /// <summary>
    /// Captured when an animation starts: the X for slides, the Y for MoveUp.
    /// </summary>
    private float _posBefroreMove;
    /// <summary>
    /// Seconds left before Update resumes; the container sets it so entries starting together
    /// animate one after another.
    /// </summary>
    public float delayTime;
    /// <summary>
    /// When true, a hide keeps this entry in the container's list, so ShowAll can bring it back in
    /// the same slot; Show without fromAutoShow sets it.
    /// </summary>
    public bool notRemoveFromList;
    private string gameObjectName;

    protected virtual void Awake() {
        gameObjectName = name;

        // The container must be a parent; Update and every transition dereference it.
        _container = GetComponentInParent<MapButtonEntryContainer>();
        TryInitContent();
        // An existing child starts inactive; SetState(SlideIn) turns it on.
        if(_content != null) {
            _content.gameObject.SetActive(false);
        }
        _rTrans = GetComponent<RectTransform>();
    }

    void TryInitContent() {
        if(_content == null && transform.childCount > 0) {
            _content = transform.GetChild(0);
        }
    }

    protected virtual void Update() {
        // While delaying, neither debug keys nor animations run, so the entry stays where it is.
        if(delayTime > 0) {
            delayTime -= Time.deltaTime;
            return;
        }

        if(_container.debug) {
            // Entries whose GameObject name contains "Debug" answer S, H and U; all others answer
            // X, N and J.
            if(gameObjectName.Contains("Debug")) {
                if(Input.GetKeyDown(KeyCode.S)) {
                    Show();
                } else if(Input.GetKeyDown(KeyCode.H)) {
                    Hide();
                } else if(Input.GetKeyDown(KeyCode.U)) {
                    TryMoveUp();
                }
            } else {
                if(Input.GetKeyDown(KeyCode.X)) {
                    Show();
                } else if(Input.GetKeyDown(KeyCode.N)) {
                    Hide();
                } else if(Input.GetKeyDown(KeyCode.J)) {
                    TryMoveUp();
                }
            }
        }

        switch(state) {
            case State.MoveUp:
                // MoveUp lasts 0.3 s; the clamp makes p reach exactly 1 on the last frame, which
                // ends the state.
                _moveUpTimeCur += Time.deltaTime;
                if(_moveUpTimeCur > _moveUpTime) {
                    _moveUpTimeCur = _moveUpTime;
                }
                float p=_moveUpTimeCur/_moveUpTime;

                // Only Y moves: y = start + (targetY - start) * upCurve(p). For example, start
                // -100, target 0 and a curve value of 0.5 give -50.
                _rTrans.anchoredPosition = new Vector2(_rTrans.anchoredPosition.x,_posBefroreMove+(_targetAnchroedPos.y-_posBefroreMove)*_container.upCurveAction.Evaluate(p));
                if(p>=0.9999f) {
                    SetState(State.Stay);
                }

                break;
            case State.SlideIn:
                _slideTimeCur += Time.deltaTime;
                if(_slideTimeCur > _slideTime) {
                    _slideTimeCur = _slideTime;
                }
                float p1=_slideTimeCur/_slideTime;
                // Only the first 60% of the curve is sampled (p1 * 0.6), and its value is
                // inverted. A curve value of 0 puts the entry at the target X and 1 at the X it
                // had when SlideIn began. With start 0, target -350 and curve(0.3) = 0.5 at p1 =
                // 0.5, x is -175.
                _rTrans.anchoredPosition = new Vector2(_posBefroreMove+(_targetAnchroedPos.x-_posBefroreMove)*(1-_container.inCurveAction.Evaluate(p1*0.6f)),_rTrans.anchoredPosition.y);
                if(p1>=0.9999f) {
                    // A MoveUp queued by TryMoveUp during the slide starts only once the slide is
                    // done.
                    if(nextState == State.MoveUp) {
                        SetState(State.MoveUp);
                    } else {
                        SetState(State.Stay);
                    }
                }
                break;
            case State.SlideOut:
                _slideTimeCur += Time.deltaTime;
                // Sliding out takes 0.4 s and uses the same inverted formula and in curve, toward
                // poxXInScreen.
                if(_slideTimeCur > _slideTimeOut) {
                    _slideTimeCur = _slideTimeOut;
                }
                float p2=_slideTimeCur/_slideTimeOut;

                _rTrans.anchoredPosition = new Vector2(_posBefroreMove+(_targetAnchroedPos.x-_posBefroreMove)*(1-_container.inCurveAction.Evaluate(p2*0.6f)),_rTrans.anchoredPosition.y);
                if(p2>=0.9999f) {
                    // Reaching Hide deactivates the content and lets the container drop and
                    // restack entries.
                    SetState(State.Hide);
                }

                break;
        }
    }

    /// <summary>
    /// Durations in seconds; the Cur timers start full, so nothing animates before SetState resets
    /// them.
    /// </summary>
    private float _slideTime = 0.6f;
    private float _slideTimeCur = 0.6f;
    private float _slideTimeOut = 0.4f;
    private float _moveUpTime = 0.3f;
    private float _moveUpTimeCur = 0.3f;

    //移动到 target.y
    public void TryMoveUp() {
        // A slide in is never interrupted: the new Y is stored and MoveUp follows when the slide
        // ends. Otherwise SetState decides, and it ignores MoveUp during SlideOut and does not
        // restart a MoveUp already running.
        if(state == State.SlideIn) {
            SetMoveTargetY(_container.GetY(this));
            nextState = State.MoveUp;
        } else {
            SetState(State.MoveUp);
        }
    }


    public void Show(bool fromAutoShow = false) {
        // Only entries that are not shown, or are leaving, can be shown; other states return with
        // no effect.
        if(state == State.None||state==State.SlideOut||state==State.Hide) {
            if(!CreateContentIfContentNull()) {
                return;
            }

            // Direct calls pin the entry in the list; ShowAll passes true, so it does not.
            if (!fromAutoShow) {
                notRemoveFromList = true;
            }
            // An unpinned entry still sliding out is first hidden fully, which removes it from the
            // list, before it is shown again.
            if(state == State.SlideOut && !notRemoveFromList) {
                SetState(State.Hide);
            }
            // The container either starts the slide in or, while the buttons are hidden, only
            // queues the entry.
            _container.OnItemShow(this);
        }
    }

    public void ForceShow() {
        // Unlike Show, this does not pin the entry, and it slides in even while the container is
        // hidden, moving to the front of the list in that case.
        if(state == State.None||state==State.SlideOut||state==State.Hide) {
            if(!CreateContentIfContentNull()) {
                return;
            }
            if(state == State.SlideOut && !notRemoveFromList) {
                SetState(State.Hide);
            }
            _container.SetAsFirstItem(this);
            _container.OnItemForceShow(this);
        }
    }

    public void Hide(bool notRemoveFromList = false) {
        if(state == State.Hide) {
            //直接隐藏不动画,但是仍然要执行移动
            this.notRemoveFromList = notRemoveFromList;
            // OnItemHide removes the entry unless the flag is set, then moves the remaining
            // visible entries up.
            _container.OnItemHide(this);
        } else if(state == State.Stay || state == State.SlideIn || state == State.MoveUp) {
            //播放退出动画
            this.notRemoveFromList = notRemoveFromList;
            SetState(State.SlideOut);
        } else if(state == State.SlideOut) {
            // Already sliding out: the entry stays pinned only if both the earlier call and this
            // one asked for it. In None, Hide does nothing.
            this.notRemoveFromList &= notRemoveFromList;
        }


    }

    bool CreateContentIfContentNull() {
        // Returns false only when the prefab cannot be created; content that already exists, from
        // a child or an earlier call, returns true unchanged.
        if(_content == null) {
            GameObject content = AssetUtility.InstantiatePrefab(buttonPrafebName, true, true, true);
            if(content == null) {
                MTDebug.LogError("创建右侧按钮失败：" + buttonPrafebName);
                return false;
            }
            _content = content.transform;
            content.name = "Content";
            content.transform.SetParent(transform);
            content.transform.localScale = Vector3.one;
            content.transform.localPosition = Vector3.zero;
            content.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            content.transform.localRotation = Quaternion.identity;
            // Only content created here gets the OnClick listener; a child picked up by
            // TryInitContent is not wired.
            _button = content.GetComponent<Button>();
            _button.onClick.AddListener(OnClick);
        }
        return true;
    }

    public virtual void OnClick() {

    }

    //移动到 target.x
    public void SetMoveTargetX(float x) {
        _targetAnchroedPos.x = x;
        // Entries not on screen snap at once so they wait in their slot; visible ones reach it
        // through the animations.
        if(state == State.None || state == State.Hide) {
            Vector2 pos = _rTrans.anchoredPosition;
            pos.x = x;
            _rTrans.anchoredPosition = pos;
        }
    }
    public void SetMoveTargetY(float y) {
        _targetAnchroedPos.y = y;
        if(state == State.None || state == State.Hide) {
            Vector2 pos = _rTrans.anchoredPosition;
            pos.y = y;
            _rTrans.anchoredPosition = pos;
        }
    }
    public float GetHeigth() {
        // Used by the container to stack entries top-down.
        return _rTrans.rect.height;
    }

    public State state;
    /// <summary>
    /// MoveUp queued during SlideIn; every SetState call that passes the first check clears it.
    /// </summary>
    public State nextState;
    public void SetState(State s) {
        if(state == State.SlideOut && s == State.MoveUp) {
            return;//已经进入隐藏阶段
        }

        if(state == State.SlideOut) {
            // Leaving SlideOut for a visible state without the pin first completes the hide
            // (removal, restack, content off); the rest of this call then runs from Hide.
            if(s != State.SlideOut && s != State.Hide && !notRemoveFromList) {
                SetState(State.Hide);
            }
        }

        nextState = State.None;
        if(state == s) {
            return;
        }
        // Subclasses see only real changes, called before state is assigned.
        ChangedState(state,s);
        state = s;
        switch(state) {
            case State.Hide:
                _container.OnItemHide(this);
                _content.gameObject.SetActive(false);
                break;
            case State.MoveUp:
                _posBefroreMove = _rTrans.anchoredPosition.y;
                _moveUpTimeCur = 0;
                break;
            case State.SlideIn:
                // State is already SlideIn, so SetMoveTargetX only stores the target without
                // snapping.
                SetMoveTargetX(_container.posXOutScreen);
                _content.gameObject.SetActive(true);
                _posBefroreMove = _rTrans.anchoredPosition.x;
                _slideTimeCur = 0;

                break;
            case State.SlideOut:
                // Gives this entry its stagger delay before the slide starts.
                _container.OnItemSlideOut(this);
                SetMoveTargetX(_container.poxXInScreen);
                _posBefroreMove = _rTrans.anchoredPosition.x;
                _slideTimeCur = 0;
                break;
        }
    }


    /// <summary>
    /// Hook for subclasses; empty here.
    /// </summary>
    protected virtual void ChangedState(State fromState, State toState) {

    }
}
