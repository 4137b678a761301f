/*
 * Drives a map character: it plays animations with speech or image bubbles, walks to a target with
 * a NavMeshAgent, turns to the target rotation, and tracks which map point and cutscene currently
 * hold it. Step is the per-frame driver: it reads the Animator state and, for Sit, Stand, StandUp
 * or a move animation, stands the character up, starts the walk or run animation, steers the agent
 * or finishes the move. MoveTo only stores a target and a callback; on arrival Step starts
 * RotateTo with OnMoveRotateFinished, so the move callback fires after the turn ends. Pausing can
 * hide the object and keep its animator state so resuming replays it.
 */
using UnityEngine;
using UnityEngine.AI;

public class MapCharactorObject : MapObject
{
    /// <summary>
    /// Callback for the end of a move or rotation; interrupt is true when a new move, rotation,
    /// stop or reset cut it short, and false when the rotation ran to its end after arrival.
    /// </summary>
    public delegate void OnActionFinish(MapCharactorObject charactor, bool interrupt);
    /// <summary>
    /// Animator state names that Step, IsFreeAnim and ResetAnim compare against or play.
    /// </summary>
    public static string StandAction = "Stand";
    public static string SitAction = "Sit";
    public static string WalkAction = "Walk";
    public static string StandUpAction = "StandUp";

    /// <summary>
    /// Snapshot of a destination; FromTransfrom copies the transform's position and rotation at
    /// call time, so moving that transform later does not move the target.
    /// </summary>
    private class MoveTarget
    {
        public MoveTarget(Vector3 position, Quaternion rotation)
        {
            Position = position;
            Rotation = rotation;
        }
        public Vector3 Position { get; set; }
        public Quaternion Rotation { get; set; }

        public static MoveTarget FromTransfrom(Transform transform)
        {
            if (transform == null)
            {
                throw new System.ArgumentNullException();
            }
            return new MoveTarget(transform.position, transform.rotation);
        }
    }

    private int CurrentSkinIndex = int.MinValue;
    public GameObject headRoot;
    public string SkinnedMeshName;
    public NavMeshAgent NavMeshAgent { get; private set; }
    public Animator Animator { get; private set; }

    /// <summary>
    /// Set by both PlayAnim overloads; Step and IsFreeAnim then skip reading the Animator state for
    /// one Step, because a state read right after Animator.Play can still be the previous one.
    /// </summary>
    private bool _justChangeAnim = false;
    private MapPoint _currMapPoint;
    private MapPoint _lastMapPoint;
    private CinemaDirector.Cutscene _currCutscene;

    private MoveTarget _moveTarget;
    public CharactorConfigItem CharactorConfigItem
    {
        get
        {
            return CharactorConfig.Current.GetItem(id);
        }
    }
    private CharactorMoveAnimConfigItem _currCharactorMoveAnimConfigItem;
    /// <summary>
    /// Lazily selects the walk animation configured for the current user. MoveFinish clears the
    /// backing field so the next move selects again. SetCurrCharactorMoveAnimConfigItem assigns the
    /// field before calling SetSpeed, so SetSpeed reading this property does not recurse.
    /// </summary>
    public CharactorMoveAnimConfigItem CurrCharactorMoveAnimConfigItem
    {
        get
        {
            if (_currCharactorMoveAnimConfigItem == null)
            {
                SetCurrCharactorMoveAnimConfigItem(this.CharactorConfigItem.GetWalkAnim(MapManager.Current.User));
            }
            return _currCharactorMoveAnimConfigItem;
        }
    }
    private string _currMoveAnim;
    private OnActionFinish _onMoveFinish;
    private int _currAnimationHashCode;
    /// <summary>
    /// Swaps mesh and material on the child SkinnedMeshRenderer named SkinnedMeshName, taking them
    /// from a temporary skin prefab instance that is destroyed right after. Returns early with no
    /// name set, when CurrentSkinIndex already equals the index, or when no such child exists.
    /// </summary>
    public override void SetSkin(int index)
    {
        base.SetSkin(index);

        if (string.IsNullOrEmpty(SkinnedMeshName))
        {
            return;
        }

        if (CurrentSkinIndex == index)
        {
            return;
        }

        Transform head = transform.Find(SkinnedMeshName);
        if (head == null)
        {
            return;
        }

        GameObject skin = AssetUtility.InstantiatePrefab(MapObjectItem.CharactorSkinPath(index), false, true, true);

        if (skin != null)
        {
            CharactorSkinInfo info = skin.GetComponent<CharactorSkinInfo>();
            SkinnedMeshRenderer smr = head.GetComponent<SkinnedMeshRenderer>();
            smr.sharedMesh = info.CharactorMesh;
            smr.sharedMaterial = info.CharactorMaterial;
            Destroy(skin);
        }
    }

