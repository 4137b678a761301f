public class MapUIVisit : MapUIBase
{
    public static string ActiveUpdateEvent = "MapUIVisitActiveUpdate";
    public static string FoundUnlockSkinEvent = "MapUIVisitFoundUnlockSkin";
}
