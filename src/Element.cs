/*
 * Drives the Spine visuals of one board element from its ElementModel. UpdateAnimSkin picks a skin
 * from the element type and model state (hp, color, subType, triggerCD, cell contents), and the
 * Show* methods pick animation names from _animPrefix, hp and direction. InitView must run first
 * because it sets _animPrefix and the two "play still afterwards" flags; OnAnimCompleteDelegate
 * later reads those flags to return finished click or drop animations to the idle loop. OnHPChange
 * plays a break animation and defers the base hp handling for a per-type delay through a sequence
 * tagged OnHpChangeTag, which later calls stop so a stale pending update cannot fire.
 * ShowCollectAnim builds or reuses a flying view and schedules its show animation, its flight
 * along a chosen curve and its particle effects.
 */
using UnityEngine;
using QuabeRex.Utils;
using QuabeRex.Actions;
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;


/// <summary>
/// The ElementModel is read through the element property. Each branch keys on element.type, so a
/// type missing from a switch falls through to the default animation or keeps its current skin.
/// </summary>
public class Element : ItemView
{
    /// <summary>
    /// ShowElimAnim checks the current animation name against this prefix. All four lawnmower
    /// animations below start with it, so eliminate is skipped while any of them is playing.
    /// </summary>
    public const string ANIM_NAME_MOVE_INTO_PREFIX = "Cart_suck";
    public const string ANIM_NAME_MOVE_INTO_LAWNMOWER_UP = "Cart_suck_s";
    public const string ANIM_NAME_MOVE_INTO_LAWNMOWER_DOWN = "Cart_suck_x";
    public const string ANIM_NAME_MOVE_INTO_LAWNMOWER_LEFT = "Cart_suck_z";
    public const string ANIM_NAME_MOVE_INTO_LAWNMOWER_RIGHT = "Cart_suck_y";
        
    /// <summary>
    /// Tag on the delayed sequence that OnHPChange starts. ShowFallingAnim, ShowMouseMoveAnim and
    /// several OnHPChange branches stop actions with this tag, so an earlier hit's pending
    /// base.OnHPChange is cancelled before a new animation takes over.
    /// </summary>
    protected static readonly int OnHpChangeTag = 1024;
    /// <summary>
    /// Tag on the PopcornBucket restore sequence in OnTriggerCDChange. ShowTriggerAnim and the next
    /// OnTriggerCDChange stop it first, so an old UpdateView cannot cut into a newer break or
    /// launch animation.
    /// </summary>
    protected static readonly int ActionStillLater = 1023;

    private const float _CollectItemTimeCupUp = 0.33333334f;
    private const float _CollectItemTimeCupDown = 0.3333333f;
    private const float _CollectItemTimeCup = 0.5f;
    private const float _CollectItemTimeAddStepUp = 0.16666667f;
    private const float _CollectItemTimeAddStepDown = 0.19999999f;
    private const float _CollectItemTimeAddStep = 0.6333333f;
    private const float _CollectItemTimeBookUp = 0.33333334f;
    private const float _CollectItemTimeBookDown = 0.3333333f;
    private const float _CollectItemTimeBook = 0.53333336f;
    private const float _CollectItemTimeBearUp = 0.16666667f;
    private const float _CollectItemTimeBearDown = 0.19999999f;
    private const float _CollectItemTimeBear = 0.6333333f;
    private const float _CollectItemTimeMiceUp = 0.2f;
    private const float _CollectItemTimeMiceDown = 0.2f;
    private const float _CollectItemTimeMice = 0.43333334f;

    /// <summary>
    /// Filled once in the static constructor. ShowCollectEffect uses this set to spawn the particle
    /// at the element's cell, and ShowCollectFlyEffect uses _elemFlyWithEffect to choose which
    /// types get a trail that flies with the collected view.
    /// </summary>
    private static HashSet<ElementType> _elemCollectWithEffect;
    private static HashSet<ElementType> _elemFlyWithEffect;
    
    /// <summary>
    /// Set per type in InitView and read only in OnAnimCompleteDelegate. When an animation whose
    /// name ends in "click", or contains "dropped", completes for a type with the matching flag,
    /// the element goes back to ShowStillAnim.
    /// </summary>
    protected bool _needToPlayStillAfterClick;
    protected bool _needToPlayStillAfterDrop;
    
    /// <summary>
    /// Filled lazily by the ClockNumber getter. ShowClockElimAnim reads the field directly, so it
    /// relies on ClockNumber having been read first, which UpdateAnimSkin does for Clock elements.
    /// </summary>
    private AlarmClockNumber _clockNumber;
    /// <summary>
    /// Created only in InitView for Umbrella elements and null for every other type. Each use of
    /// umbrellaView in this class sits inside an Umbrella type check.
    /// </summary>
    private ElementUmbrellaView _umbrellaView;

    /// <summary>
    /// True while a delayed base.OnHPChange is pending. If the Waffle or Umbrella branch sees it
    /// set, the earlier update was cancelled, so they first bring the skin or umbrella view up to
    /// the state it would have reached. Example: Waffle hp 3→2 is pending, then it is hit again to
    /// hp 1 within 0.7 s; the pending call is stopped, the skin is set to "Waffle2" (hp + 1), and
    /// then the new break plays.
    /// </summary>
    protected bool _onHpChangeLater = false;
    /// <summary>
    /// Guards ShowJump against overlapping jumps. It is set when a jump starts and cleared by the
    /// last action of that jump.
    /// </summary>
    protected bool _isJumping = false;
    /// <summary>
    /// Guards ShakeSlightly the same way: a new shake is ignored until the callback at the end of
    /// the running one clears it.
    /// </summary>
    private bool _isElementShaking = false;

    static Element()
    {
        
        _elemCollectWithEffect = new HashSet<ElementType>();
        _elemCollectWithEffect.Add(ElementType.CupCake);
        _elemCollectWithEffect.Add(ElementType.Waffle);
        _elemCollectWithEffect.Add(ElementType.Climber);
        _elemCollectWithEffect.Add(ElementType.Alternater);
        _elemCollectWithEffect.Add(ElementType.Clock);
        _elemCollectWithEffect.Add(ElementType.CuckooClock);
        _elemCollectWithEffect.Add(ElementType.Statue);

        _elemFlyWithEffect = new HashSet<ElementType>();
        _elemFlyWithEffect.Add(ElementType.CupCake);
        _elemFlyWithEffect.Add(ElementType.Waffle);
        _elemFlyWithEffect.Add(ElementType.Climber);
        _elemFlyWithEffect.Add(ElementType.Alternater);
        _elemFlyWithEffect.Add(ElementType.Button);
        _elemFlyWithEffect.Add(ElementType.Clock);
        _elemFlyWithEffect.Add(ElementType.Umbrella);
        _elemFlyWithEffect.Add(ElementType.Table);
        _elemFlyWithEffect.Add(ElementType.CuckooClock);
        _elemFlyWithEffect.Add(ElementType.Door);
        _elemFlyWithEffect.Add(ElementType.Statue);
        _elemFlyWithEffect.Add(ElementType.Telephone);
        _elemFlyWithEffect.Add(ElementType.MarkedJelly);
    }
    
    /// <summary>
    /// The "as" cast yields null when _model is not an ElementModel, and almost every method here
    /// dereferences the result.
    /// </summary>
    public ElementModel element
    {
        get
        {
            return _model as ElementModel;
        }
    }
    
