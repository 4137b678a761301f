/// <summary>
/// Config checks run from the cheat panel.
/// </summary>
public static class CheckGameConfig
{
    /// <summary>
    /// Every map object with an area must name an area of AreaConfig, or its skin paths cannot be
    /// built. Logs each one that does not.
    /// </summary>
    public static void CheckAreaId()
    {
        int errors = 0;
        MapObjectConfig objects = MapObjectConfig.Current;
        foreach (string key in objects.GetItemKeys())
        {
            MapObjectItem item = objects.GetItem(key);
            if (!string.IsNullOrEmpty(item.areaId) && !AreaConfig.Current.itemDic.ContainsKey(item.areaId))
            {
                MTDebug.LogError("CheckGameConfig: object " + item.id + " has unknown area " + item.areaId);
                errors++;
            }
        }
        MTDebug.Log("CheckGameConfig.CheckAreaId: " + errors + " error(s)");
    }
}
