/*
 * Describes one collectible placed on a level grid: its type, facing, anchor row and column, size
 * in rows and columns, and occurrence setting. It converts to and from the MTJSONObject dictionary
 * form. It also supplies the size-normalized key that CollectRandomConfig uses to count
 * collectibles of the same kind regardless of orientation.
 */
using QuabeRex.Utils;
using System.Collections.Generic;
using UnityEngine;

public class CollectionConfig
{
    /// <summary>
    /// 收集物类型
    /// </summary>
    public CollectionType type;

    /// <summary>
    /// 物品方向
    /// </summary>
    public Vector2 dir;

    /// <summary>
    /// 物品放置的行
    /// </summary>
    public int row;

    /// <summary>
    /// 物品放置的列
    /// </summary>
    public int col;

    /// <summary>
    /// 物品所占用的行数
    /// </summary>
    public int rowSpan;

    /// <summary>
    /// 物品所占用的列数
    /// </summary>
    public int colSpan;

    /// <summary>
    /// 物品是否可选
    /// </summary>
    public OccurrenceType occurrence;

    public CollectionConfig()
    {
        type = CollectionType.None;
        dir = Vector2.up;
        row = 0;
        col = 0;
        rowSpan = 0;
        colSpan = 0;
        occurrence = OccurrenceType.Possible;
    }

    public CollectionConfig(CollectionType type, Vector2 curDir, int row, int col, int rowSpan, int colSpan, OccurrenceType occurrence)
    {
        this.type = type;
        this.dir = curDir;
        this.row = row;
        this.col = col;
        this.rowSpan = rowSpan;
        this.colSpan = colSpan;
        this.occurrence = occurrence;
    }

    /// <summary>
    /// type, direction, rowSpan and colSpan are required keys. row and col are read from JSON only
    /// when the caller passes -1, so a caller that already knows the position overrides the stored
    /// one. occurrence falls back to Possible when absent.
    /// </summary>
    public CollectionConfig(Dictionary<string, MTJSONObject> json, int row = -1, int col = -1)
    {
        type = (CollectionType)json["type"].i;
        dir = DirectionUtil.intToV2(json["direction"].i);
        this.row = (row == -1 ? json["row"].i : row);
        this.col = (col == -1 ? json["col"].i : col);
        rowSpan = json["rowSpan"].i;
        colSpan = json["colSpan"].i;
        if (json.ContainsKey("occurrence"))
            occurrence = (OccurrenceType)json["occurrence"].i;
        else
            occurrence = OccurrenceType.Possible;
    }

    public static string GetKeyByTypeAndSpan(CollectionConfig config)
    {
        return GetKeyByTypeAndSpan(config.type, config.rowSpan, config.colSpan);
    }

    /// <summary>
    /// Puts the larger span first so orientation does not change the key: (Bear, 1, 3) and (Bear,
    /// 3, 1) both give Bear_3_1.
    /// </summary>
    public static string GetKeyByTypeAndSpan(CollectionType type_, int rowSpan_, int colSpan_)
    {
        int rowSpan = Mathf.Max(rowSpan_, colSpan_);
        int colSpan = Mathf.Min(rowSpan_, colSpan_);
        return type_.ToString() + "_" + rowSpan + "_" + colSpan;
    }

    /// <summary>
    /// Writes every field unconditionally, so the JSON constructor always finds the keys it
    /// requires.
    /// </summary>
    public MTJSONObject GetJsonData()
    {
        MTJSONObject ret = MTJSONObject.CreateDict();
        ret.Add("type", (int)type);
        ret.Add("direction", DirectionUtil.v2ToInt(dir));
        ret.Add("row", row);
        ret.Add("col", col);
        ret.Add("rowSpan", rowSpan);
        ret.Add("colSpan", colSpan);
        ret.Add("occurrence", occurrence);
        return ret;
    }
}