    /// <summary>
    /// Searches the children only while the cache is null. If no AlarmClockNumber exists, the
    /// result stays null and the search repeats on each read.
    /// </summary>
    public AlarmClockNumber ClockNumber
    {
        get
        {
            if (_clockNumber == null)
            {
                _clockNumber = gameObject.GetComponentInChildren<AlarmClockNumber>();
            }
            return _clockNumber;
        }
    }

    public ElementUmbrellaView umbrellaView
    {
        get
        {
            return _umbrellaView;
        }
    }
    
    /// <summary>
    /// Plays "affected" only when anim.enabled is false; otherwise the call does nothing. ShowJump
    /// relies on this for umbrellas and checks the playing name afterwards.
    /// </summary>
    public virtual void PlayAffectedAni()
    {
        if (!anim.enabled)
        {
            ShowAnim("affected", false, 0f, false);
        }
    }
        
    /// <summary>
    /// Lock elements are parented under the grid's Locks holder and every other type under
    /// Elements. AdjustZOrder runs after reparenting so the depth is computed against the new
    /// parent.
    /// </summary>
    public override void UpdateHolder(Grid grid)
    { 
        GridHolderType holderType = GridHolderType.Elements;

        if (element.type == ElementType.Lock)
        {
            holderType = GridHolderType.Locks;
        }

        TransformUtil.AddChild(grid.GetHolder(holderType), transform, false);
        AdjustZOrder(grid); 
    }

    /// <summary>
    /// Runs base.InitView first, then resets _zOffset and _onHpChangeLater for this initialization.
    /// _animPrefix is set here for a few types, and later Show* methods concatenate it into
    /// animation names, e.g. "Balloon_" + "still". Types not listed keep the prefix and flags the
    /// base class or earlier state left.
    /// </summary>
    protected override void InitView ()
    {
        base.InitView ();
        
        _zOffset = 0;

        _onHpChangeLater = false;
        
        switch (element.type)
        {
            case ElementType.ColorCopier:
                _animPrefix = "Mirror_";
                
                _needToPlayStillAfterDrop = true;
                break;
            case ElementType.CottonCandyCreator:
                // CottonCandyCreator is the only type given a nonzero z offset here, -0.01.
                _zOffset = -0.01f;
                break;
            case ElementType.EndlessWell:
                _needToPlayStillAfterClick = true;
                break;
            case ElementType.Climber:
                _animPrefix = "Balloon_";
                _needToPlayStillAfterClick = true;
                _needToPlayStillAfterDrop = true;
                break;
            case ElementType.CupCake:
                _animPrefix = "Cake_";
                break;
            case ElementType.Bomb:
                _animPrefix = "Bomb_";
                _needToPlayStillAfterDrop = true;
                break;
            case ElementType.Alternater:
                _animPrefix = "safe_";
				_needToPlayStillAfterClick = true;
                _needToPlayStillAfterDrop = true;
                break;
            case ElementType.MusicNote:
            case ElementType.FireWork:
                _needToPlayStillAfterDrop = true;
                break;
            case ElementType.Umbrella:
                _needToPlayStillAfterClick = true;

                // The umbrella view wraps this element's skeleton and subType; PostInitView resets
                // it right after initialization.
                _umbrellaView = new ElementUmbrellaView(anim, element.subType);
                break;
            case ElementType.CuckooClock:
                _needToPlayStillAfterClick = true;
                break;
        }

    }
    
    /// <summary>
    /// Runs after InitView, so umbrellaView already exists when Reset(true) is called.
    /// </summary>
    protected override void PostInitView()
    {
        if (element.type == ElementType.Umbrella)
        {
            umbrellaView.Reset(true);
        }
    }