    /// <summary>
    /// Always plays the state; the talk lookup runs only when not paused, not in this character's
    /// cutscene and no blocking cutscene is active. The talk entry is keyed by id, animation name
    /// and the current map point id, or an empty string when there is none.
    /// </summary>
    public override void PlayAnim(string animName, bool loop = false, float startTime = 0f)
    {
        _justChangeAnim = true;
        this.Animator.Play(animName);

        if (!_pause && _currCutscene == null)
        {
            if (CutsceneManager.Current == null || !CutsceneManager.Current.Has(CutsceneStartType.Block))
            {
                CloseBubbleAction();

                TalkItem talkItem = TalkConfig.Current.GetTalkId(id, animName, _currMapPoint == null ? string.Empty : _currMapPoint.id);
                if (talkItem != null)
                {
                    // An entry without an image speaks text through the speech bubble, keyed
                    // "sb.default." plus the entry id; an entry with an image shows it in the
                    // imagination bubble instead.
                    if (talkItem.image == string.Empty)
                    {
                        SpeechBubble speechBubble = this.headRoot.Bubble<SpeechBubble>();
                        if (speechBubble != null)
                        {
                            speechBubble.Speak(talkItem.delay, "sb.default." + talkItem.id, false, IsBubbleUsePadding());
                        }
                    }
                    else
                    {
                        ImaginationBubble bubble = this.headRoot.Bubble<ImaginationBubble>();
                        if (bubble != null)
                        {
                            bubble.Image(talkItem.delay, talkItem.image, false, IsBubbleUsePadding(), this.id);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only the character whose id is exactly "C1" asks for padded bubbles.
    /// </summary>
    public bool IsBubbleUsePadding()
    {
        return id.CompareTo("C1") == 0;
    }

    /// <summary>
    /// Hash overload used when resuming; it skips the talk lookup, so resuming does not repeat a
    /// bubble.
    /// </summary>
    public void PlayAnim(int animHashCode)
    {
        _justChangeAnim = true;
        this.Animator.Play(animHashCode);
    }

    /// <summary>
    /// Blocks clicks while the character is turning after arriving at a move target.
    /// </summary>
    public override bool CanClick()
    {
        return base.CanClick() && !IsMoveRoate();
    }

    public override bool PauseOrResume(bool pause)
    {
        return PauseOrResume(pause, true);
    }

    /// <summary>
    /// Does nothing and returns false when the base refuses the change. Bubbles and the floating
    /// emoji follow the pause state in both directions.
    /// </summary>
    public bool PauseOrResume(bool pause, bool changeActive)
    {
        if (!base.PauseOrResume(pause))
        {
            return false;
        }

        SpeechBubble speechBubble = this.headRoot.Bubble<SpeechBubble>();
        if (speechBubble != null)
        {
            speechBubble.PauseOrResume(pause);
        }
        ImaginationBubble bubble = this.headRoot.Bubble<ImaginationBubble>();
        if (bubble != null)
        {
            bubble.PauseOrResume(pause);
        }
        if (floatingEmoji != null) floatingEmoji.PauseOrResume(pause);
        if (pause)
        {
            if (_currCutscene != null)
            {
                _currCutscene.Pause();
            }
            // Pausing disables the agent; Step re-enables it on the next move frame and calls
            // SetDestination again.
            this.NavMeshAgent.enabled = false;
            if (changeActive)
            {
                // The state hash is read while the object is still active, then replayed after
                // reactivation, so the character resumes in the same animation state.
                _currAnimationHashCode = this.Animator.GetEffectiveAnimatorStateInfo(0).shortNameHash;
                gameObject.SetActive(false);
            }
        }
        else
        {
            if (changeActive)
            {
                gameObject.SetActive(true);
                this.PlayAnim(_currAnimationHashCode);
            }

            if (_currCutscene != null)
            {
                _currCutscene.Resume();
            }
        }
        return true;
    }

    /// <summary>
    /// Unknown or unchanged move animations are ignored, so repeated calls from Step while moving
    /// do not reset the speed to the default each frame.
    /// </summary>
    public void SetCurrCharactorMoveAnimConfigItem(string moveAnim)
    {
        CharactorMoveAnimConfigItem item = CharactorMoveAnimConfig.Current.GetAnimItem(id, moveAnim);
        if (item == null || _currCharactorMoveAnimConfigItem == item)
        {
            return;
        }
        _currCharactorMoveAnimConfigItem = item;

        this.SetSpeed(item.defaultSpeed);
    }
    float _moveAnimatorSpeed = 1f;
    public void SetSpeed(float value)
    {
        SetSpeed(value, true);
    }

    /// <summary>
    /// Clamps the speed to at least walkSpeed, then picks walk below runSpeed (or always when
    /// runSpeed is lower than walkSpeed) and run otherwise; the animator speed is the ratio to the
    /// chosen base. Example with walkSpeed 2 and runSpeed 4: value 3 gives walk at 1.5, value 5
    /// gives run at 1.25, value 1 is raised to 2 and gives walk at 1.0.
    /// </summary>
    void SetSpeed(float value, bool checkAnim)
    {
        value = Mathf.Max(CurrCharactorMoveAnimConfigItem.walkSpeed, value);
        if (CurrCharactorMoveAnimConfigItem.runSpeed < CurrCharactorMoveAnimConfigItem.walkSpeed || value < CurrCharactorMoveAnimConfigItem.runSpeed)
        {
            _moveAnimatorSpeed = value / CurrCharactorMoveAnimConfigItem.walkSpeed;
            // With checkAnim true the animation only switches when a move state is already
            // playing, so setting speed while standing does not start walking; Step passes false
            // to start walking.
            if (!checkAnim || CharactorMoveAnimConfig.Current.IsMove(id, Animator.GetEffectiveAnimatorStateInfo(0)))
            {
                PlayAnim(CurrCharactorMoveAnimConfigItem.walkAnim);
            }
        }
        else
        {
            _moveAnimatorSpeed = value / CurrCharactorMoveAnimConfigItem.runSpeed;
            if (!checkAnim || CharactorMoveAnimConfig.Current.IsMove(id, Animator.GetEffectiveAnimatorStateInfo(0)))
            {
                PlayAnim(CurrCharactorMoveAnimConfigItem.runAnim);
            }
        }

        // _moveAnimatorSpeed is applied to Animator.speed only by Step while steering; the agent
        // takes the clamped speed at once.
        NavMeshAgent.speed = value;
    }

    public MapPoint LastMapPoint
    {
        get
        {
            return _lastMapPoint;
        }
    }

    public MapPoint CurrMapPoint
    {
        get
        {
            return _currMapPoint;
        }
    }

    public CinemaDirector.Cutscene CurrCutscene
    {
        get
        {
            return _currCutscene;
        }
    }

    /// <summary>
    /// Ends the old point's action first. With check true and no current point, the last point is
    /// kept; otherwise the current point becomes the last one, even when it is null. Example: at A,
    /// SetCurrMapPoint(B, true) makes A the last point.
    /// </summary>
    public void SetCurrMapPoint(MapPoint mapPoint, bool check)
    {
        if (_currMapPoint != null)
        {
            _currMapPoint.StopAction();
        }
        _lastMapPoint = check && _currMapPoint == null ? _lastMapPoint : _currMapPoint;
        _currMapPoint = mapPoint;
    }

    /// <summary>
    /// The running cutscene is skipped before being replaced, so passing null simply ends it.
    /// </summary>
    public void SetCurrCutscene(CinemaDirector.Cutscene cutscene)
    {
        if (_currCutscene != null)
        {
            _currCutscene.Skip();
        }
        _currCutscene = cutscene;
    }


    /// <summary>
    /// Any pending move or post-move turn is finished with interrupt true, invoking its callback,
    /// before the new target is stored; walking itself starts in Step.
    /// </summary>
    public void MoveTo(Vector3 position, Quaternion rotation, OnActionFinish onMoveFinish)
    {
        MoveFinish(true);

        this._moveTarget = new MoveTarget(position, rotation);
        this._onMoveFinish = onMoveFinish;
    }

    /// <summary>
    /// A null transform leaves no target, which makes this overload a stop.
    /// </summary>
    public void MoveTo(Transform pos, OnActionFinish onMoveFinish = null)
    {
        MoveFinish(true);

        this._moveTarget = pos == null ? null : MoveTarget.FromTransfrom(pos);
        this._onMoveFinish = onMoveFinish;
    }

    /// <summary>
    /// Clearing the callback first means the move being stopped does not get its callback.
    /// </summary>
    public void StopMoving()
    {
        _onMoveFinish = null;
        this.MoveTo((Transform)null, null);
    }
    /// <summary>
    /// During the post-move turn this ends the rotation, whose OnMoveRotateFinished callback
    /// re-enters here; RotateFinish has already cleared the timer, so that call takes the else
    /// branch. The callback is detached before being invoked, so one that starts a new move keeps
    /// its own callback.
    /// </summary>
    private void MoveFinish(bool interrupt)
    {
        if (IsMoveRoate())
        {
            RotateFinish(interrupt);
        }
        else
        {
            _currCharactorMoveAnimConfigItem = null;
            Animator.speed = 1f;
            _moveTarget = null;

            this.NavMeshAgent.enabled = false;
            OnActionFinish moveFinish = _onMoveFinish;
            _onMoveFinish = null;
            
            if (moveFinish != null)
            {
                moveFinish(this, interrupt);
            }
        }
    }
    public void OnMoveRotateFinished(MapCharactorObject mco, bool interrupt)
    {
        MoveFinish(interrupt);
    }


    #region 旋转相关
    /// <summary>
    /// A rotation is in progress only while _rotateTimeLength is above zero.
    /// </summary>
    float _rotateTimeLength = -1f;
    float _rotateTimeCount = -1f;
    Quaternion _rotateTarget;
    OnActionFinish _onRotateFinishAction;

    /// <summary>
    /// Ends any earlier rotation with interrupt true, then sets a duration of one second per full
    /// turn with a 0.01 s floor. Example: 90 degrees takes 0.25 s; 0 degrees takes 0.01 s.
    /// </summary>
    public void RotateTo(Quaternion rotation, OnActionFinish onRotateFinish)
    {
        RotateFinish(true);

        _rotateTimeLength = Mathf.Max(Quaternion.Angle(transform.rotation, rotation) / 360f, 0.01f);
        _rotateTarget = rotation;
        _onRotateFinishAction = onRotateFinish;
    }

    /// <summary>
    /// The timer is reset before the callback runs, so the callback sees no rotation in progress
    /// and may start a new one.
    /// </summary>
    void RotateFinish(bool interrupt)
    {
        _rotateTimeLength = -1f;
        _rotateTimeCount = 0f;

        OnActionFinish rotateFinish = _onRotateFinishAction;
        _onRotateFinishAction = null;

        if (rotateFinish != null)
        {
            rotateFinish(this, interrupt);
        }
    }


    /// <summary>
    /// True only for the turn started on arriving at a move target; delegate equality compares
    /// target and method, so a freshly built delegate matches the stored one.
    /// </summary>
    public bool IsMoveRoate()
    {
        return _rotateTimeLength > 0f 
            && _onRotateFinishAction == new OnActionFinish(OnMoveRotateFinished);
    }

    #endregion

    public bool IsMovingStatus()
    {
        return _moveTarget != null 
            || IsMoveRoate();
    }
    /// <summary>
    /// Done when the path is computed and the remaining distance is within the agent's stopping
    /// distance.
    /// </summary>
    public bool IsMovingDone()
    {
        return !this.NavMeshAgent.pathPending 
            && (this.NavMeshAgent.remainingDistance <= this.NavMeshAgent.stoppingDistance);
    }

    private int _currSkinIndex = int.MinValue;
    /// <summary>
    /// Not free while inactive or in a cutscene, or, when checkMapPoint is set, while a map point
    /// holds the character; the animation check decides the rest.
    /// </summary>
    public bool IsFreeStatus(bool checkMapPoint, bool checkWalk)
    {
        if (!this.IsActive() || this._currCutscene != null)
        {
            return false;
        }

        if (checkMapPoint && this._currMapPoint != null)
        {
            return false;
        }

        return IsFreeAnim(checkWalk);
    }

    /// <summary>
    /// Free only when not turning, not in the Step right after a PlayAnim, and in Sit or Stand, or
    /// in a move state when checkWalk is set.
    /// </summary>
    public bool IsFreeAnim(bool checkWalk)
    {
        if (_rotateTimeLength > 0)
        {
            return false;
        }
        if (!_justChangeAnim)
        {
            AnimatorStateInfo asInfo = this.Animator.GetEffectiveAnimatorStateInfo(0);
            if (checkWalk && CharactorMoveAnimConfig.Current.IsMove(id, asInfo))
            {
                return true;
            }
            return asInfo.IsName(SitAction) || asInfo.IsName(StandAction);
        }
        return false;
    }

    /// <summary>
    /// True if the current state matches any given name; an empty list gives false.
    /// </summary>
    public bool IsAnim(params string[] anims)
    {
        AnimatorStateInfo asInfo = this.Animator.GetEffectiveAnimatorStateInfo(0);
        for(int i = 0; i < anims.Length; ++i)
        {
            if (asInfo.IsName(anims[i]))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsAnim(System.Collections.Generic.HashSet<string> anims)
    {
        AnimatorStateInfo asInfo = this.Animator.GetEffectiveAnimatorStateInfo(0);
        foreach(string anim in anims)
        {
            if (asInfo.IsName(anim))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Candidate points for ChangeMapPoint to pick from.
    /// </summary>
    public System.Collections.Generic.HashSet<MapPoint> IdelPoints = new System.Collections.Generic.HashSet<MapPoint>();
    private System.Collections.Generic.List<MapPoint> _targetIdelPoints = new System.Collections.Generic.List<MapPoint>();
    /// <summary>
    /// Picks the next idle point, skipping the last point and points that cannot act. Once a usable
    /// boss point is seen, only boss points stay candidates. Points nearer than 20 are picked at
    /// random; otherwise the nearest farther one is used. With no candidate the last point is
    /// triggered again if it can act.
    /// </summary>
    public void ChangeMapPoint()
    {
        _targetIdelPoints.Clear();
        MapPoint mapPoint = _lastMapPoint != null && _lastMapPoint.CanAction(true) ? _lastMapPoint : null;
        float distance = float.MaxValue;

        bool inBoss = _lastMapPoint == null ? false
            : _lastMapPoint.IsBoss();
        foreach (MapPoint point in IdelPoints)
        {
            if (_lastMapPoint == point
                || !point.CanAction(true))
            {
                continue;
            }
            // Switching to boss points also drops the last-point fallback and any non-boss points
            // already gathered.
            if (point.IsBoss() != inBoss)
            {
                if (inBoss)
                {
                    continue;
                }

                inBoss = true;
                distance = float.MaxValue;
                mapPoint = null;
                _targetIdelPoints.Clear();
            }

            // Example: usable points at 5 and 12 units are both gathered and one is chosen at
            // random; with only points at 30 and 25, the one at 25 is used.
            float d = (point.transform.position - this.transform.position).magnitude;
            if (d < 20f)
            {
                _targetIdelPoints.Add(point);
            }
            else if (distance > d)
            {
                mapPoint = point;
                distance = d;
            }
        }

        if (_targetIdelPoints.Count == 0 
            && mapPoint != null)
        {
            _targetIdelPoints.Add(mapPoint);
        }

        if (_targetIdelPoints.Count > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so any gathered index can be
            // chosen.
            mapPoint = _targetIdelPoints[Random.Range(0, _targetIdelPoints.Count)];
            mapPoint.TriggerAction(false);
        }
    }

    /// <summary>
    /// Returns the character to a bare standing state: bubbles closed, map point and cutscene
    /// released, and any move cancelled through MoveTo, which still invokes a pending move callback
    /// with interrupt true. Stand is played on the Animator directly, so no talk lookup runs and
    /// _justChangeAnim is not set.
    /// </summary>
    public void ResetAnim()
    {
        CloseBubbleAction();
        SetCurrMapPoint(null, false);
        SetCurrCutscene(null);
        this.MoveTo((Transform)null, null);
        this.Animator.Play(StandAction);
        gameObject.SetActive(true);
        _pause = false;
    }

    public void CloseBubbleAction()
    {
        SpeechBubble speechBubble = this.headRoot.Bubble<SpeechBubble>();
        if (speechBubble != null)
        {
            speechBubble.Stop();
        }

        ImaginationBubble bubble = this.headRoot.Bubble<ImaginationBubble>();
        if (bubble != null)
        {
            bubble.Stop();
        }
    }

    FloatingEmoji floatingEmoji = null;
    Vector3 floatintEmojiOffset = new Vector3(0, 0, 0);
    /// <summary>
    /// Needs headRoot; an existing emoji is reused unless hidden, in which case a new one is added.
    /// The 2D offset gets z 0.
    /// </summary>
    public void ShowFoatingEmoji(FloatEmojiType emojiType, float showTime, Vector2 offset, float delay =0, bool loop = true)
    {
        if(headRoot == null) {
            MTDebug.LogError(gameObject.name + " head node is null! ");
            return;
        }
        if(floatingEmoji == null || floatingEmoji.IsHided() ) {
            floatingEmoji = FloatingEmoji.AddToActor(this);
        }            
        floatintEmojiOffset = new Vector3(offset.x, offset.y, 0);
        floatingEmoji.Show(emojiType, showTime, floatintEmojiOffset, delay, loop);

    }
    public void CloseFloatingEmoji()
    {
        if(floatingEmoji != null && !floatingEmoji.IsHided()) {
            floatingEmoji.Hide();
        }
    }


    /// <summary>
    /// Components are fetched before base.Awake and SetSpeed because SetSpeed uses both the agent
    /// and the Animator; SetSpeed with the agent's own speed also triggers the lazy walk-animation
    /// lookup.
    /// </summary>
    protected override void Awake()
    {
        gameObject.tag = "Player";
        NavMeshAgent = gameObject.GetComponent<NavMeshAgent>();
        Animator = gameObject.GetComponent<Animator>();
        base.Awake();
        this.SetSpeed(this.NavMeshAgent.speed);
        ResetAnim();
    }

    private void Start()
    {
        this.gameObject.AddComponent<SetSortingOrder>();
    }

    /// <summary>
    /// Does nothing while paused, so neither the animation logic nor the rotation advances.
    /// </summary>
    public override void Step()
    {
        if (_pause)
        {
            return;
        }

        bool changeMapPoint = false;
        if (!_justChangeAnim)
        {
            AnimatorStateInfo asInfo = this.Animator.GetEffectiveAnimatorStateInfo(0);
            // A pending move while sitting first plays StandUp; the comment below covers how Stand
            // then starts the walk.
            if (asInfo.IsName(SitAction))
            {
                if (_moveTarget != null)
                {
                    PlayAnim(StandUpAction);
                }
            }
            else if (asInfo.IsName(StandAction))
            {
                // From Stand with a target, SetSpeed with checkAnim false starts the walk or run
                // animation.
                if (_moveTarget != null)
                {
                    SetSpeed(NavMeshAgent.speed, false);
                }
            }
            else if (asInfo.IsName(StandUpAction))
            {
                // A pending move waits for StandUp to end in Stand, where walking starts.
                changeMapPoint = _moveTarget == null;
            }
            else if (CharactorMoveAnimConfig.Current.IsMoveReturnAnim(id, asInfo, out _currMoveAnim))
            {
                // A move state drives the agent only while a target exists; otherwise the move is
                // ended below.
                if (this._moveTarget != null)
                {
                    bool finish = false;
                    // First move frame: enable the agent. If it is off the NavMesh, up to ten
                    // random points within 2 units are sampled within 1 unit of the mesh, falling
                    // back to the target position, and the agent is toggled off and on so it
                    // attaches at the new position before SetDestination.
                    if (!this.NavMeshAgent.enabled)
                    {
                        this.NavMeshAgent.enabled = true;
                        if (!NavMeshAgent.isOnNavMesh)
                        {
                            Vector3 validPostion = this._moveTarget.Position;
                            Vector3 pathStartPosition = this.NavMeshAgent.transform.position;
                            for (int i = 0; i < 10; ++i)
                            {
                                Vector3 targetPosition = pathStartPosition + Random.insideUnitSphere * 2f;
                                NavMeshHit hit = new NavMeshHit();
                                if (NavMesh.SamplePosition(targetPosition, out hit, 1f, NavMesh.AllAreas))
                                {
                                    validPostion = hit.position;
                                    break;
                                }
                            }
                            this.NavMeshAgent.transform.position = validPostion;

                            this.NavMeshAgent.enabled = false;
                            this.NavMeshAgent.enabled = true;
                        }
                        this.NavMeshAgent.SetDestination(this._moveTarget.Position);
                    }
                    else
                    {
                        if (IsMovingDone())
                        {
                            finish = true;
                        }
                        else
                        {
                            // The current move animation name may change the config and, through
                            // SetSpeed, the speed.
                            SetCurrCharactorMoveAnimConfigItem(_currMoveAnim);
                            float vel = NavMeshAgent.desiredVelocity.magnitude;
                            // The character only faces the flattened desired direction when the
                            // desired speed is below the agent speed; velocity is then forced to
                            // full speed along that direction.
                            if (vel < NavMeshAgent.speed)
                            {
                                Vector3 y = this.NavMeshAgent.desiredVelocity;
                                y.y = 0f;
                                transform.LookAt(transform.position + y);
                            }
                            this.NavMeshAgent.velocity = this.NavMeshAgent.desiredVelocity.normalized * this.NavMeshAgent.speed;
                            this.Animator.speed = _moveAnimatorSpeed;
                        }
                    }

                    if (finish)
                    {
                        // On arrival the character snaps to the target and starts the turn whose
                        // callback finishes the move, so _onMoveFinish runs only after the turn.
                        this.gameObject.transform.position = _moveTarget.Position;
                        RotateTo(_moveTarget.Rotation, OnMoveRotateFinished);
                        _moveTarget = null;
                        this.NavMeshAgent.enabled = false;
                        PlayAnim(StandAction);
                    }
                }
                else
                {
                    // A move animation with no target ends any turn with interrupt true and
                    // returns to Stand.
                    MoveFinish(true);
                    PlayAnim(StandAction);
                }
            }
            else
            {
                // Any other state lets a pending target start walking.
                changeMapPoint = true;
            }

            if (changeMapPoint)
            {
                // checkAnim false forces the walk or run animation so the move branch takes over
                // the pending target.
                if (this._moveTarget != null)
                {
                    SetSpeed(NavMeshAgent.speed, false);
                }
            }
        }
        else
        {
            // Skips the one Step after PlayAnim, then clears the flag.
            _justChangeAnim = false;
        }

        //旋转
        if (_rotateTimeLength > 0f)
        {
            // Each frame slerps from the current rotation with a growing fraction, so the turn
            // eases out; once the count passes the duration it snaps and completes with interrupt
            // false.
            _rotateTimeCount += Time.deltaTime;
            if (_rotateTimeCount > _rotateTimeLength)
            {
                transform.rotation = _rotateTarget;
                RotateFinish(false);
            }
            else
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, _rotateTarget, _rotateTimeCount / _rotateTimeLength);
            }
        }
    }
}
