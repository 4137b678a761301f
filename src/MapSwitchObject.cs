/*
 * Makes a map object behave as an on/off switch whose state is the Spine animation currently
 * playing. A click plays a transition animation, and when that animation completes, OnAnimComplete
 * moves on to the steady "on" or "off" animation. An optional timer in Step turns the switch back
 * off by itself. SetSkin finds and caches the SkeletonAnimation of the active skin, and
 * PlaySwitchAnim is the one place that swaps animations and starts the timer.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using System.Collections.Generic;

public class MapSwitchObject : MapEnviromentObject
{
    /// <summary>
    /// Seconds the switch stays on before it turns itself off. Step only counts down while the
    /// remaining time is above zero, so the default -1, or 0, turns auto-off off.
    /// </summary>
    public float autoOffTimeLength = -1;
    public string offAnimName = "OffStill";
    public string onAnimName = "OnStill";
    public string offToOnAnimName = "OffToOn";
    public string onToOffAnimName = "OnToOff";

    //默认为OFF
    public bool isDefaultOff = true;

    /// <summary>
    /// Cache keyed by skin index. An index is added only once, even when its animation is null, so
    /// OnAnimComplete is subscribed at most once per skin.
    /// </summary>
    private Dictionary<int, SkeletonAnimation> _skeletonAnimations = new Dictionary<int, SkeletonAnimation>();
    private float _autoOffTimeLeft;

    private SkeletonAnimation _currSkeletonAnimation;

    public override void SetSkin(int index)
    {
        base.SetSkin(index);

        // A negative index or a hidden skin clears the current animation, so OnClick and
        // PlaySwitchAnim then do nothing.
        if(index >= 0 && CurrSkin != null && CurrSkin.activeSelf)
        {
            if(!_skeletonAnimations.ContainsKey(index))
            {
                _currSkeletonAnimation = CurrSkin.GetComponentInChildren<SkeletonAnimation>();

                _skeletonAnimations.Add(index, _currSkeletonAnimation);

                if(_currSkeletonAnimation != null)
                {
                    _currSkeletonAnimation.state.Complete += OnAnimComplete;
                }
            }
            else
            {
                _currSkeletonAnimation = _skeletonAnimations[index];
            }

            // Every skin change resets the switch to its default still animation.
            if(isDefaultOff) PlaySwitchAnim(offAnimName);
            else PlaySwitchAnim(onAnimName);
        }
        else
        {
            _currSkeletonAnimation = null;
        }
    }

    public override void Step()
    {
        base.Step();

        // Example: with autoOffTimeLength 3, entering OnStill sets 3 s; after frames totalling 3
        // s, OnToOff plays and its completion ends in OffStill.
        if (_autoOffTimeLeft > 0)
        {
            _autoOffTimeLeft -= Time.deltaTime;
            if (_autoOffTimeLeft <= 0)
            {
                PlaySwitchAnim(onToOffAnimName);
            }
        }
    }

    public override void OnClick()
    {
        if (_currSkeletonAnimation != null)
        {
            // A "strike" animation counts as off. During OffToOn or OnToOff neither test matches,
            // so a click mid-transition changes nothing; base.OnClick still runs either way.
            if (_currSkeletonAnimation.AnimationName == offAnimName || _currSkeletonAnimation.AnimationName == "strike")
            {
                PlaySwitchAnim(offToOnAnimName);
            }
            else if (_currSkeletonAnimation.AnimationName == onAnimName)
            {
                PlaySwitchAnim(onToOffAnimName);
            }
        }

        base.OnClick();
    }

    public void OnAnimComplete(TrackEntry trackEntry)
    {
        // Only the two transitions lead anywhere. OnStill loops, and OffStill completing matches
        // neither name, so the switch stays where it is.
        if(trackEntry.Animation.Name == offToOnAnimName)
        {
            PlaySwitchAnim(onAnimName);
        }
        else if(trackEntry.Animation.Name == onToOffAnimName)
        {
            PlaySwitchAnim(offAnimName);
        }
    }

    private void PlaySwitchAnim(string name)
    {
        
        if (_currSkeletonAnimation != null)
        {
            // Blanking the name first means the next assignment is always a change, so replaying
            // the same animation starts it afresh.
            _currSkeletonAnimation.AnimationName = string.Empty;

            if (name == onAnimName)
            {
                // Entering OnStill starts the auto-off countdown, and only OnStill loops.
                _autoOffTimeLeft = autoOffTimeLength;
                _currSkeletonAnimation.loop = true;
            }
            else
            {
                _currSkeletonAnimation.loop = false;
            }

            _currSkeletonAnimation.AnimationName = name;
            // Applying the new animation at once puts the new pose on screen this frame instead of
            // waiting for the component's next update.
            _currSkeletonAnimation.Update(0);
            _currSkeletonAnimation.LateUpdate();

        }
    }
}