    /// <summary>
    /// Builds a skin name from the element's type and state and applies it with SetAnimSkin,
    /// optionally starting animName at the same time. When no case sets a name, for example Table
    /// or an unmatched subType, SetAnimSkin is not called and the current skin stays.
    /// </summary>
    protected override void UpdateAnimSkin(string animName = null, bool loop = false, float startTime = 0)
    {
        string animSkinName = null;
        
        switch (element.type)
        {
            case ElementType.Jelly:
                if (element.color == ElementColor.MagicMirror)
                {
                    animSkinName = "FireworkPillows";
                }
                else
                {
                    // The skin embeds the color's integer value, e.g. a color whose value is 2
                    // gives "brick2_0".
                    animSkinName = "brick" + ((int)element.color) + "_0";
                }

                break;
            case ElementType.MarkedJelly:
                animSkinName = "sign_brick" + ((int)element.color) + "_1";
                break;
            case ElementType.Bomb:
                // The subType is read as a BombType and then suffixed with "_cai" when the model
                // says a rainbow made it, e.g. a horizontal rainbow bomb gives "brick0_heng_cai".
                switch ((BombType)element.subType)
                {
                    case BombType.Horizontal:
                        animSkinName = "brick0_heng";
                        break;
                    case BombType.Vertical:
                        animSkinName = "brick0_shu";
                        break;
                    case BombType.Square:
                        animSkinName = "bomb_square";
                        break;
                    case BombType.Color:
                        animSkinName = "brick_color";
                        break;
                    case BombType.Cross:
                        animSkinName = "bomb_cross";
                        break;
                    case BombType.BigBomb2x2:
                        // The big bomb's skin tracks its hp, e.g. hp 2 gives "BigBomb2x2_2".
                        animSkinName = "BigBomb2x2_" + element.hp;
                        break;
                }

                if (element.isMadeByRainbow)
                {
                    animSkinName = animSkinName + "_cai";
                }
                break;
            case ElementType.CupCake:
                animSkinName = "Cake";
                break;
            // Only hp 2 ("close_2") and hp 1 ("open_1") have skins; any other hp leaves the skin
            // unchanged.
            case ElementType.CuckooClock:
                if (_model.hp == 2)
                {
                    animSkinName = "close_2";
                }
                else if (_model.hp == 1)
                {
                    animSkinName = "open_1";
                }
                break;
            case ElementType.Waffle:
                if (_model.hp > 0)
                {
                    animSkinName = "Waffle" + element.hp;
                }
                break;
            // The cell is read from level.currentGrid. While a mouse is moving, no skin is set, so
            // the move animation keeps its own look. Otherwise, hp 2 with mice in the cell gives
            // "MiceBox_2_has".
            case ElementType.MiceBox:
                if (_model.hp > 0)
                {
                    GridModel gridModel = LevelController.Current.level.currentGrid;
                    
                    CellModel cellModel = gridModel.GetCellAt(row, col);
                    
                    if (cellModel.MouseState != MouseState.MouseMoving)
                    {
                        animSkinName = "MiceBox_" + element.hp;
                        
                        if (cellModel.HasMice)
                        {
                            animSkinName = animSkinName + "_has";
                        }
                        else
                        {
                            animSkinName = animSkinName + "_none";
                        }
                    }
                }
                break;
            case ElementType.Treasure:
                if (_model.hp > 0)
                {
                    animSkinName = "Waffle" + element.hp;
                }
                break;
            case ElementType.Clock:
                animSkinName = "AlarmClock_" + (int)element.color;
                ClockNumber.InitNumber(element.subType);
                break;
            case ElementType.Umbrella:
                animSkinName = "umbrella_" + element.subType;
                // Skin and umbrella view are refreshed together so the colour slots match
                // umbrellaColorsGot and umbrellaColorsNum.
                umbrellaView.UpdateView(element.umbrellaColorsGot, element.umbrellaColorsNum);
                break;
            case ElementType.Table:
                break;
            case ElementType.FireWork:
                // The index counts down as hp drops: hp 3 gives "candlelabra_0" and hp 1 gives
                // "candlelabra_2".
                animSkinName = "candlelabra_" + (3 - element.hp);
                break;
            case ElementType.HoneyJar:
                animSkinName = "HoneyJar";
                // The subType is appended only above 1: subType 2 gives "HoneyJar2", while 0 or 1
                // give plain "HoneyJar".
                if (element.subType > 1)
                {
                    animSkinName += element.subType;
                }
                break;
            case ElementType.JamJar:
                // triggerCD is folded into 0..3 and counted down: cd 4 gives "JamJar_0", cd 1
                // gives "JamJar_2", cd -1 gives "JamJar_3".
                if (element.triggerCD > 3)
                {
                    animSkinName = "JamJar_0";
                }
                else if (element.triggerCD < 0)
                {
                    animSkinName = "JamJar_3";
                }
                else
                {
                    animSkinName = "JamJar_" + (3 - element.triggerCD);
                }
                break;
            case ElementType.PopcornBucket:
                // Same mapping as JamJar, done with a clamp: cd 5 gives "PopcornBucket_0", cd 0
                // gives "PopcornBucket_3".
                int triggerCDClamp = Mathf.Clamp(element.triggerCD, 0, 3);
                animSkinName = "PopcornBucket_" + (3 - triggerCDClamp);
                break;
            case ElementType.BubbleNozzle:
                // Range is 0..2 here. cd 3 or more gives "_0", cd 2 gives "_1", and cd 1 or any cd
                // at or below 0 give "_2".
                if (element.triggerCD >= 3)
                {
                    animSkinName = "BubbleNozzle_0";
                }
                else if (element.triggerCD <= 0)
                {
                    animSkinName = "BubbleNozzle_2";
                }
                else
                {
                    animSkinName = "BubbleNozzle_" + (3 - element.triggerCD);
                }
                break;
            case ElementType.CottonCandy:
                animSkinName = "CottonCandy";
                break;
            case ElementType.Gift:
                animSkinName = "Gift_" + (int)element.color;
                break;
            case ElementType.FlyMob:
                animSkinName = "FlyMob" + (int)element.color;
				break;
            case ElementType.Fish:
                animSkinName = "clover" + (int)element.color + "_0";
                break;
            case ElementType.WaterPot:
                animSkinName = "Gift_" + (int)element.color;
                break;
            case ElementType.Lock:
                animSkinName = "ColorLock_" + ((int)element.color);
                break;
            case ElementType.AntiqueBox:
                animSkinName = "antiquebox_" + element.hp;
                
                // At hp 1 the skin also depends on whether the cell holds an Antique collection.
                // At hp 0 the fixed "antique" skin replaces the numbered one.
                if (element.hp == 1)
                {
                    // This cell comes from currGridView.model, while the MiceBox branch above
                    // reads level.currentGrid.
                    GridModel gridModel = LevelController.Current.currGridView.model;
                    
                    CellModel cellModel = gridModel.GetCellAt(row, col);
                    
                    if (cellModel.collectionModel != null && cellModel.collectionModel.type == CollectionType.Antique)
                    {
                        animSkinName = animSkinName + "_has";
                    }
                    else
                    {
                        animSkinName = animSkinName + "_none";
                    }
                }
                else if (element.hp == 0)
                {
                	animSkinName = "antique";
                }
                break;
            case ElementType.CottonCandyCreator:
                animSkinName = "CottonCandyCreator";
                break;
            case ElementType.AddStep:
                animSkinName = "AddStep_" + element.subType;
                break;
            case ElementType.ColorCopier:
                animSkinName = "Mirror";
                break;
            case ElementType.Climber:
                animSkinName = "Balloon_" + (int)element.color;
                break;
            case ElementType.Stone:
                animSkinName = "Stone_" + element.hp;
                break;
            // Uses the "safe_" prefix set in InitView, giving "safe_layer1" or "safe_layer2".
            // Other subTypes set no skin.
            case ElementType.Alternater:
                if (element.subType == 0)
                    animSkinName = _animPrefix + "layer1";
                else if (element.subType == 1)
                    animSkinName = _animPrefix + "layer2";
                break;
            case ElementType.Mushroom:
                if (element.subType == 0)
                {
                    animSkinName = "Mushroom_normal";
                }
                else
                {
                    animSkinName = "Mushroom_little";
                }
                break;
        }

        // A null name means this type/state has no skin of its own here, and animName is not
        // played either.
        if (animSkinName != null)
        {
            SetAnimSkin(animSkinName, animName, loop, startTime);
        }
    }

    /// <summary>
    /// The base refresh runs first, then the type's idle animation is chosen from the updated
    /// model.
    /// </summary>
    public override void UpdateView ()
    {
        base.UpdateView ();
        ShowStillAnim ();
    }
       
    /// <summary>
    /// JamJar plays "launch" with a particle at its cell and rebuilds the view after 0.74 s.
    /// PopcornBucket cancels any pending ActionStillLater restore, plays "broken_3_0" and rebuilds
    /// after 0.87 s. Other types are ignored.
    /// </summary>
    public void ShowTriggerAnim(CellModel[] triggers = null, float flyTime = 0f)
    {
        if (element.type == ElementType.JamJar)
        {
            ShowAnim("launch", false, 0f, true);
            this.RunActions(new MTDelayTime(0.74f), new MTCallFunc(() =>
            {
                UpdateView();
            }));
            EffectController.Current.ShowEffectAndDestroy("Effects/Particle/jam/jam_launch", _model.row, _model.col, 0f, 1.5f, 1f);
        }
        else if (element.type == ElementType.PopcornBucket)
        {
            SoundManager.Instance.PopcornBucketEruption();
            
            this.StopAction(ActionStillLater);

            ShowAnim("broken_3_0", false, 0f, true);
            
            this.RunActions(new MTDelayTime(0.87f), new MTCallFunc(UpdateView));
        }
    }

