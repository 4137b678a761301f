/*
 * Drives a Spine caution marker on the home button. When the user has a new task, it waits 0.25 s,
 * plays the one-shot in animation for its full length, then loops still. Clicking clears the
 * new-task flag, plays out and sends HIDE_NEW_TASK_POPUP through ModelBinder.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using QuabeRex;

public class ButtonHome : MonoBehaviour
{
    private enum State
    {
        WaitingBeforeInAnimation,
        In,
        Still
    }

    public const string CAUSION_ANIM_IN = "in";
    public const string CAUSION_ANIM_STILL = "still";
    public const string CUASION_ANIM_OUT = "out";

    Button _button;
    public SkeletonGraphic caution;
    private float _waitBeforeInTime = 0.25f;
    private float _inAnimationTime;
    private State _state;

    void Awake()
    {
        _button = GetComponent<Button>();
    }

    void OnEnable()
    {
        caution.gameObject.SetActive(false);

        if(GameManager.Instance.User.NewTaskAvailable)
        {
            // Reset on every enable because Update counts it down; otherwise a second enable would
            // skip the wait.
            _waitBeforeInTime = 0.25f;
            _state = State.WaitingBeforeInAnimation;
        }
        else
        {
            _state = State.Still;
        }
    }

    void Update()
    {
        switch(_state)
        {
            case State.WaitingBeforeInAnimation:
            {
                _waitBeforeInTime -= Time.deltaTime;

                if(_waitBeforeInTime < 0)
                {
                    _state = State.In;
                    caution.gameObject.SetActive(true);
                    caution.AnimationState.SetAnimation(0, CAUSION_ANIM_IN, false);
                    // The length is read from track 0 right after setting it, so the In state
                    // lasts exactly one play of the clip.
                    _inAnimationTime = caution.AnimationState.GetCurrent(0).Animation.Duration;
                }

                break;
            }
            case State.In:
            {
                _inAnimationTime -= Time.deltaTime;

                if(_inAnimationTime < 0)
                {
                    _state = State.Still;
                    caution.AnimationState.SetAnimation(0, CAUSION_ANIM_STILL, true);
                }

                break;
            }
            case State.Still:
            {
                break;
            }
        }
    }

    public void OnClick()
    {
        // Once the flag is cleared, further clicks do nothing.
        if(GameManager.Instance.User.NewTaskAvailable)
        {
            GameManager.Instance.User.NewTaskAvailable = false;
            caution.AnimationState.SetAnimation(0, CUASION_ANIM_OUT, false);

            ModelBinder<string>.Invoke("HIDE_NEW_TASK_POPUP");
        }
    }
}
