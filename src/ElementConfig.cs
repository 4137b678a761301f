/*
 * Turns one element entry of a level between its key map and the fields below. The dictionary
 * constructor fills present keys over the defaults, and GetJsonData writes type plus each field
 * that differs from its default, so most entries read back unchanged.
 */
using System.Collections.Generic;
using QuabeRex.Utils;

/// <summary>
/// An element as a level file gives it. Only "type" is required; missing keys take the defaults
/// of the parameterless constructor, and GetJsonData leaves default values out.
/// </summary>
public class ElementConfig
{
    public ElementType type;
    public int subType;
    public ElementColor color;
    public int hp;
    public int rowSpan;
    public int colSpan;
    public Direction direction;
    public ElementColor targetColor;
    public int targetNum;
    public int colorGroupId;

    /// <summary>
    /// These defaults (hp 1, one-by-one spans, the rest zero or None) decide both what an absent
    /// key means when reading and which fields GetJsonData omits; changing one changes both.
    /// </summary>
    public ElementConfig()
    {
        type = ElementType.None;
        subType = 0;
        color = ElementColor.None;
        hp = 1;
        rowSpan = 1;
        colSpan = 1;
        direction = Direction.None;
        targetColor = ElementColor.None;
        targetNum = 0;
        colorGroupId = 0;
    }

    /// <summary>
    /// Chains to the parameterless constructor, so spans, direction and the target fields keep
    /// their defaults.
    /// </summary>
    public ElementConfig(ElementType type, ElementColor color, int hp, int subType)
        : this()
    {
        this.type = type;
        this.color = color;
        this.hp = hp;
        this.subType = subType;
    }

    public ElementConfig(Dictionary<string, MTJSONObject> json)
        : this()
    {
        // type has no fallback: a map without it makes the indexer throw KeyNotFoundException.
        type = (ElementType)json["type"].i;
        if (json.ContainsKey("subType"))
        {
            subType = json["subType"].i;
        }
        if (json.ContainsKey("color"))
        {
            color = (ElementColor)json["color"].i;
        }
        if (json.ContainsKey("hp"))
        {
            hp = json["hp"].i;
        }
        if (json.ContainsKey("rowSpan"))
        {
            rowSpan = json["rowSpan"].i;
        }
        if (json.ContainsKey("colSpan"))
        {
            colSpan = json["colSpan"].i;
        }
        if (json.ContainsKey("direction"))
        {
            direction = (Direction)json["direction"].i;
        }
        if (json.ContainsKey("targetColor"))
        {
            targetColor = (ElementColor)json["targetColor"].i;
        }
        if (json.ContainsKey("targetNum"))
        {
            targetNum = json["targetNum"].i;
        }
        if (json.ContainsKey("colorGroupId"))
        {
            colorGroupId = json["colorGroupId"].i;
        }
    }

    public MTJSONObject GetJsonData()
    {
        MTJSONObject jo = MTJSONObject.CreateDict();
        // type is always written, since the reader requires it.
        jo.Add("type", (int)type);
        if (subType != 0)
        {
            jo.Add("subType", subType);
        }
        if (color != ElementColor.None)
        {
            jo.Add("color", (int)color);
        }
        // E.g. hp 3 is written as "hp": 3, while hp 1 is left out.
        if (hp != 1)
        {
            jo.Add("hp", hp);
        }
        if (rowSpan != 1)
        {
            jo.Add("rowSpan", rowSpan);
        }
        if (colSpan != 1)
        {
            jo.Add("colSpan", colSpan);
        }
        if (direction != Direction.None)
        {
            jo.Add("direction", (int)direction);
        }
        // targetNum is written only with a targetColor. A targetColor of None with targetNum 3
        // writes neither, and the entry reads back with targetNum 0.
        if (targetColor != ElementColor.None)
        {
            jo.Add("targetColor", (int)targetColor);
            jo.Add("targetNum", targetNum);
        }
        if (colorGroupId != 0)
        {
            jo.Add("colorGroupId", colorGroupId);
        }
        return jo;
    }
}