    /// <summary>
    /// Picks the idle animation per type; the default is a single, non-looping "still". Several
    /// cases read model or grid state, so this must run after the model is updated, as UpdateView
    /// and OnAnimCompleteDelegate do.
    /// </summary>
    public virtual void ShowStillAnim()
    {
        switch (element.type)
        {
            case ElementType.PopcornBucket:
                // A bucket that can still count down plays "still" once; at triggerCD 0 or below
                // it loops "still_3".
                if (element.triggerCD > 0)
                {
                    ShowAnim("still", false, 0f, true);
                }
                else
                {
                    ShowAnim("still_3", true, 0f, true);
                }
                break;
            case ElementType.JamJar:
            case ElementType.BubbleNozzle:
                // cd 2 or more loops "still_0", cd 1 loops "still_2", and cd 0 or below loops
                // "still_3".
                if (element.triggerCD > 1)
                {
                    ShowAnim("still_0", true, 0f, true);
                    
                }
                else if (element.triggerCD > 0)
                {
                    ShowAnim("still_2", true, 0f, true);
                }
                else
                {
                    ShowAnim("still_3", true, 0f, true);
                }
                break;
            case ElementType.FlyMob:
                if (element.hp == 1)
                {
                    ShowAnim("stun_A", true, 0f, true);
                }
                else
                {
                    // Range(0, 100) returns 0..99, so about 15 calls in 100 play "idle" instead of
                    // "still".
                    int random = Random.Range(0, 100);
                    if (random < 15)
                    {
                        ShowAnim("idle", false, 0f, true);
                    }
                    else
                    {
                        ShowAnim("still", false, 0f, true);
                    }
                }
                break;
            case ElementType.Climber:
			case ElementType.Alternater:
            case ElementType.Bomb:
                // Gives "Balloon_still", "safe_still" or "Bomb_still" with the prefixes from
                // InitView, looping.
                ShowAnim(_animPrefix + "still", true, 0f, true);
				break;
            case ElementType.MiceBox:
                // Looks the cell up by element.position. A missing cell or a moving mouse leaves
                // the current animation playing.
                GridModel gridModelMiceBox = LevelController.Current.currGridView.model;

                CellModel cellModelMics = gridModelMiceBox.GetCellAt(element.position);
                
                if (cellModelMics != null && cellModelMics.MouseState != MouseState.MouseMoving)
                {
                    ShowAnim("still", false, 0f, true);
                }
                break;
            case ElementType.Button:
                ShowAnim("still_" + _model.hp, false, 0f, true);
                break;
            case ElementType.Umbrella:
                ShowAnim("still", false, 0f, false);
                break;
            case ElementType.ColorCopier:
                // The start time is the level's TimeCount rather than 0, so where the loop begins
                // depends on that shared counter instead of on when this mirror entered still.
                float offset = LevelController.Current.TimeCount;
                ShowAnim("Mirror_still", true, offset, true);
                break;
            case ElementType.CottonCandyCreator:
            case ElementType.EndlessWell:
            case ElementType.MusicNote:
            case ElementType.Fairy:
            case ElementType.Lollipop:
            case ElementType.FairyDestination:
            case ElementType.FireWork:
                ShowAnim("still", true, 0f, true);
                break;
            default:
                ShowAnim("still", false, 0f, true);
                break;
        }
    }

    /// <summary>
    /// Coroutine that waits, plays the Spine animation, then restarts the current layer-0 state of
    /// every child Animator from time 0, so the Animator-driven children begin together with the
    /// new animation.
    /// </summary>
    private IEnumerator DelayShowAnim(float time, string anim, bool loop, float startTime)
    {
        yield return new WaitForSeconds(time);

        ShowAnim(anim, loop, startTime, true);

        Animator[] psArray = transform.GetComponentsInChildren<Animator>();

        for (int i = 0; i < psArray.Length; ++i)
        {
            Animator ani = psArray[i];
            ani.Play(ani.GetCurrentAnimatorStateInfo(0).fullPathHash, -1, 0f);
        }
    }

    /// <summary>
    /// Both checks run on every completed track entry. A name only has to contain "dropped" (any
    /// prefix or direction suffix) or end with "click" (e.g. "safe_click") for the matching flag to
    /// send the element back to ShowStillAnim.
    /// </summary>
    public override void OnAnimCompleteDelegate(TrackEntry trackEntry)
    {
        bool playStill = false;
        if (_needToPlayStillAfterDrop && trackEntry.Animation.Name.IndexOf("dropped") > -1)
        {
            playStill = true;
        }
        if (_needToPlayStillAfterClick && trackEntry.Animation.Name.EndsWith("click"))
        {
            playStill = true;
        }

        if (playStill)
        {
            ShowStillAnim();
        }
    }

    /// <summary>
    /// Loops a directional hint; only Bomb gets its prefix, e.g. "Bomb_hint" plus the direction
    /// suffix.
    /// </summary>
    public void ShowHintAnim(Vector2 direction)
    {
        string animName = "hint";
        if (element.type == ElementType.Bomb)
        {
            animName = _animPrefix + animName;
        }

        ShowAnim(animName + GetDirectionalName(direction, false), true, 0f, true);
    }

    public void ShowBubbleMove(Vector2 direction, float startTime = 0)
    {
        // This name is also what ShowClickAnim checks so a Climber does not play its click while
        // flying up.
        ShowAnim("Balloon_fly_up", false, startTime, true);
    }
    
    public void ShowBorderBlockAnim(Vector2 direction)
    {
        ShowAnim("move3" + GetDirectionalName(direction, false), false, 0, true);
    }
    
    /// <summary>
    /// Button idle counts up as hp drops: hp 5 gives "idle_0", hp 2 gives "idle_3". Jelly types
    /// pick "brick_idle1" to "brick_idle3", because the integer Range excludes its upper bound 4.
    /// </summary>
    public void ShowIdleAnim()
    {
        string anim = "idle";
        
        switch (element.type)
        {
            case ElementType.Button:
                anim = anim + "_" + (5 - element.hp);
                break;
            case ElementType.MarkedJelly:
            case ElementType.Jelly:
                int random = Random.Range(1, 4);
                anim = "brick_" + anim + random;
                break;
        }
        
        ShowAnim(anim, false, 0, true);
    }

    /// <summary>
    /// The active element plays "move0" with the direction as given; a passive one plays "move1"
    /// with the reverse flag passed to GetDirectionalName. FlyMob adds "B" at hp 1 and "A"
    /// otherwise, e.g. "move0A" plus the suffix.
    /// </summary>
    public void ShowMoveAnim(bool active, Vector2 direction, float startTime = 0)
    {
        string animNamePre = "move1";
        bool reverse = true;
        if (active)
        {
            animNamePre = "move0";
            reverse = false;
        }

        if (element.type == ElementType.FlyMob)
        {
            if (element.hp == 1)
            {
                animNamePre = animNamePre + "B";
            }
            else
            {
                animNamePre = animNamePre + "A";
            }
        }

        ShowAnim(animNamePre + GetDirectionalName(direction, reverse), false, startTime, true);
    }

    public void ShowCombineAnim(Vector2 direction)
    {
        ShowAnim("move_combination" + GetDirectionalName(direction, false), false, 0, true);
    }

    /// <summary>
    /// Only the listed types prefix the name, e.g. "Cake_falling" plus the direction; others use
    /// bare "falling".
    /// </summary>
    public void ShowFallingAnim(Vector2 direction)
    {
		string anim = string.Empty;
        switch (element.type)
        {
            case ElementType.ColorCopier:
		    case ElementType.Climber:
		    case ElementType.Alternater:
            case ElementType.CupCake:
			    anim = _animPrefix;
			    break;
            case ElementType.FireWork:
                // A pending delayed hp update for a FireWork is cancelled and base.OnHPChange runs
                // now, before the falling animation starts.
                gameObject.StopAction(OnHpChangeTag);
                base.OnHPChange();
                break;
        }
		
        anim = anim + "falling" + GetDirectionalName(direction, false);
        ShowAnim(anim, false, 0, true);
    }
    
