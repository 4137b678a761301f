/*
 * Congratulation banner that slides down from above the screen, waits, then slides back up and
 * asks PopupPanelManager to hide it. The standard popup effects and sounds are switched off, so
 * the two curves do all the motion. A timer in Update, started when the slide-down ends, decides
 * when to slide up: on timeout or after a tap on the panel or overlay. Once the banner is hidden,
 * LevelController is notified.
 */
using UnityEngine;
using UnityEngine.UI;

public class CongratulationTip : PopupPanel
{
    const float BASIC_WAIT_DELAY = 0.2f;
    const float DEFAULT_WAIT_DELAY = 0.8f;

    bool isBgTouched    = false;
    float _waitDelay    = 0;

    CurveTemplate slideDown = null;
    CurveTemplate slideUp   = null;

    void InitCurve()
    {
        // Travel distance scales with the camera's orthographic size, e.g. size 5 gives 5 * 100 +
        // 250 = 750.
        float distance  = Camera.main.orthographicSize * 100 + 250;
        slideDown       = AssetUtility.CreateCurveTemplate("YunSlideDown");
        slideUp         = AssetUtility.CreateCurveTemplate("YunSlideUp");

        slideDown.info.duration = 0.85f;
        slideUp.info.duration   = 0.50f;
        
        slideDown.info.distanceY = distance;
        slideUp.info.distanceY   = distance;

        slideDown.target = mainContent;
        slideUp.target   = mainContent;

        slideDown.endCallBack = delegate
        {
            _waitDelay = BASIC_WAIT_DELAY + DEFAULT_WAIT_DELAY;
        };

        slideUp.endCallBack = delegate
        {
            PopupPanelManager.Current.HideCongratulationTip(this);
        };
    }

    protected override void Awake()
    {
        base.Awake();
        InitCurve();

        EventTriggerListener.Get(gameObject).onClick = OnPanelClick;

        // -1 keeps Update idle until the slide-down finishes and sets the real delay.
        _waitDelay = -1;
    }

    void OnPanelClick(GameObject obj)
    {
        isBgTouched = true;
    }

    public override void BoxOverlayClick()
    {
        isBgTouched = true;
    }

    protected override PopupEffectType GetEffectTypeByWayType(PopupPanelWayType showType)
    {
        return PopupEffectType.NONE;
    }

    protected override void PlayShowEffectSound(){}

    protected override void PlayHideEffectSound(){}


    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();
        slideDown.isExecute = true;
    }

    protected override void OnHideEffectDone()
    {
        base.OnHideEffectDone();
        LevelController.Current.OnHideCongratulationTip();
    }

    void Update()
    {
        if (_waitDelay > 0)
        {
            _waitDelay -= Time.deltaTime;

            // The timer starts at 1.0 s; for its first 0.2 s taps are not acted on, then the
            // slide-up starts on a tap or when the timer reaches 0. A tap made earlier stays
            // recorded and triggers as soon as this window opens.
            if (_waitDelay < DEFAULT_WAIT_DELAY)
            {
                if (_waitDelay <= 0 || isBgTouched)
                {
                    slideUp.isExecute = true;
                    // Resetting to -1 stops the slide-up from being started again.
                    _waitDelay = -1;
                }
            }
        }
    }
}
