/*
 * Drives a telephone element's Spine animations and sounds from level state. During InitView, only
 * the current telephone subscribes to the level-start event, and the matching handler or OnDestroy
 * unsubscribes it once. The still pose depends on whether this is the current telephone and
 * whether play has passed the start step. BeginRing and RingOff play the strike transitions, and
 * OnAnimCompleteDelegate returns to the still pose after either one finishes. When the element
 * dies, it leaves the sorted telephone list unless it is the current telephone.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine;
using QuabeRex.Actions;
using QuabeRex.Utils;
using Spine.Unity;

public class ElementTelephone : Element{
    private const string ANIM_NAME_STILL1 = "still_1";
    private const string ANIM_NAME_STILL2 = "still_2";
    private const string ANIM_NAME_SHOW = "show";
    private const string ANIM_NAME_FLYING = "flying";
    private const string ANIM_NAME_CLICK = "click";
    private const string ANIM_NAME_ARRIVED = "arrived";
    private const string ANIM_NAME_SLIENT_TO_RINGING = "strike_1";
    private const string ANIM_NAME_RINGING_TO_SLIENT = "strike_2";
    float _delayRing = 0;
    /// <summary>
    /// True only while the level-start subscription is live, so it is removed exactly once.
    /// </summary>
    bool _neadUnRegiestEvent = false;
    protected override void InitView()
    {
        base.InitView();
        
        _needToPlayStillAfterClick = true;
        if(isCurrentTelephone())
        {
            _neadUnRegiestEvent = true;
            QuabeRex.EventManager.RegisterEvent("LevelController_LEVEL_DOSTART_EVENT", ShowStillLevelBegin);
        }
        else{
            _neadUnRegiestEvent = false;
        }
    }
    
    /// <summary>
    /// Fires once at level start, then unsubscribes itself so later level starts do not replay the
    /// still animation.
    /// </summary>
    void ShowStillLevelBegin()
    {
        ShowStillAnim();
        if(_neadUnRegiestEvent)
        {
            _neadUnRegiestEvent = false;
            QuabeRex.EventManager.UnregisterEvent("LevelController_LEVEL_DOSTART_EVENT", ShowStillLevelBegin);
        }
    }
    void OnDestroy() {
        if(_neadUnRegiestEvent)
        {
            _neadUnRegiestEvent = false;
            QuabeRex.EventManager.UnregisterEvent("LevelController_LEVEL_DOSTART_EVENT", ShowStillLevelBegin);
        }
    }
    public override void OnHPChange()
    {
        base.OnHPChange();
        // The current telephone stays in telephoneSorted even after dying; only other dead
        // telephones are removed.
        if(model.isDead)
        {
            SoundManager.Instance.PlaySoundTelephone(SoundManager.TelephoneSoundType.Clear, 0.05f);
            if(LevelController.Current.currGridView.model.telephoneCurrent.Value != element)
                LevelController.Current.currGridView.model.telephoneSorted.Remove(element);
        }
    }
     public override void ShowStillAnim()
    {
        // still_2 is used only for the current telephone after play has begun; the level start or
        // any other telephone gets still_1.
        if(isCurrentTelephone() && LevelController.Current != null && 
            LevelController.Current.PlayStep != 0 && LevelController.Current.PlayStep != LevelPlayStep.Start) 
        {
            ShowAnim(ANIM_NAME_STILL2, true);   
        }
        else
        {
            ShowAnim(ANIM_NAME_STILL1, true);
        }
    }
     /// <summary>
     /// The requested animation and start time are ignored, so any skin refresh falls back to the
     /// still pose.
     /// </summary>
     protected override void UpdateAnimSkin(string animName, bool loop = false, float startTime = 0.0f)
    {
        ShowStillAnim();
    }
    public override void OnAnimCompleteDelegate (Spine.TrackEntry trackEntry)
    {
        base.OnAnimCompleteDelegate(trackEntry);
        // Both strike transitions play without looping, so completing either one hands control
        // back to the looping still animation.
        if(trackEntry.Animation.Name == ANIM_NAME_SLIENT_TO_RINGING || trackEntry.Animation.Name == ANIM_NAME_RINGING_TO_SLIENT){
            ShowStillAnim();
        }
    }
    
    void Update () 
    {
        // BeginRing only arms this countdown; the ringing transition starts on the first frame
        // after 0.2 seconds have elapsed.
        if(_delayRing > 0){
            _delayRing -= Time.deltaTime;
            if(_delayRing <= 0){
                ShowAnim(ANIM_NAME_SLIENT_TO_RINGING);
            }
        }
    }
    public void RingOff()
    {
        ShowAnim(ANIM_NAME_RINGING_TO_SLIENT);
    }
    public void BeginRing()
    {
        _delayRing = 0.2f;
    }   
    public override void ShowClickAnim()
    {
        if(isCurrentTelephone())
        {
            SoundManager.Instance.PlaySoundTelephone(SoundManager.TelephoneSoundType.Ring);
        }
        ShowAnim(ANIM_NAME_CLICK, false, 0f, false);
    }
    bool isCurrentTelephone()
    {
        return LevelController.Current.currGridView.model.IsCurrentTelephone(element);
    }
}
