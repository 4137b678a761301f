using UnityEngine;

/// <summary>
/// The map's HUD in the Normal status: its buttons open the task list, the character list, the
/// social panel, or the next level's start box.
/// </summary>
public class MapUINormal : MapUIBase
{
    /// <summary>
    /// The level after the highest one passed; past the last opened level, the last one again.
    /// </summary>
    public static int GetPlayLevelID()
    {
        return Mathf.Min(GameManager.Instance.User.CurrMaxLevel + 1, LevelSetConfig.Current.MaxOpenedLevel);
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
