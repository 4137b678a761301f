/*
 * Holds a road node's entry and exit sides, read once from JSON into readonly fields and written
 * back by GetJsonData. A missing key gives None; the parameterless constructor leaves both at the
 * enum's zero value.
 */
using System.Collections.Generic;
using QuabeRex.Utils;

public class RoadNodeConfig
{
    public readonly RoadNodeModel.NextRoadNodeDirection entrySide;
    public readonly RoadNodeModel.NextRoadNodeDirection exitSide;

    public RoadNodeConfig()
    {
    }

    public RoadNodeConfig(Dictionary<string, MTJSONObject> json)
    {
        if (json.ContainsKey("entrySide"))
        {
            this.entrySide = (RoadNodeModel.NextRoadNodeDirection)json["entrySide"].i;
        }
        else
        {
            this.entrySide = RoadNodeModel.NextRoadNodeDirection.None;
        }
        if (json.ContainsKey("exitSide"))
        {
            this.exitSide = (RoadNodeModel.NextRoadNodeDirection)json["exitSide"].i;
        }
        else
        {
            this.exitSide = RoadNodeModel.NextRoadNodeDirection.None;
        }
    }

    public MTJSONObject GetJsonData()
    {
        MTJSONObject jo = MTJSONObject.CreateDict();
        // Keys are read back by name, so their write order does not matter.
        jo.Add("exitSide", (int)this.exitSide);
        jo.Add("entrySide", (int)this.entrySide);
        return jo;
    }
}
