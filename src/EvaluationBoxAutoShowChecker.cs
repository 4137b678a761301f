using QuabeRex;

/// <summary>
/// Decides when the rating box pops up by itself: after a finished task, for a player who lets a
/// finished task trigger it and has not rated yet.
/// </summary>
public class EvaluationBoxAutoShowChecker
{
    private bool _registered;

    public void Register()
    {
        if (_registered)
            return;
        _registered = true;
        EventManager.RegisterEvent<string>(TaskInfo.FinishTaskEvent, OnTaskFinished);
    }

    private void OnTaskFinished(string taskId)
    {
        UserModel user = GameManager.Instance.User;
        if (user != null && user.RateStatus.TriggerOnAnyTaskFinished && user.RateStatus.Times == 0)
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
