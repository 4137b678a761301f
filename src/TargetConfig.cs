/*
 * Describes a level goal or item spec as item type, subtype, count and color. Parse reads either
 * the current format, keyed by "type", or a legacy format. In the legacy format the item kind is
 * given by which of "element", "addition", "obstacle", "collection" or "Jam" is present, and the
 * count comes from "weight". Saving always writes the current format, and GetResourceURL turns the
 * spec into a resource name.
 */
using System.Collections.Generic;
using QuabeRex.Utils;

public class TargetConfig
{
    public ItemType type;
    public int subType;
    public int num;
    public ElementColor color;

    public TargetConfig()
    {
        Reset();
    }

    /// <summary>
    /// Copies all four fields from another config.
    /// </summary>
    public TargetConfig(TargetConfig config)
    {
        type = config.type;
        subType = config.subType;
        num = config.num;
        color = config.color;
    }

    public TargetConfig(ItemType type, int subType, int num, ElementColor color = ElementColor.None)
    {
        this.type = type;
        this.subType = subType;
        this.num = num;
        this.color = color;
    }

    public TargetConfig(MTJSONObject json)
    {
        Parse(json, this);
    }

    /// <summary>
    /// When an existing config is passed, it is reset and refilled in place, which is how the JSON
    /// constructor uses it; otherwise a new one is created.
    /// </summary>
    public static TargetConfig Parse(MTJSONObject json, TargetConfig config = null)
    {
        if (config == null)
        {
            config = new TargetConfig();
        } else
        {
            config.Reset();
        }
        if (json["type"] != null)
        {  //有type是新版配置
            // In the current format, a missing subType, color or num defaults to 0.
            config.type = (ItemType)json["type"].i;
            config.subType = json.GetInt("subType", 0);
            config.color = (ElementColor)json.GetInt("color", 0);
            config.num = json.GetInt("num", 0);
        }
        else
        { // 老版配置
            if (json["element"] != null)
            {
                var eConf = json["element"].dict;
                // A legacy element flagged as bubble is stored as the Bubble obstacle, not as an
                // element.
                if (eConf.ContainsKey("bubble") && eConf["bubble"].b)
                {
                    config.type = ItemType.Obstacle;
                    config.subType = (int)ObstacleType.Bubble;
                }
                else
                {
                    config.type = ItemType.Element;
                    // Legacy element, addition, obstacle and collection sections are read without
                    // key checks, so they must carry "type", and elements must also carry "color".
                    config.subType = eConf["type"].i;
                    config.color = (ElementColor)eConf["color"].i;
                }
            }
            else if (json["addition"] != null)
            {
                config.type = ItemType.Addition;
                var eConf = json["addition"].dict;
                config.subType = eConf["type"].i;
            }
            else if (json["obstacle"] != null)
            {
                config.type = ItemType.Obstacle;
                var oConf = json["obstacle"].dict;
                config.subType = oConf["type"].i;
            }
            else if (json["collection"] != null)
            {
                config.type = ItemType.Collection;
                var cConf = json["collection"].dict;
                config.subType = cConf["type"].i;
            } 
            else if (json["Jam"] != null) 
            {
				// Jam carries no subtype; if none of the legacy keys is found, the type stays
				// None.
				config.type = ItemType.Jam;
            }
            // The legacy count comes from "weight", or 0 if it is missing.
            config.num = json.GetInt("weight", 0);
        }
        return config;
    }

    public void Reset()
    {
        type = ItemType.None;
        subType = 0;
        color = ElementColor.None;
        num = 0;
    }

    #region JsonIO
    public MTJSONObject GetJsonData()
    {
        var result = MTJSONObject.CreateDict();
        UpdateJsonDate(result);
        return result;
    }

    public void UpdateJsonDate(MTJSONObject json)
    {
        json.Set("type", (int)this.type);
        json.Set("subType", this.subType);
        json.Set("color", (int)this.color);
        // A count of 0 or less removes "num", which Parse reads back as 0.
        if (num > 0)
        {
            json.Set("num", num);
        }
        else
        {
            json.Remove("num");
        }
    }
    #endregion

    public string GetResourceURL()
    {

        string url = string.Empty;
        // Colored element kinds append the numeric color: a Brick with color 3 gives "brick3" and
        // a Gift gives "Gift_3". Other elements use their enum member name.
        if (type == ItemType.Element)
        {
            if (subType == (int)ElementType.Brick)
                url = "brick" + (int)color;
            else if (subType == (int)ElementType.Brick_Marked)
                url = "brick_marked";
            else if (subType == (int)ElementType.FlyMob)
                url = "FlyMob" + (int)color;
            else if (subType == (int)ElementType.Gift)
                url = "Gift_" + (int)color;
            else if (subType == (int)ElementType.Cake)
                url = "Cake";
            else
                url = ((ElementType)subType).ToString();
        }
        else if (type == ItemType.Addition)
        {
            // Additions and obstacles use their enum member name.
            url = ((AdditionType)subType).ToString();
        }
        else if (type == ItemType.Obstacle)
        {
            url = ((ObstacleType)subType).ToString();
        }
        else if (type == ItemType.Collection)
        {
            // Collections other than mice and antique all map to "Toy".
            if (subType == (int)CollectionType.Collection_Mice)
                url = "Mice";
            else if (subType == (int)CollectionType.Collection_Antique)
                url = "Antique";
            else
                url = "Toy";
        }
        else if (type == ItemType.Jam)
        {
            url = ItemType.Jam.ToString();
        }
        // Types not handled above, including None, yield an empty string.
        return url;
    }
}
