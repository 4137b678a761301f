using QuabeRex;

/// <summary>
/// Decides when the rating box pops up by itself: after a finished task, once C4 (who asks for
/// the rating) is met, for a player who has not rated yet.
/// </summary>
public class EvaluationBoxAutoShowChecker
{
    private const string RatingCharacterId = "C4";

    private bool _registered;

    public void Register()
    {
        if (_registered)
            return;
        _registered = true;
        EventManager.RegisterEvent<string>(TaskInfo.FinishTaskEvent, OnTaskFinished);
    }

    /// <summary>
    /// The rating box is C4's ("C4_UI_Rating_OneStar" in EvaluationBox): once the task that
    /// unlocks C4 is finished, any finished task triggers it (that one too).
    /// </summary>
    private void OnTaskFinished(string taskId)
    {
        UserModel user = GameManager.Instance.User;
        if (user == null)
            return;
        if (user.GetDataModel<CharacterInfoUserModel>().GetCharacterById(RatingCharacterId) != null)
            user.RateStatus.TriggerOnAnyTaskFinished = true;
        if (user.RateStatus.TriggerOnAnyTaskFinished && user.RateStatus.Times == 0)
            user.RateStatus.NeedPopUpBox = true;
    }

    /// <summary>
    /// Shows the rating box when one is pending; false when none is.
    /// </summary>
    public bool ShouldPopupBox()
    {
        UserModel user = GameManager.Instance.User;
        if (user == null || !user.RateStatus.NeedPopUpBox)
            return false;
        user.RateStatus.NeedPopUpBox = false;
        PopupPanelManager.Current.ShowEvaluationBox();
        return true;
    }
}
