/*
 * Drives the map's fire balloon character: its Spine animation cycle and timed random speech
 * bubbles. Awake publishes the static instance and disables the skeleton, and each Update then
 * enables or disables it depending on overlays, loading and the current scene. A repeating action
 * started in Start shows a random line and hides it two seconds later. OnSpineAnimComplete chains
 * victory into ready and then into a looping still, with occasional leisure breaks. OnDestroy
 * stops the actions and clears the instance.
 */
using UnityEngine;
using Spine.Unity;
using QuabeRex.Utils;
using QuabeRex.Actions;
using Spine;


public class FireBalloon : MonoBehaviour
{
    public static FireBalloon instance;

    public SkeletonAnimation spine;

    public GameObject speakPoint;

    /// <summary>
    /// Starts false, so the first Update under visible conditions calls Resume and enables the
    /// skeleton.
    /// </summary>
    bool Playing;
    SpeechBubble _bubble;

    public string[] sBubbleContex;

    [Space]
    public string SpineName_StillSpineName = "still";
    public string SpineName_LeisureName = "leisure";
    public string SpineName_VictoryName = "victory";
    public string SpineName_ReadyName = "ready";

    /// <summary>
    /// Index of the last line spoken, used so consecutive lines differ, and -1 before the first
    /// line.
    /// </summary>
    private int _lastBundleIndex = -1;

    void AnimationState_OnComplete(TrackEntry obj)
    {

    }

    SpeechBubble bubble
    {
        get
        {
            if(_bubble == null)
            {
                _bubble = speakPoint.Bubble<SpeechBubble>();
            }
            return _bubble;
        }
    }

    void Awake()
    {
        instance = this;
        spine.CheckEnable(false);
    }

    void Start()
    {
        spine.AnimationState.Complete += OnSpineAnimComplete;

        // The 5 to 10 delay is drawn once here, so every cycle waits the same time. The hide step
        // runs even when the speak step returned early.
        gameObject.RepeatForever(
            new MTDelayTime(MTRandom.GetRandomInt(5, 10)),
            new MTCallFunc(() =>
            {
                if (!GameManager.Instance.IsActiveMapScene())
                    return;

                if (!Playing)
                    return;

                if (!gameObject.activeSelf)
                    return;
				
				if (CutsceneManager.Current == null || CutsceneManager.Current.Has(CutsceneStartType.Block))
					return;
				
                RandomSpeak();
            }),
            new MTDelayTime(2.0f),
            new MTCallFunc(() =>
            {
                HideSpeak();
            })
        );
    }

    void Update()
    {
        var targetActive = true;
        if (UIBoxOverlay.HasBox())
        {
            targetActive = false;
        }
        else if (LoadingTips.Instance != null && LoadingTips.Instance.isLoading)
        {
            targetActive = false;
        }
        else if (GameManager.Instance.CurrSceneType != SceneType.MapScene)
        {
            targetActive = false;
        }

        if (targetActive != Playing)
        {
            Playing = targetActive;
            if (Playing)
            {
                Resume();
            }
            else
            {
                Pause();
            }
        }
    }

    void OnDestroy()
    {
        gameObject.StopAllActions();
        instance = null;
    }

    public bool IsCanClick()
    {
        return !MapManager.Current.IsPause();
    }

    void Pause()
    {
        Playing = false;
        spine.enabled = false;
    }

    public void PlayVictoryAnim()
    {
        if (null == spine)
        {
            MTDebug.LogError("The spine is null!");
            return;
        }
        spine.loop = false;
        // Clearing the name first makes the setter restart the animation even when that name is
        // already playing.
        spine.AnimationName = null;
        spine.AnimationName = SpineName_VictoryName;
    }

    public void SetSpineSkin(string skinName)
    {
        if (null == spine)
        {
            MTDebug.LogError("The spine is null!");
            return;
        }
        spine.Skeleton.SetSkin(skinName);
    }

    /// <summary>
    /// 动画完成回掉 用于播放完成动作
    /// </summary>
    void OnSpineAnimComplete(TrackEntry trackEntry)
    {
        if (trackEntry.animation.Name == SpineName_VictoryName)
        {
            spine.loop = false;
            spine.AnimationName = null;
            spine.AnimationName = SpineName_ReadyName;
            return;
        }

        // Spine raises Complete at the end of every loop of the looping still, so each loop may
        // switch to leisure when the random value is 1.
        if (trackEntry.animation.Name == SpineName_StillSpineName)
        {
            int num = MTRandom.GetRandomInt(0, 1);
            if (num == 1)
            {
                spine.loop = false;
                spine.AnimationName = null;
                spine.AnimationName = SpineName_LeisureName;
            }
            return;
        }

        // Ready and leisure play once and then return to the looping still.
        if (trackEntry.animation.Name == SpineName_ReadyName || trackEntry.animation.Name == SpineName_LeisureName)
        {
            spine.loop = true;
            spine.AnimationName = null;
            spine.AnimationName = SpineName_StillSpineName;
            return;
        }
    }

    void RandomSpeak()
    {
        var newIdx = _lastBundleIndex;
        // With a single line the loop is skipped, and the first call's -1 is clamped to 0.
        while (newIdx == _lastBundleIndex && sBubbleContex.Length > 1)
        {
            newIdx = MTRandom.GetRandomInt(0, sBubbleContex.Length - 1);
        }
        if (newIdx < 0)
        {
            newIdx = 0;
        }
        _lastBundleIndex = newIdx;

        var key = sBubbleContex[_lastBundleIndex];
        bubble.Speak(0, LangConfig.Current.GetLangByKey(key));
    }

    void HideSpeak()
    {
        if (bubble != null)
        {
            bubble.Stop();
        }
    }

    void Resume()
    {
        Playing = true;
        spine.enabled = true;
    }
}
