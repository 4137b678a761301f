/*
 * Holds a conveyor cell's entry and exit directions and the tele ids at each end, and converts
 * them to and from the MTJSONObject dictionary form used by CellConfig.
 */
using System.Collections.Generic;
using QuabeRex.Utils;
using UnityEngine;

public class ConveyorConfig
{
    /// <summary>
    /// 出口方向
    /// </summary>
    public Vector2 outDirection;

    /// <summary>
    /// 入口方向
    /// </summary>
    public Vector2 inDirection;

    /// <summary>
    /// in 0无 1无限 2需充能
    /// </summary>
    public int teleInId;

    /// <summary>
    /// out 0无 1无限 2需充能
    /// </summary>
    public int teleOutId;

    public ConveyorConfig()
    {
        outDirection = Vector2.zero;
        inDirection = Vector2.zero;
        teleInId = 0;
        teleOutId = 0;
    }

    /// <summary>
    /// Both direction keys are required; the tele ids default to 0 when absent.
    /// </summary>
    public ConveyorConfig(Dictionary<string, MTJSONObject> json)
    {
        outDirection = DirectionUtil.intToV2(json["outDirection"].i);
        inDirection = DirectionUtil.intToV2(json["inDirection"].i);
        if (json.ContainsKey("teleInId"))
        {
            teleInId = json["teleInId"].i;
        }
        else
        {
            teleInId = 0;
        }

        if (json.ContainsKey("teleOutId"))
        {
            teleOutId = json["teleOutId"].i;
        }
        else
        {
            teleOutId = 0;
        }
    }

    /// <summary>
    /// Writes all four keys, including zero ids, so the output always contains the keys the JSON
    /// constructor requires.
    /// </summary>
    public MTJSONObject GetJsonData()
    {
        MTJSONObject ret = MTJSONObject.CreateDict();
        ret.Add("outDirection", DirectionUtil.v2ToInt(outDirection));
        ret.Add("inDirection", DirectionUtil.v2ToInt(inDirection));
        ret.Add("teleInId", teleInId);
        ret.Add("teleOutId", teleOutId);
        return ret;
    }
}
