/*
 * Animates a toy train's carriages and the tickets that fly to its head. A carriage eases from its
 * captured position to its model's new cell over one cell's rolling time, and the head carriage
 * shows the live ticket count. A ticket goes through a state machine driven by SetState: it flies
 * to the head, fades out, is counted and eliminated, and is then destroyed. Every SetState call
 * resets the timer that Update compares against.
 */
using UnityEngine;
using Spine;
using QuabeRex.Actions;
using QuabeRex.Utils;
using Spine.Unity;

public class ElementTrainCarriage : Element
{
    public TextMesh     tickCountText;
				
    private Vector3  _moveTarget;
    private enum State
    {
        Still,
        Moving,
    }
    public const float  FLY_TIME_MIN = 0.7f;
    public const float  FLY_TIME_MAX = 1.5f;  
    State               _state;
    float               _stateTime;
    Vector3             _posBeforeMove;      
    protected override void InitView()
    {
        base.InitView();
        // The ticket counter is shown only on the carriage that is the train head.
        tickCountText.gameObject.SetActive(LevelController.Current.level.currentGrid.trainModel.GetTrainHead() == element);            
        _state = State.Still;
    }
    void Update()
    {
        _stateTime += Time.deltaTime;
        if(_state == State.Moving)
        {
            // Clamp01 lets t land exactly on 1, so the equality check below reliably ends the
            // move.
            float t = _stateTime / GridToyTrain.ROLLING_TIME_ONE_CELL;
            t = Mathf.Clamp01(t);
            transform.localPosition = _posBeforeMove + (_moveTarget - _posBeforeMove) * t;
            if(t == 1)
            {
                _state = State.Still;    
            }                   
        }	
        if(tickCountText.gameObject.activeSelf)
        {
            tickCountText.text = LevelController.Current.level.currentGrid.trainModel.ticketCount.ToString();
        }	
    }
    public void MoveToNextCell()
    {
        _state = State.Moving;
        _stateTime = 0;
        _posBeforeMove = transform.localPosition;
        // The model's col and row must already point at the new cell before this call, because the
        // target is read from them; z keeps the carriage's current depth.
        _moveTarget = new Vector3(model.col, model.row, _posBeforeMove.z);
    }			
}
public class ElementTrainTicket : Element
{
    public enum State
    {
        Still,
        Flying,
        FlyingFadeOut,
        Died,
        Eliminate,
    }
    public const float FADE_OUT_TIME = 0.15f;
    public const float FLY_TIME_MIN = 1.0f;
    public const float FLY_TIME_MAX = 1.8f;        
    public const string ANIM_NAME_STILL = "";
    public const string ANIM_NAME_FLY = "";
    public const string ANIM_NAME_ARRIVED = "";
    public ElementTrainCarriage trainHead;
    State _state;
    float _stateTime;
    float _flyTime;
    GameObject _effFlyingObj;
    protected override void UpdateAnimSkin(string animName = null, bool loop = false, float startTime = 0.0f)
    {
        SetAnimSkin("default", animName, loop, startTime);
    }		
    protected override void InitView()
    {
        base.InitView();
    }			
    /// <summary>
    /// Left empty so base HP handling does not run for tickets.
    /// </summary>
    public override void OnHPChange()
    {
    }
    void Update()
    {
        _stateTime += Time.deltaTime;
        switch(_state)
        {
            case State.Flying:
                // The fade starts FADE_OUT_TIME before the flight ends and lasts FADE_OUT_TIME, so
                // the ticket vanishes right as it arrives.
                if(_stateTime > _flyTime - FADE_OUT_TIME)
                {
                    SetState(State.FlyingFadeOut);
                }
                break;
            case State.FlyingFadeOut:
                {
                    // Alpha goes from 1 to 0 over 0.15s; for example, at 0.075s a is 0.5.
                    float a = Mathf.Clamp01(_stateTime / FADE_OUT_TIME);
                    gameObject.SetAlpha(1 - a);
                    if(a == 1)
                    {
                        SetState(State.Eliminate);
                    }
                }
                break;
            case State.Eliminate:
                // Eliminate is held for 1.5s so the elimination animation and effect can play
                // before the object is destroyed.
                if(_stateTime > 1.5f)
                {
                    SetState(State.Died);
                }
                break;
        }
    }
    public void SetState(State s)
    {
        _stateTime = 0;
        _state = s;
        switch(_state)
        {
            case State.Died:
                // Detaching the flying effect keeps it alive on its own timer instead of being
                // destroyed with this ticket.
                if(_effFlyingObj != null && _effFlyingObj.transform.parent == transform)
                {
                    _effFlyingObj.transform.SetParent(null, true);
                }
                _effFlyingObj = null;
                DestroySelf();
                break;
            case State.Flying:
                Fly();
                break;
            case State.Eliminate:
                // Each ticket adds one to the train's count as it is eliminated, and the curtain
                // at the head cell shakes in response.
                LevelController.Current.currGridView.model.trainModel.ticketCount++;
                CellModel c = LevelController.Current.currGridView.model.trainModel.GetTrainHeadCell();
                LevelController.Current.currGridView.ShakeCurtain(c);
                ShowElimAnim();
                gameObject.SetSortingLayer("Default");
                gameObject.SetSortingOrder(0);		
                EffectController.Current.PlayElimElementEffect(this);                    
                break;
        }
    }
    void Fly()
    {
        ShowAnim("flying", true);  
        GameObject obj = gameObject;
        Vector3 firstPos = new Vector3(element.col, element.row, LevelController.Current.currGridView.GetZBetweenItemTopAndEffect());
        transform.localPosition = firstPos;
        // The target is an offset from the ticket's cell to the head's cell, nudged by (0.5, 0.2).
        Vector3 vPos = new Vector3(trainHead.col - firstPos.x + 0.5f, trainHead.row - firstPos.y + 0.2f, LevelController.Current.currGridView.GetZBetweenItemTopAndEffect());
        // Flight time scales with squared distance: a head 3 rows and 4 columns away gives 25, so
        // InverseLerp(1,120,25)≈0.20 and the flight takes about 1.16s; squared distances of 120 or
        // more clamp to 1.8s.
        float angle01 = Mathf.InverseLerp(1, 120, new Vector2(trainHead.row - element.row, trainHead.col - element.col).sqrMagnitude);
        _flyTime = Mathf.Lerp(FLY_TIME_MIN, FLY_TIME_MAX, angle01);
        AnimCurveInfo info = new AnimCurveInfo(obj, vPos.x, vPos.y, 1.0f, 1.0f, _flyTime);
        AnimCurveManager.Current.CurveFlyTo(info, "KeyCurve");
        gameObject.SetSortingLayer("AboveGrid");
        gameObject.SetSortingOrder(-40);	
        // The trail effect lives exactly as long as the flight and is parented with its local
        // transform reset so it follows the ticket.
        _effFlyingObj = EffectController.Current.ShowEffectAndDestroy("Effects/Particle/Door/key_flying", 0, 0, 0, _flyTime);
        _effFlyingObj.transform.SetParent(transform);
        _effFlyingObj.transform.localScale = Vector3.one;
        _effFlyingObj.transform.localPosition = Vector3.zero;
        _effFlyingObj.transform.localRotation = Quaternion.identity;			
    }
    /// <summary>
    /// Returns true only while the ticket is in the Eliminate state, not once it has died.
    /// </summary>
    public bool IsDone()
    {
        return _state == State.Eliminate;
    }
}
