using UnityEngine;

/// <summary>
/// The map's HUD in the Normal status: its buttons open the task list, the character list, the
/// social panel, or the next level's start box.
/// </summary>
public class MapUINormal : MapUIBase
{
    /// <summary>
    /// The level after the highest one passed.
    /// </summary>
    public static int GetPlayLevelID()
    {
        return GameManager.Instance.User.CurrMaxLevel + 1;
    }

    public void OnPlayClick()
    {
        PopupPanelManager.Current.ShowStartBox(GetPlayLevelID(), PopupPanelWayType.Normal, ShowStartBoxReason.fromMapButton);
    }

    public void OnHomeClick()
    {
        Hide(HopEnvStatus.Task, string.Empty, CutsceneStartType.None);
    }

    public void OnCharacterInfoClick()
    {
        Hide(HopEnvStatus.CharacterInfo, string.Empty, CutsceneStartType.None);
    }

    public void OnSocialClick()
    {
        Hide(HopEnvStatus.Social, string.Empty, CutsceneStartType.None);
    }
}
