/*
 * Plain data for a zone (its id, name, starting and ending level), read from a JSON dictionary.
 */
using System.Collections.Generic;
using QuabeRex.Utils;

public class ZoneConfig {
    public int id;
    public string name;
    public int startLevel;
    public int endLevel;

    public ZoneConfig () {
    }

    /// <summary>
    /// All four keys are read without checks and must be present.
    /// </summary>
    public ZoneConfig (Dictionary<string, MTJSONObject> jo) {
        id = jo["id"].i;
        name = jo["name"].s;
        startLevel = jo["start"].i;
        endLevel = jo["end"].i;
    }
}
