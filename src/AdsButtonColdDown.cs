/*
 * A reward-video button with a cooldown between uses, shown as a small state machine. A visibility
 * check moves it to Normal, to ColdDown when the only failing check is the cooldown, or to
 * Invisible otherwise. While in ColdDown, LateUpdate shows the remaining time each frame and
 * checks visibility again once the time has passed. Subclasses supply the reset timestamp through
 * NextResetTime.
 */
using QuabeRex.Utils;
using UnityEngine.UI;
using UnityEngine;

public abstract class AdsButtonColdDown : AdsButton
{
    protected enum State
    {
        None,
        Normal,
        Invisible,
        ColdDown,
    }

    [SerializeField]
    Text _coldDownText;
    [SerializeField]
    GameObject _text;
    /// <summary>
    /// Starts as None until Awake sets Normal, so the first SetState call always takes effect.
    /// </summary>
    protected State _state;

    protected abstract int NextResetTime();

    protected override void Awake()
    {
        base.Awake();
        _state = State.Normal;
        _coldDownText.gameObject.SetActive(false);
        _text.SetActive(true);
        _button.interactable = true;
    }

    public override void ShowOver(bool succ)
    {
        base.ShowOver(succ);
        if (succ)
        {
            // After a successful video the button stays disabled until a later cooldown state
            // change enables it again.
            _button.interactable = false;
        }
    }

    void OnEnable()
    {
        // Each activation checks visibility and sends a tracking event.
        CheckVisibleAndSetActive();
    }

    void LateUpdate()
    {
        switch (_state)
        {
            case State.ColdDown:
                // Seconds left until the reset time, measured against the local timer.
                double countDown = NextResetTime() - Timmer.localTimeStamp;
                if (countDown >= 0)
                {
                    // Zero is still displayed. CheckColdDown needs a strictly positive value, so
                    // the state is checked again the frame after the time goes negative.
                    _coldDownText.text = StringUtil.FormatTime((int)countDown);
                }
                else
                {
                    // Visibility is re-evaluated, and the state follows its result.
                    CheckVisibleAndSetActive();
                }
                break;
        }
    }

    void SetState(State s)
    {
        // Repeating the current state (other than Invisible) does nothing, so re-applying Normal
        // does not re-enable a button disabled after playback.
        if (_state == s && s != State.Invisible)
        {
            return;
        }
        _state = s;
        switch(_state)
        {
            case State.ColdDown:
                _coldDownText.gameObject.SetActive(true);
                _text.SetActive(false);
                _button.interactable = false;
                break;
            case State.Invisible:
                gameObject.SetActive(false);
                break;
            case State.Normal:
                _coldDownText.gameObject.SetActive(false);
                _text.SetActive(true);
                _button.interactable = true;
                break;
        }
    }

    protected override bool CheckColdDown()
    {
        // Hides the button while the reset time is still in the future. Unlike the base method,
        // the cooldown case here leads to a state change instead of a plain hide.
        return NextResetTime() - Timmer.localTimeStamp > 0;
    }

    public override void CheckVisibleAndSetActive(bool sendTrack = true)
    {
        bool visible = CheckVisible();
        if(visible)
        {
            SetState(State.Normal);
        }
        else
        {
            // Only the Countdown reason keeps the button on screen, in the non-interactive timer
            // state. Every other reason deactivates it.
            if(hideReason == VideoAdsTrackHideEntryReason.Countdown)
            {
                SetState(State.ColdDown);
            }
            else
            {
                SetState(State.Invisible);
            }
        }
        if (sendTrack)
        {
            if (visible)
            {
                Tracker.Instance.TrackVideoAds(VideoAdsTrackAction.ShowEntry, GetTrackSource(), GetAward(), hideReason);
            }
            else
            {
                Tracker.Instance.TrackVideoAds(VideoAdsTrackAction.HideEntry, GetTrackSource(), GetAward(), hideReason);
            }
        }
    }
}
