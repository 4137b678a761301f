/*
 * Small map and board config types that read from JSON dictionaries, two of which also write back:
 * a level range for a background, an obstacle's type, hit points and color, and a nozzle's cell
 * and direction. Missing optional fields take fixed defaults.
 */
using System.Collections.Generic;
using QuabeRex.Utils;
using UnityEngine;
public struct LevelBgConfig
{
    public int id;
    public int startLv;
    public int endLv;
    public LevelBgConfig(int id, int start, int end)
    {
        this.id = id;
        this.startLv = start;
        this.endLv = end;
    }
    public LevelBgConfig(Dictionary<string, MTJSONObject> data)
    {
        // A struct constructor must assign every field, so all three start at 0 and stay 0 when
        // their key is missing.
        id = 0;
        startLv = 0;
        endLv = 0;
        if (data.ContainsKey("id"))
        {
            id = data["id"].i;
        }
        if (data.ContainsKey("startLv"))
        {
            startLv = data["startLv"].i;
        }
        if (data.ContainsKey("endLv"))
        {
            endLv = data["endLv"].i;
        }
    }
    /// <summary>
    /// Both bounds are inclusive: for the range 1 to 20, levels 1 and 20 are in it and 21 is not.
    /// </summary>
    public bool InCurrentZone(int lv)
    {
        if (lv >= startLv && lv <= endLv)
        {
            return true;
        }
        return false;
    }
}
public class ObstacleConfig
{
    public ObstacleType type;
    public int hp;
    /// <summary>
    /// Color of the obstacle( currently only blocker)
    /// </summary>
    public ElementColor color;

    public ObstacleConfig()
    {
        this.type = ObstacleType.None;
        this.color = ElementColor.None;
        this.hp = 0;
    }

    /// <summary>
    /// Leaves color at the enum's zero value.
    /// </summary>
    public ObstacleConfig(ObstacleType type, int hp)
    {
        this.type = type;
        this.hp = hp;
    }

    public ObstacleConfig(Dictionary<string, MTJSONObject> json)
    {
        this.type = (ObstacleType)json["type"].i;
        if (json.ContainsKey("hp"))
        {
            this.hp = json["hp"].i;
        }
        else
        {
            // A missing hp means 1, while the parameterless constructor uses 0.
            this.hp = 1;
        }

        if (json.ContainsKey("color"))
        {
            this.color = (ElementColor)json["color"].i;
        }
        else
        {
            this.color = ElementColor.None;
        }
    }

    public MTJSONObject GetJsonData()
    {
        // Writes all three fields even at their default values, so reading the result back
        // restores them.
        MTJSONObject jo = MTJSONObject.CreateDict();
        jo.Add("type", (int)this.type);
        jo.Add("hp", this.hp);
        jo.Add("color", (int)this.color);
        return jo;
    }
}


public class OutBubbleNozzleConfig
{
    public int row;
    public int col;
    public Vector2 direction;
    public OutBubbleNozzleConfig()
    {
        this.row = -1;
        this.col = -1;
        this.direction = Vector2.zero;
    }
    public OutBubbleNozzleConfig(int row, int col, Vector2 direction)
    {
        this.row = row;
        this.col = col;
        this.direction = direction;
    }

    public OutBubbleNozzleConfig(int row, int col, int direction)
    {
        this.row = row;
        this.col = col;
        this.direction = DirectionUtil.intToV2(direction);
    }

    public OutBubbleNozzleConfig(Dictionary<string, MTJSONObject> json)
    {
        this.row = json["row"].i;
        this.col = json["col"].i;
        // Direction is stored as an integer and converted to a Vector2 by DirectionUtil;
        // GetJsonData converts it back with v2ToInt.
        this.direction = DirectionUtil.intToV2(json["direction"].i);
    }

    public MTJSONObject GetJsonData()
    {
        MTJSONObject jo = MTJSONObject.CreateDict();
        jo.Add("row", this.row);
        jo.Add("col", this.col);
        jo.Add("direction", DirectionUtil.v2ToInt(this.direction));
        return jo;
    }
}
