/*
 * Holds the options a fish target search reads: whether to prioritise by remaining count, plus an
 * optional forced obstacle type and element type.
 */
using UnityEngine;
using System.Collections.Generic;
using QuabeRex.Utils;

public class FishTargetFinderConfig
{
    public bool priorityBasedOnRemainNum;
    public ObstacleType forcedObstacleType;
    public ElementType forcedElementType;

    public FishTargetFinderConfig()
    {

    }

    /// <summary>
    /// Keys missing from the JSON leave their field at the type's default value.
    /// </summary>
    public FishTargetFinderConfig(Dictionary<string, MTJSONObject> json)
    {
        if (json.ContainsKey("priorityBasedOnRemainNum"))
            priorityBasedOnRemainNum = json["priorityBasedOnRemainNum"].b;
        if (json.ContainsKey("forcedObstacleType"))
            forcedObstacleType = (ObstacleType)json["forcedObstacleType"].i;
        if (json.ContainsKey("forcedElementType"))
            forcedElementType = (ElementType)json["forcedElementType"].i;
    }

    public MTJSONObject GetJsonData()
    {
        MTJSONObject json = MTJSONObject.CreateDict();

        UpdateJsonData(json);

        return json;
    }

    /// <summary>
    /// Edits an existing JSON object in place. Normal and None count as "not forced", so their keys
    /// are removed rather than written, which lets a reload through the constructor restore the
    /// defaults.
    /// </summary>
    public void UpdateJsonData(MTJSONObject json)
    {
        json.Set("priorityBasedOnRemainNum", priorityBasedOnRemainNum);

        if(this.forcedObstacleType != ObstacleType.Normal)
            json.Set("forcedObstacleType", (int)this.forcedObstacleType);
        else
            json.Remove("forcedObstacleType");

        if (this.forcedElementType != ElementType.None)
            json.Set("forcedElementType", (int)this.forcedElementType);
        else
            json.Remove("forcedElementType");
    }
}
