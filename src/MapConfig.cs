/*
 * Reads the main zone list and derives the highest zone id, highest end level and lowest start
 * level. Example: zones 1 (levels 1–20) and 2 (21–40) give maxZone 2, startLevelId 1 and
 * endLevelId 40; an empty list leaves all three at 0.
 */
using System;
using System.Collections.Generic;
using QuabeRex.Utils;

public class MapConfig
{
    public List<ZoneConfig> mainZones;  //主线地图
    public int maxZone;
    public int startLevelId;
    public int endLevelId;

    public MapConfig()
    {
        mainZones = new List<ZoneConfig>();
    }

    public MapConfig(Dictionary<string, MTJSONObject> jo)
    {
        mainZones = new List<ZoneConfig>();

        var mainList = jo["main"].list;
        var size = mainList.Count;
        for (var i = 0; i < size; i++)
        {
            ZoneConfig zone = new ZoneConfig(mainList[i].dict);
            mainZones.Add(zone);
            maxZone = Math.Max(maxZone, zone.id);
            endLevelId = Math.Max(endLevelId, zone.endLevel);
            startLevelId = i == 0 ? zone.startLevel : Math.Min(startLevelId, zone.startLevel);
        }
    }
}