    /// <summary>
    /// Unlike falling, Bomb is prefixed here too. Every resulting name contains "dropped", which
    /// OnAnimCompleteDelegate uses to return flagged types to still.
    /// </summary>
    public void ShowDroppedAnim(Vector2 direction)
    {
		string anim = string.Empty;
        switch (element.type)
        {
            case ElementType.ColorCopier:
		    case ElementType.Climber:
		    case ElementType.Alternater:
		    case ElementType.Bomb:
            case ElementType.CupCake:
			    anim = _animPrefix;
			    break;
        }
		
        anim = anim + "dropped" + GetDirectionalName(direction, false);
        ShowAnim(anim, false, 0, true);
    }

    public void ShowExplodeColor()
    {
        string anim = "explode_color";
        ShowAnim(anim, true, 0, true);
    }

    public void ShowClockElimAnim(string name)
    {
        // Pulls the clock 0.01 toward the camera side of its current z before the eliminate
        // animation and hides its number over 0.4 s.
        this.QuickChangeZ(-0.01f);
        ShowAnim(name, false, 0, true);
        _clockNumber.Hide(0.4f);
    }
    
    /// <summary>
    /// Returns early when the element can go into a lawnmower and is already playing a lawnmower
    /// animation, so that animation is not replaced.
    /// </summary>
    public void ShowElimAnim()
    {
        string anim = string.Empty;
        // no eliminate animation while moving into the lawnmower
        if (element.isSupportMoveToLawnmower && this.anim.AnimationName.StartsWith(ANIM_NAME_MOVE_INTO_PREFIX))
        {
            return;
        }
        switch (element.type)
        {
            case ElementType.ColorCopier:
            case ElementType.Climber:
            case ElementType.Alternater:
            case ElementType.CupCake:
                anim = _animPrefix + "eliminate";
                break;
            case ElementType.Waffle:
                // Called after hp has dropped, so hp + 1 is the hp before the hit: hp now 1 gives
                // "Waffle_broken_2".
                anim = "Waffle_broken_" + (_model.hp + 1);
                break;
            case ElementType.Table:
                // Table uses the waffle break names too, capped at "Waffle_broken_6" for any hp
                // above 5.
                if (model.hp > 5)
                {
                    anim = "Waffle_broken_6";
                }
                else
                {
                    anim = "Waffle_broken_" + (_model.hp + 1);
                }
                break;
            case ElementType.Telephone:
                anim = GetEliminateAnimName();
                break;
            default:
                anim = "eliminate";
                break;
        }

        ShowAnim(anim, false, 0, true);
    }

    /// <summary>
    /// Does nothing unless the model supports lawnmowers. Each lawn direction plays the constant
    /// with the opposite suffix: Down plays the _UP name, Left plays _RIGHT, Right plays _LEFT, Up
    /// plays _DOWN. Other directions play nothing.
    /// </summary>
    public void ShowMoveToLawnmowerAnim(Direction lawnDirection)
    {
        if(!model.isSupportMoveToLawnmower) return;
        switch (lawnDirection) {
            case Direction.Down:
                ShowAnim(ANIM_NAME_MOVE_INTO_LAWNMOWER_UP, loop: false, startTime: 0);
                break;
            case Direction.Left:
                ShowAnim( ANIM_NAME_MOVE_INTO_LAWNMOWER_RIGHT, loop: false, startTime: 0);
                break;
            case Direction.Right:
                ShowAnim( ANIM_NAME_MOVE_INTO_LAWNMOWER_LEFT, loop: false, startTime: 0);
                break;
            case Direction.Up:
                ShowAnim( ANIM_NAME_MOVE_INTO_LAWNMOWER_DOWN, loop: false, startTime: 0);
                break;
        }
    }

    /// <summary>
    /// Chooses "eliminate_collect" while the level still needs more of this element type and color
    /// as a target, and "eliminate" once none remain.
    /// </summary>
    protected string GetEliminateAnimName()
    {
        if (LevelController.Current.level.CheckThenGetRemainNumOfTarget(ItemType.Element, (int)element.type, element.color) > 0)
        {
            return "eliminate_collect";
        }
        else
        {
            return "eliminate";
        }
    }

    /// <summary>
    /// hp + 1 is the hp before the hit. At hp 1 the suffix shows whether the cell still holds an
    /// Antique collection, e.g. "antiquebox_broken_2_has".
    /// </summary>
    public void ShowAntiqueBoxElimAnim()
    {
        string anim = "antiquebox_broken_" + (_model.hp + 1);
        

        if(_model.hp == 1)
        {
        
            GridModel gridModel = LevelController.Current.currGridView.model;
            
            CellModel cellModel = gridModel.GetCellAt(row, col);
            
            if (cellModel.collectionModel != null && cellModel.collectionModel.type == CollectionType.Antique)
            {
               anim = anim + "_has";
            }
            else
            {
                anim = anim + "_none";
            }
        }
        
        ShowAnim(anim, false, 0, true);
    }
    
	public void ShowShakeAnim()
	{
		ShowAnim("shake", true);
	}

   public void ShowGroup()
   {
        ShowAnim("group", false);
   }
   
    /// <summary>
    /// Bomb elements queue their looping "Bomb_still" behind the one-shot "bomb".
    /// </summary>
    public void ShowBombAnim()
	{
        ShowAnim("bomb", false);
        if (element.type == ElementType.Bomb)
        {
            AddAnim("Bomb_still", true, 0);
        }
    }

    public void ShowSecondrySquare()
	{
		ShowAnim("explode_square_2", true);
	}
	
	public void ShowMouseMoveAnim(string suffix)
	{
        gameObject.StopAction(OnHpChangeTag);
        ShowAnim("MiceBox_move" + suffix, false, 0);
	}

    /// <summary>
    /// Removes every track, so nothing plays until the next ShowAnim.
    /// </summary>
    public void StopAnim()
    {
        anim.state.ClearTracks();
    }
    
    private void QuickChangeZ(float offset)
    {
        Vector3 vec = transform.localPosition;
        transform.localPosition = new Vector3(vec.x, vec.y, vec.z + offset);
    }

