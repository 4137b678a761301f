/*
 * Stores a single ElementColor, built from a JSON "color" integer, a raw index, or None by
 * default, and writes it back as an integer.
 */
using UnityEngine;
using System.Collections.Generic;
using QuabeRex.Utils;

public class DyeRugConfig
{
    public ElementColor color;

    public DyeRugConfig()
    {
        this.color = ElementColor.None;
    }

    public DyeRugConfig(Dictionary<string, MTJSONObject> json)
    {
        color = (ElementColor)json["color"].i;
    }

    public DyeRugConfig(int colorIndex)
    {
        this.color = (ElementColor)colorIndex;
    }

    public MTJSONObject GetJsonData()
    {
        MTJSONObject json = MTJSONObject.CreateDict();

        json.Add("color", (int)color);

        return json;
    }
}
