/*
 * Shows a feedback form after a rating. On show, the input block slides to _endHolder, evaluation
 * step 0 is tracked, and the field is focused once the show effect ends. OnConfirm closes the box
 * and sends non-empty text, with the rating data, to the game server. It raises a flag, and
 * OnHideEffectDone turns that flag into a success alert.
 */
using QuabeRex;
using QuabeRex.Actions;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using QuabeRex.Purchase;

public class RatingGameFeedbackBox : PopupPanel 
{
    [SerializeField]
    public InputField _input;
    // 位置移动到的位置
    [SerializeField]
    public Transform _endHolder;
    // 输入框缩小的位置
    [SerializeField] 
    public GameObject _inputContent;

    /// <summary>
    /// Holds the running move action and is cleared by its own final callback.
    /// </summary>
    private MTActionState _action;

    private bool _tellUserSendSucc;

    /// <summary>
    /// Static, so it is shared by every instance and read when OnConfirm runs.
    /// </summary>
    public static int ratingStars;

    protected override void OnShowEffectStart()
    {
        // Moves the input block to _endHolder's local position over 0.3 seconds.
        _action = _inputContent.RunActions(new MTMoveTo(0.3f, _endHolder.localPosition, false), new MTCallFunc(delegate
        {
            _action = null;
        }));

        base.OnShowEffectStart();

        Tracker.Instance.TrackEvaluation(0);
    }

    private IEnumerator CheckFocused()
    {
        while(true)
        {
            if(!_input.isFocused)
            {
                _input.ActivateInputField();
            }
            yield return null;
        }
    }

    public override bool CanEscape()
    {
        if (!base.CanEscape())
        {
            return false;
        }

        OnClose();

        return true;
    }

    public void OnClose()
    {
        PopupPanelManager.Current.HideRatingGameFeedbackBox(this);
    }

    protected override void OnShowEffectDone()
    {
        base.OnShowEffectDone();

        // Focuses the field only once the show effect is done, so typing starts after the slide.
        _input.ActivateInputField();
    }

    public void OnConfirm()
    {        
        // The text is read before OnClose so the typed value is kept.
        string inputContent = _input.text;

        OnClose();

        if(!string.IsNullOrEmpty(inputContent))
        {
            // Reports the level as CurrMaxLevel + 1, with the static star count and the comment
            // text.
            GameServerHelper.Instance.Rating(GameManager.Instance.User.CurrMaxLevel + 1, ratingStars, inputContent, QuabeRex.Singleton<GameManager>.Instance.User.taskLastAndNewState.lastCompleteTaskNotNull);
            _tellUserSendSucc = true;
        }
    }

    protected override void OnHideEffectDone()
    {
        base.OnHideEffectDone();

        // The flag is reset so one send shows one alert.
        if(_tellUserSendSucc)
        {
            _tellUserSendSucc = false;

            string content = LangConfig.Current.GetLangByKey("Rating.ratingsendSucc");

            AlertInfo info = new AlertInfo();
            info.content = content;
            PopupPanelManager.Current.ShowAlert(PopupPanelType.Alert_RatingSendSucc, info, AlertType.OK);
        }
    }
}