    /// <summary>
    /// On an hp drop, plays the type's break animation and sets delayTime to roughly its length,
    /// then defers base.OnHPChange by that delay through a tagged sequence. When hp did not drop,
    /// or the type sets no delay, base.OnHPChange runs at once.
    /// </summary>
    public override void OnHPChange()
    {
        float delayTime = 0;
        if (_model.hp < _model.lastHp)
		{
		    switch (element.type)
		    {
				case ElementType.AddStep:
		        case ElementType.ColorCopier:
		        case ElementType.Climber:
		        case ElementType.MarkedJelly:
		        case ElementType.Jelly:
		        case ElementType.Fish:
		            delayTime = 0.334f;
		            ShowElimAnim();
		            break;
		        case ElementType.Lock:
		            delayTime = 0.6f;
		            ShowElimAnim();
		            break;
                case ElementType.Clock:
                    delayTime = 0.57f;
                    ShowClockElimAnim("eliminate");
                    break;
		        case ElementType.Waffle: 
			        // Cancels the earlier pending update. If one was pending, applies the skin for
			        // the hp just before this hit first, so the break starts from the right
			        // picture.
			        gameObject.StopAction(OnHpChangeTag);
			        if (_onHpChangeLater)
			            SetAnimSkin("Waffle" + (element.hp + 1), null, false);
			        
                    delayTime = 0.7f;
                    ShowElimAnim();
                    break;
				case ElementType.FlyMob:
				    if (element.hp == 0)
				    {
                        delayTime = 0.767f;
                        ShowElimAnim();
                        SoundManager.Instance.ElimMonster();
				    }
				    else
				    {
                        delayTime = 0.467f;
                        ShowAnim("hit", false, 0, true);
                        SoundManager.Instance.MonsterDizzy();
				    }
				    break;
				case ElementType.FireWork:
				    gameObject.StopAction(OnHpChangeTag);
				    // Names count broken stages as 3 - hp: lastHp 3 and hp 2 give "break_0_1".
				    int lastHp = 3 - _model.lastHp;
				    int hp = 3 - _model.hp;
				    string skinName = "break_" + lastHp + "_" + hp;
				    ShowAnim(skinName, false, 0, true);
                    delayTime = 1.2f;
				    break;
				case ElementType.Button:
				    gameObject.StopAction(OnHpChangeTag);
                    // Uses raw hp values, e.g. lastHp 3 and hp 2 give "Button_break_3_2".
                    string skinNameHint = "Button_break_" + _model.lastHp + "_" + _model.hp;
                    ShowAnim(skinNameHint, false, 0, true);

                    delayTime = 0.97f;
				    break;
				case ElementType.AntiqueBox:
                    delayTime = 0.633f;
				    ShowAntiqueBoxElimAnim();
				    break;
                case ElementType.Alternater:
                    delayTime = 0.4f;
                    ShowElimAnim();
                    break;
                case ElementType.CupCake:
                    delayTime = 0.4f;
                    ShowElimAnim();
                    break;
				case ElementType.MiceBox:
                    gameObject.StopAction(OnHpChangeTag);

                    delayTime = 0.833f;
                    // hp + 1 is the old hp, so a box going from 2 to 1 plays "MiceBox_broken_2".
                    string animStr = "MiceBox_broken_" + (_model.hp + 1);
                    ShowAnim(animStr, false, 0, true);
				    break;
				case ElementType.CottonCandy:
				    gameObject.SetActive(true);
				    ShowAnim("cottin_break", false, 0, true);
                    delayTime = 0.3f;
                    break;
                // If a previous strike is still pending, that update is cancelled and the umbrella
                // view is synced to the model before the new colours are shown.
                case ElementType.Umbrella:
				    if (_onHpChangeLater)
				    {
					    gameObject.StopAction(OnHpChangeTag);
					    umbrellaView.UpdateView(element.umbrellaColorsGot, element.umbrellaColorsNum);
					}

					// The colours from index umbrellaColorsNum to the end of umbrellaColorsGot are
					// shown: with umbrellaColorsNum 2 and 4 colours got, indices 2 and 3 are
					// shown.
					List<ElementColor> gotColors = new List<ElementColor>();
				    for (int i = element.umbrellaColorsNum; i < element.umbrellaColorsGot.Count; i++)
				    {
                        gotColors.Add(element.umbrellaColorsGot[i]);
				    }
				    umbrellaView.ShowColor(gotColors);
					                    

				    ShowAnim("strike", false, 0, false);
                    delayTime = 1.14f;
                    SoundManager.Instance.PlayUmbrellaSound(SoundManager.UmbrellaSoundType.Match, 0);
                    // A dead umbrella also queues "eliminate" after the strike, and the base
                    // update waits 1.14 + 2.54 = 3.68 s.
                    if (_model.isDead)
                    {
                        AddAnim("eliminate", false, 0.8f);
                        delayTime = delayTime + 2.54f;
                    }
                    break;
				case ElementType.Lamp:
                    delayTime = 0.6f;
				    ShowElimAnim();
				    break;
			    case ElementType.Statue:
				    delayTime = 0.1f;
				    break;
			    case ElementType.Telephone:
				    ShowElimAnim();
				    delayTime = 0.533f;
				    break;
			    case ElementType.RedCarpetRolls:
				    ShowElimAnim();
				    delayTime = 1.1f;
				    break;
            }

            // Plays for every hp drop, including types with no case above.
            EffectController.Current.PlayElimElementEffect(this);
        }

        // _onHpChangeLater is set before the sequence starts so the next OnHPChange can tell an
        // update is still pending.
        if (delayTime > 0)
        {
            _onHpChangeLater = true;
            MTSequence seq = new MTSequence(new MTDelayTime(delayTime),
                new MTCallFunc(CallBaseOnHPChange));
            seq.Tag = OnHpChangeTag;
            gameObject.RunAction(seq);
        }
        else
        {
            base.OnHPChange();
        }
    }
    
    /// <summary>
    /// Target of the delayed sequence. It clears the pending flag before base.OnHPChange so that
    /// later hits see no pending work.
    /// </summary>
    protected void CallBaseOnHPChange()
    {
        _onHpChangeLater = false;
        base.OnHPChange();
    }

    /// <summary>
    /// JamJar and BubbleNozzle reskin for the new triggerCD while playing "strike", then return to
    /// still after 0.4 s. The effect at the end plays for every type.
    /// </summary>
    public void OnTriggerCDChange()
    {
        if (element.type == ElementType.JamJar)
        {
            UpdateAnimSkin("strike");
            this.RunActions(new MTDelayTime(0.4f), new MTCallFunc(() =>
            {
                ShowStillAnim();
            }));
                
        }
        else if (element.type == ElementType.PopcornBucket)
        {
            // PopcornBucket reacts only while triggerCD is 0 or more. It replaces any pending
            // restore with a new one tagged ActionStillLater.
            if (element.triggerCD >= 0)
            {
                this.StopAction(ActionStillLater);
                
                // Stage is 3 - cd: cd 2 gives "broken_0_1", and cd 0 gives "broken_2_3".
                int lastHp = 3 - element.triggerCD;
                string animStr = "broken_" + (lastHp - 1) + "_" + lastHp;
                float delayTime = 0.9f;
                ShowAnim(animStr, false, 0f, true);
                MTSequence seq = new MTSequence(new MTDelayTime(delayTime), new MTCallFunc(UpdateView));
                seq.Tag = ActionStillLater;
                this.RunAction(seq);
            }
        }
        else if (element.type == ElementType.BubbleNozzle)
        {
            UpdateAnimSkin("strike");
            this.RunActions(new MTDelayTime(0.4f), new MTCallFunc(() =>
            {
                ShowStillAnim();
            }));
        }

        EffectController.Current.PlayElimElementEffect(this);
    }

    /// <summary>
    /// Only FlyMob has entrance animations, numbered from 1: index 0 gives "entrance_1".
    /// </summary>
    public void ShowInPlatform(int index)
    {
        if (element.type == ElementType.FlyMob)
        {
            ShowAnim("entrance_" + (index + 1), false);
        }
    }

