using System.Collections.Generic;

/// <summary>
/// One tracked event: the action, the player's level, when it happened and its values in order.
/// </summary>
public class TrackItem
{
    public string action;
    public int level;
    public bool realTime;
    public long time;
    public string[] values;

    public Dictionary<string, object> ToDictionary()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict["action"] = action;
        dict["level"] = level;
        dict["realTime"] = realTime ? 1 : 0;
        dict["time"] = time;
        // Values go out as v1, v2 ... in the order given; a null value is sent as an empty string.
        for (int i = 0; i < values.Length; i++)
            dict["v" + (i + 1)] = values[i] ?? string.Empty;
        return dict;
    }
}
