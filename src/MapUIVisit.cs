using QuabeRex;

/// <summary>
/// The visit's panel (its Back button ends the visit). Its markers follow ActiveUpdateEvent: true when the panel
/// shows, false when it goes; a marker tapped on a skin that the visited map shows and the player lacks sends
/// FoundUnlockSkinEvent, which unlocks that style for the player.
/// </summary>
public class MapUIVisit : MapUIBase
{
    public static string ActiveUpdateEvent = "MapUIVisitActiveUpdate";
    public static string FoundUnlockSkinEvent = "MapUIVisitFoundUnlockSkin";

    protected override void Awake()
    {
        base.Awake();
        EventManager.RegisterEvent<string>(FoundUnlockSkinEvent, OnFoundUnlockSkin);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.UnregisterEvent<string>(FoundUnlockSkinEvent, OnFoundUnlockSkin);
    }

    public override void Show()
    {
        base.Show();
        EventManager.ExecuteEvent(ActiveUpdateEvent, true);
    }

    public override void OnHopEnvStatusChanged(HopEnvStatus status)
    {
        bool wasActive = IsActive();
        base.OnHopEnvStatusChanged(status);
        if (wasActive && !IsActive())
            EventManager.ExecuteEvent(ActiveUpdateEvent, false);
    }

    private void OnFoundUnlockSkin(string id)
    {
        UserModel visited = MapManager.Current.User;
        UserModel user = GameManager.Instance.User;
        if (user.GetSkinStatus(id).UnlockSkin(visited.GetSkinStatus(id).CurrSkin, TrackGotSource.OnLine, true))
        {
            UnitySocial.Instance.TryGotVisitUnlockSkinAchievement(id);
            GameManager.Instance.MarkUserDataSyncIsDirty();
        }
        visited.UpdateNoticeSkin(user);
    }
}