    /// <summary>
    /// Returns true exactly when the model is not elimination-locked.
    /// </summary>
    public bool CanShowFallingOrDroppedAnim()
    {
        if (!model.isElimLocked)
        {
            return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Returns true and schedules the collection flight when a flying view is available, and false
    /// with nothing scheduled otherwise. The flight goes toward the level target at index.
    /// </summary>
    public override bool ShowCollectAnim(int index)
    {
        GameObject flyView = null;
        bool addToCorrespondingObject = true;

        TargetModel targetmodel = LevelController.Current.level.targets[index];

        // A Clock flies itself: its number is hidden, it is recycled and removed from the grid
        // map, and it is not parked off-screen.
        if (element.type == ElementType.Clock)
        {
            flyView = gameObject;

            ClockNumber.Hide(0);
            OnRecycled();
            LevelController.Current.currGridView.RemoveFromMap(this);

            addToCorrespondingObject = false;
        }
        else
        {
            // Every other type gets a new flying view built from the target model.
            flyView = AssetUtility.CreateFlyingTargetByTargetModel(targetmodel, element);
        }
            

        if (flyView != null)
        {
            // A Lawnmower's flying copy is shown at full progress.
            if (element.type == ElementType.Lawnmower)
            {
                flyView.GetComponent<ElementLawnmower>().FullProgress();
            }

            // New flying views are parked far off-screen until the first delay elapses, when they
            // are moved to the element's position.
            if (addToCorrespondingObject == true)
            {
                flyView.transform.position = new Vector3(-9999.0f, -9999.0f, 0.0f);
            }

            // Marked jelly starts 0.1 closer on z than the element. The start position is captured
            // now, so the flight starts where the element was at this call.
            float zScale = 0;
            if (element.isMarkedJelly)
            {
                zScale = -0.1f;
            }
            
            Vector3 flyViewPos = transform.position + new Vector3(0, 0, zScale);
            

            SkeletonAnimation flyAnim = flyView.gameObject.GetComponentInChildren<SkeletonAnimation>();

            // delayTimeFlyMove is how long the view waits before appearing and playing its show
            // animation; delayTime is the wait from then until the flight starts. Both stay 0 when
            // the flying view has no SkeletonAnimation or the type is not listed.
            float delayTime = 0;

            float delayTimeFlyMove = 0f;
            
            if (flyAnim != null)
            {
                switch (element.type)
                {
                    case ElementType.CupCake:
                        delayTime = 0.6666666f;
                        break;
                    case ElementType.Alternater:
                        delayTime = 0.833f;
                        break;
                    case ElementType.Waffle:
                        delayTime = 0.6666666f;
                        break;
                    case ElementType.Climber:
                    case ElementType.FireWork:
                        delayTime = 0.967f;
                        break;
				    case ElementType.EndlessWell:
					    delayTime = 0.933f;
					    break;
                    case ElementType.Button:
                        flyAnim.AnimationState.SetAnimation(0, "still_0", false);
                        delayTime = 0.967f;
                        delayTimeFlyMove = 0.4f;
                        break;
                    case ElementType.Clock:
                        delayTime = 0.84f;
                        break;
                    case ElementType.Table:
                        delayTimeFlyMove = 0.52f;
                        delayTime = 0.833f;
                        break;
                    case ElementType.Lamp:
                        delayTimeFlyMove = 0.15f;
                        break;
                    case ElementType.Telephone:
                        delayTimeFlyMove = 0.1f;
                        delayTime = 0.8f;
                        break;
                    case ElementType.CuckooClock:
                        delayTimeFlyMove = 0.23f;
                        delayTime = 0.7f;
                        break;
                    case ElementType.Statue:
                        delayTimeFlyMove = 0.1f;
                        delayTime = 0.8f;
                        break;
                    case ElementType.TrainCarriage:
                        delayTimeFlyMove = 0.3f;
                        delayTime = 0.3f;
                        break;
                }
            }

            // The flying skeleton's renderer is moved to the "AboveGrid" sorting layer.
            SkeletonRenderer renderer = flyView.GetComponentInChildren<SkeletonRenderer>();
            if (renderer != null)
            {
                Renderer realRenderer = renderer.gameObject.GetComponentInChildren<Renderer>(); 
                if (realRenderer != null)
                {
                    realRenderer.sortingLayerName = "AboveGrid";
                }
            }

            // show effect when start flying
            ShowCollectEffect();
            
            // Curve index passed to ItemFlyToTargetByAnimCurve. Types not listed use curve 0, and
            // the same index is reused for the trail effect.
            int curveIndexUsed = 0;
            
            if (element.type == ElementType.CupCake || element.type == ElementType.Waffle || element.type == ElementType.Alternater
                || element.type == ElementType.Clock || element.type == ElementType.CuckooClock)
            {
                curveIndexUsed = 1;
            }
            else if (element.type == ElementType.Climber || element.type == ElementType.EndlessWell)
            {
                curveIndexUsed = 2;
            }
            else if (element.type == ElementType.Umbrella)
            {
                curveIndexUsed = 3;
            }
            else if (element.type == ElementType.Table)
            {
                curveIndexUsed = 4;
            }
            else if (element.type == ElementType.Lamp)
            {
                curveIndexUsed = 6;
            }
            else if (element.type == ElementType.Statue)
            {
                curveIndexUsed = 7;
            }
            else if (element.type == ElementType.Telephone)
            {
                curveIndexUsed = 8;
            }

            Debug.Log("ShowCollectAnim ItemFlyToTargetByAnimCurve before run action "+ element.type+ element.position);
            
            // Sequence on the flying view: wait delayTimeFlyMove, place it and start its show
            // animation, wait delayTime, then fly it and its trail to the target. Each step checks
            // flyView against null; Unity reports destroyed objects as null, so a destroyed view
            // skips the step.
            flyView.RunActions(new MTDelayTime(delayTimeFlyMove), new MTCallFunc(() =>
            {
                if (flyView != null)
                {
                    flyView.transform.position = flyViewPos;
                    ShowCollectSpineAnim(element.type, flyAnim);
                }
            }), new MTDelayTime(delayTime), new MTCallFunc(() =>
            {
                if (flyView != null)
                {
                    Debug.Log("ShowCollectAnim ItemFlyToTargetByAnimCurve before flyview fly"+ element.type+element.position);
                    EffectController.Current.ItemFlyToTargetByAnimCurve(flyView, index, false, 0f, curveIndexUsed, null, true);

                    // show effect when start flying
                    ShowCollectFlyEffect(flyView, index, curveIndexUsed);
                }
            }));

            return true;
        }

        // Reached only when AssetUtility produced no flying view for this target.
        Debug.Log("Cannot find flyView for collect target:" + index + element.type+element.position);

        return false;
    }


    /// <summary>
    /// Plays the collect animation on the flying view's skeleton, not on this element's own one.
    /// Show-then-fly types queue a looping flight animation behind the one-shot show. A null
    /// skeleton or an unlisted type does nothing.
    /// </summary>
    void ShowCollectSpineAnim(ElementType elemType, SkeletonAnimation anim)
    {
        if (anim == null)
        {
            return;
        }
        switch (elemType)
        {
            case ElementType.CupCake:
                anim.AnimationState.SetAnimation(0, "Cake_show", false);
                break;
            case ElementType.Alternater:
				// Uses this element's prefix, giving "safe_show".
				anim.AnimationState.SetAnimation(0, _animPrefix + "show", false);
                break;
            case ElementType.Waffle:
                anim.state.SetAnimation(0, "Waffle_show", false);
                break;
            case ElementType.Climber:
                anim.AnimationState.SetAnimation(0, "Balloon_show", false);
                anim.AnimationState.AddAnimation(0, "Balloon_flying", true, 0);
                break;
            case ElementType.EndlessWell:
            case ElementType.Table:
            case ElementType.CuckooClock:
            case ElementType.Statue:
            case ElementType.Telephone:
            case ElementType.Button:
            case ElementType.FireWork:
                anim.AnimationState.SetAnimation(0, "show", false);
                anim.AnimationState.AddAnimation(0, "flying", true, 0);
                break;
            case ElementType.Clock:
                anim.AnimationState.SetAnimation(0, "show", false);
                break;
            case ElementType.Umbrella:
                anim.AnimationState.SetAnimation(0, "fly", true);
                break;
            case ElementType.Lamp:
                anim.AnimationState.SetAnimation(0, "flying", true);
                break;
            case ElementType.MarkedJelly:
                anim.AnimationState.SetAnimation(0, "flying", true);
                break;
        }
    }

    /// <summary>
    /// Spawns a one-off particle at the element's cell as it starts being collected. The position
    /// vector is (col, row), and the effect lives for 2 s. Types in neither branch get no effect.
    /// </summary>
    protected void ShowCollectEffect()
    {
        string effPath = null;
        float effLifeTime = 2f;
        if (_elemCollectWithEffect.Contains(element.type))
        {
            effPath = "Effects/Particle/target/target_flying";
        }
        else if (element.type == ElementType.EndlessWell)
        {
            effPath = "Effects/Particle/music/Music_target_flying";
        }
        
        if (effPath != null)
        {
            EffectController.Current.ShowEffectAndDestroy(effPath, new Vector2(element.col, element.row), 0, effLifeTime); 
        }
    }
    
    /// <summary>
    /// The trail is created as a sibling of the flying view at the same local position, then flies
    /// to the same target index along the same curve, so it travels with the collected view.
    /// </summary>
    protected void ShowCollectFlyEffect(GameObject flyView, int index, int curveIndex)
    {
        string effPath = null;
        if (_elemFlyWithEffect.Contains(element.type))
        {
            effPath = "Effects/Particle/target/target_flying2";
        }
        else if (element.type == ElementType.EndlessWell)
        {
            effPath = "Effects/Particle/music/Music_target_flying2";
        }
		else if (element.type == ElementType.Lamp)
        {
            effPath = "Effects/Particle/Lamp/Lamp_flying";
        }
        
        if (effPath != null)
        {
            GameObject effect = AssetUtility.InstantiatePrefab(effPath);
            effect.transform.SetParent(flyView.transform.parent);
            effect.transform.localPosition = flyView.transform.localPosition;

            if (element.type == ElementType.EndlessWell)
            {
                EffectController.TrailRendererBugFix(effect);
            }
            
            EffectController.Current.ItemFlyToTargetByAnimCurve(effect, index, false, 1, curveIndex, null, false, true);
        }
    }

    /// <summary>
    /// Per-type click feedback. Several branches check cell contents, hp or the current animation
    /// first, and may play nothing. Names ending in "click" return to still on completion for types
    /// flagged in InitView.
    /// </summary>
    public virtual void ShowClickAnim()
    {
        switch (element.type)
        {
            case ElementType.AntiqueBox:
                GridModel gridModel = LevelController.Current.currGridView.model;
            
                CellModel cellModel = gridModel.GetCellAt(row, col);
            
                // Plays only when the box is at hp 1 and the cell holds an Antique collection.
                if (cellModel.collectionModel != null && cellModel.collectionModel.type == CollectionType.Antique && element.hp == 1)
                {
                    ShowAnim("antiquebox_click", false, 0f, true);
                }
                break;
            case ElementType.MiceBox:
                GridModel gridModelMiceBox = LevelController.Current.currGridView.model;

                CellModel cellModelMics = gridModelMiceBox.GetCellAt(row, col);
            
				if (cellModelMics.HasMice)
                {
                    ShowAnim("MiceBox_click", false, 0f, true);
                }
                break;
			case ElementType.Climber:
                // Not played while the balloon is in "Balloon_fly_up", so the fly animation is not
                // cut off.
                if (anim.AnimationName != "Balloon_fly_up")
                {
                    ShowAnim(_animPrefix + "click", false, 0f, true);
                }
				break;
            case ElementType.EndlessWell:
            case ElementType.Alternater:
            case ElementType.CupCake:
            case ElementType.PopcornBucket:
                ShowAnim(_animPrefix + "click", false, 0f, true);
                break;
            case ElementType.Clock:
            case ElementType.CuckooClock:
            case ElementType.Lock:
                ShowAnim("click", false, 0f, true);
                break;
            case ElementType.Umbrella:
                // An umbrella reacts to a click only from its plain "still" state.
                if (anim.AnimationName == "still")
                {
                    ShowAnim("click", false, 0f, false);
                }
                break;
        }
    }

    /// <summary>
    /// Runs two LateUpdate passes on the skeleton immediately instead of waiting for the frame
    /// loop, then lets a clock's number prepare too.
    /// </summary>
    public void PrepareForMask()
    {
        _anim.LateUpdate();
        _anim.LateUpdate();

        if (element.type == ElementType.Clock)
        {
            ClockNumber.PrepareForMask();
        }
    }
    


    /// <summary>
    /// Ignored without a childNode or while a jump is already running. The toLeft parameter is not
    /// read.
    /// </summary>
    public virtual void ShowJump(bool toLeft, float jumpHeightScale)
    {
        if (childNode == null) return;
        if (this._isJumping)
            return;
        this._isJumping = true;

        // Umbrellas do not bounce. They play "affected" and, after 0.867 s, go back to still only
        // if "affected" is still the current animation, so a newer animation is left alone.
        if (element.type == ElementType.Umbrella)
        {
            PlayAffectedAni();
            this.RunActions(new MTDelayTime(0.867f), new MTCallFunc(() =>
            {
                if (anim.AnimationName == "affected")
                {
                    ShowStillAnim();
                }
                this._isJumping = false;
            }));
            return;
        }

        // The childNode rises 0.16 × jumpHeightScale while scaling by 1.1 over about 1/7 s, then
        // falls back and scales by 1/1.1. Example: scale 1 gives a 0.16-unit hop lasting about
        // 0.29 s in total.
        childNode.gameObject.RunActions(new MTSpawn(
                new MTMoveBy(0.14285715f, Vector3.up * 0.16f * jumpHeightScale),
                new MTScaleBy(0.14285715f, 1.1f)),
            new MTSpawn(
                new MTMoveBy(0.14285715f, Vector3.down * 0.16f * jumpHeightScale),
                new MTScaleBy(0.14285715f, 1f / 1.1f)),
            new MTCallFunc(() =>
            {
                this._isJumping = false;
            }));
    }

    public bool isElementShaking
    {
        get { return _isElementShaking; }
    }

    /// <summary>
    /// Runs each info as a relative move of the childNode in order, then clears the shaking flag. A
    /// call while shaking, or without a childNode, does nothing.
    /// </summary>
    public void ShakeSlightly(ElementShakeInfo[] infos)
    {
        if (_isElementShaking)
        {
            return;
        }

        if (childNode == null) return;
        _isElementShaking = true;

        // The extra slot holds the callback that clears _isElementShaking. An empty infos array
        // leaves only that callback. The child ends offset by the sum of all directions, so a
        // shake that returns home needs directions that add up to zero.
        MTFiniteTimeAction[] _actions = new MTFiniteTimeAction[infos.Length + 1];
        for (int i = 0; i < infos.Length; i++)
        {
            _actions[i] = new MTMoveBy(infos[i].time, infos[i].direction);
        }

        _actions[_actions.Length - 1] = new MTCallFunc(()=>
        {
            _isElementShaking = false;
        });

        childNode.gameObject.RunActions(_actions);
    }
}
