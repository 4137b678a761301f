/*
 * Holds the settings of one grid cell and converts them to and from the MTJSONObject dictionary
 * form. The JSON constructor fills each field from its key or from a fixed default. GetJsonData
 * writes a key only when the field differs from that default, so a saved cell reads back to the
 * same values. Sub-configurations such as conveyor or roadNode are separate objects that are null
 * when their key is absent, and each is written through its own GetJsonData. NozzleConfig is a
 * struct, so every cell has one, and its notNull flag marks whether it was present.
 */
using QuabeRex.Utils;
using System.Collections.Generic;
using UnityEngine;

public class CellConfig
{
    /// <summary>
    /// Shopping object type=2
    /// </summary>
    public AdditionConfig addition;

    /// <summary>
    /// 添加收集物 type=3
    /// </summary>
    public ElementConfig element;

    /// <summary>
    ///  障碍物 type=4
    /// </summary>
    public ObstacleConfig obstacle;

    /// <summary>
    /// 传送带 type=5
    /// </summary>
    public ConveyorConfig conveyor;

    /// <summary>
    /// 颜色毯 type=6
    /// </summary>
    public DyeRugConfig dyeRug;

    /// <summary>
    /// 道路节点 type=7
    /// </summary>
    public RoadNodeConfig roadNode;

    #region 物品,道路信息

    /// <summary>
    /// 井坑 type=0
    /// </summary>
    public bool isShaft;

    /// <summary>
    /// 传送器 0无 1无限 2需充能
    /// </summary>
    public int teleporterId;

    /// <summary>
    /// 充能传送器材料 type=1
    /// </summary>
    public bool isFill;

    /// <summary>
    /// 物品方向 
    /// </summary>
    public Vector2 direction;

    /// <summary>
    /// 格子可操作
    /// </summary>
    public bool enable;

    /// <summary>
    /// 迷宫出口 type独立
    /// </summary>
    public bool isExit;

    /// <summary>
    /// 井盖
    /// </summary>
    public bool hasJam;

    /// <summary>
    /// 0:无令牌            1:有令牌         大于 1:摄像头编号
    /// </summary>
    public int cameraTarget;

    /// <summary>
    /// 摄像头X轴偏移量
    /// </summary>
    public int cameraTargetOffset;

    /// <summary>
    /// 摄像头要移动到的Cell ID
    /// </summary>
    public int cameraMoveToId;

    /// <summary>
    /// 摄像头要限制的水位线
    /// </summary>
    public int cameraWaterLevel;

    public NozzleConfig nozzle;

    public CurtainConfig curtain;

    /// <summary>
    /// -1 means no generator. In the JSON constructor, the presence of a generatorId key also gives
    /// the cell a default direction.
    /// </summary>
    public int generatorId = -1;

    #endregion

    /// <summary>
    /// Unlike the JSON constructor, this creates an empty instance of every sub-configuration
    /// except nozzle and leaves enable false. As a result, GetJsonData writes all of those
    /// sub-objects, plus enable false, for a cell built here.
    /// </summary>
    public CellConfig()
    {
        addition = new AdditionConfig();
        element = new ElementConfig();
        obstacle = new ObstacleConfig();
        conveyor = new ConveyorConfig();
        dyeRug = new DyeRugConfig();
        roadNode = new RoadNodeConfig();
        curtain = new CurtainConfig();

        isShaft = false;
        isFill = false;
        direction = Vector2.zero;
        enable = false;
        generatorId = -1;  // 0为Normal, 1为Infinity , 2为Custom，-1为未定义
        teleporterId = 0;
        isExit = false;

        cameraTarget = 0;
        cameraTargetOffset = 0;
        cameraMoveToId = 0;
        cameraWaterLevel = -1;
    }

    /// <summary>
    /// Every key is optional, and a missing one gives the same default that GetJsonData leaves
    /// unwritten, except enable, which defaults to true here. A missing sub-configuration key
    /// leaves that field null, so callers must check before use.
    /// </summary>
    public CellConfig(Dictionary<string, MTJSONObject> json)
    {
        if (json.ContainsKey("addition"))
        {
            addition = new AdditionConfig(json["addition"].dict);
        }
        else
        {
            addition = null;
        }

        if (json.ContainsKey("element"))
        {
            element = new ElementConfig(json["element"].dict);
        }
        else
        {
            element = null;
        }

        if (json.ContainsKey("obstacle"))
        {
            obstacle = new ObstacleConfig(json["obstacle"].dict);
        }
        else
        {
            obstacle = null;
        }

        if (json.ContainsKey("isShaft"))
        {
            isShaft = json["isShaft"].b;
        }
        else
        {
            isShaft = false;
        }

        if (json.ContainsKey("teleId"))
        {
            teleporterId = json["teleId"].i;
        }
        else
        {
            teleporterId = 0;
        }

        if (json.ContainsKey("isFill"))
        {
            isFill = json["isFill"].b;
        }
        else
        {
            isFill = false;
        }
        if (json.ContainsKey("direction"))
        {
            direction = DirectionUtil.intToV2(json["direction"].i);
        }
        else
        {
            direction = Vector2.zero;
        }

        if (json.ContainsKey("enable"))
        {
            enable = json["enable"].b;
        }
        else
        {
            enable = true;
        }

        if (json.ContainsKey("generatorId"))
        {
            generatorId = json["generatorId"].i;
            // This runs after direction has been read. A generator cell with no direction key, or
            // with a stored zero direction, therefore ends up facing Vector2.down, and GetJsonData
            // later writes that direction out.
            if (direction == Vector2.zero) { direction = Vector2.down; }
        }
        else
        {
            generatorId = -1;
        }

        if (json.ContainsKey("isExit"))
        {
            isExit = json["isExit"].b;
        }
        else
        {
            isExit = false;
        }

        if (json.ContainsKey("Jam"))
        {
            hasJam = json["Jam"].b;
        }
        else
        {
            hasJam = false;
        }

        if (json.ContainsKey("cameraTarget"))
        {
            cameraTarget = json["cameraTarget"].i;
        }
        else
        {
            cameraTarget = 0;
        }

        if (json.ContainsKey("cameraMoveToId"))
        {
            cameraMoveToId = json["cameraMoveToId"].i;
        }
        else
        {
            cameraMoveToId = 0;
        }

        if (json.ContainsKey("cameraTargetOffset"))
        {
            cameraTargetOffset = json["cameraTargetOffset"].i;
        }
        else
        {
            cameraTargetOffset = 0;
        }

        if (json.ContainsKey("cameraWaterLevel"))
        {
            cameraWaterLevel = json["cameraWaterLevel"].i;
        }
        else
        {
            cameraWaterLevel = -1;
        }

        if (json.ContainsKey("conveyor"))
        {
            conveyor = new ConveyorConfig(json["conveyor"].dict);
        }
        else
        {
            conveyor = null;
        }

        if (json.ContainsKey("roadNode"))
        {
            roadNode = new RoadNodeConfig(json["roadNode"].dict);
        }
        else
        {
            roadNode = null;
        }

        if (json.ContainsKey("dyeRug"))
        {
            // dyeRug is stored as a bare integer rather than a nested object, and GetJsonData
            // writes back the integer cast of dyeRug.color.
            dyeRug = new DyeRugConfig(json["dyeRug"].i);
        }
        else
        {
            dyeRug = null;
        }

        // A missing or null nozzle entry still produces a NozzleConfig with notNull false, so this
        // field is set on every path.
        if (json.ContainsKey("nozzle") && json["nozzle"] != null)
            nozzle = new NozzleConfig(json["nozzle"].dict);
        else
            nozzle = new NozzleConfig(null);

        if (json.ContainsKey("curtain"))
        {
            curtain = new CurtainConfig(json["curtain"].dict);
        }
        else
        {
            curtain = null;
        }
    }

    /// <summary>
    /// Builds a dictionary containing only non-default fields: null sub-configs, false flags, a
    /// zero teleporterId, a zero direction and a generatorId of -1 are all left out. Reading the
    /// result back through the JSON constructor restores those defaults.
    /// </summary>
    public MTJSONObject GetJsonData()
    {
        MTJSONObject ret = MTJSONObject.CreateDict();
        if (addition != null)
        {
            ret.Add("addition", addition.GetJsonData());
        }
        if (element != null)
        {
            ret.Add("element", element.GetJsonData());
        }
        if (obstacle != null)
        {
            ret.Add("obstacle", obstacle.GetJsonData());
        }
        if (conveyor != null)
        {
            ret.Add("conveyor", conveyor.GetJsonData());
        }
        if (roadNode != null)
        {
            ret.Add("roadNode", roadNode.GetJsonData());
        }
        if (dyeRug != null)
        {
            ret.Add("dyeRug", (int)dyeRug.color);
        }
        if (curtain != null)
        {
            ret.Add("curtain", curtain.GetJsonData());
        }
        if (isShaft)
        {
            ret.Add("isShaft", true);
        }
        if (teleporterId > 0)
        {
            ret.Add("teleId", teleporterId);
        }
        if (isFill)
        {
            ret.Add("isFill", true);
        }
        // direction is written as an integer through DirectionUtil and skipped when zero, which
        // the reader restores as Vector2.zero.
        if (direction != Vector2.zero)
        {
            ret.Add("direction", DirectionUtil.v2ToInt(direction));
        }
        if (generatorId != -1)
        {
            ret.Add("generatorId", generatorId);
        }
        // Written only when at least one nozzle key was found on read.
        if (nozzle.notNull)
        {
            ret.Add("nozzle", nozzle.GetJsonData());
        }
        if (isExit)
        {
            ret.Add("isExit", isExit);
        }

        if (hasJam)
        {
            ret.Add("Jam", hasJam);
        }

        // The reader defaults a missing "enable" to true.
        if (!enable)
        {
            ret.Add("enable", enable);
        }

        if (cameraTarget > 0)
        {
            ret.Add("cameraTarget", cameraTarget);
            // cameraTargetOffset and cameraWaterLevel are written only when cameraTarget > 0.
            if (cameraTargetOffset > 0)
            {
                ret.Add("cameraTargetOffset", cameraTargetOffset);
            }
            if (cameraWaterLevel > -1)
            {
                ret.Add("cameraWaterLevel", cameraWaterLevel);
            }
        }

        if (cameraMoveToId > 0)
        {
            ret.Add("cameraMoveToId", cameraMoveToId);
        }

        // If no other key was written, enable true is added so the cell still serializes as a
        // non-empty object. Reading it back gives enable true either way.
        if (ret.dict.Count == 0 && enable)
        {
            ret.Add("enable", true);
        }

        return ret;
    }
}

/// <summary>
/// Nozzle settings stored inline in CellConfig. notNull records whether either key was found, and
/// CellConfig.GetJsonData uses it to decide whether to write the nozzle.
/// </summary>
public struct NozzleConfig
{
    public int position;
    public int direction;
    public bool notNull;

    /// <summary>
    /// A null dictionary, or one with neither position nor direction, leaves both values at 0 and
    /// notNull false.
    /// </summary>
    public NozzleConfig(Dictionary<string, MTJSONObject> jo)
    {
        notNull = false;
        position = direction = 0;
        if (jo != null && jo.ContainsKey("position"))
        {
            position = jo["position"].i;
            notNull = true;
        }

        if (jo != null && jo.ContainsKey("direction"))
        {
            direction = jo["direction"].i;
            notNull = true;
        }
    }

    /// <summary>
    /// Writes both keys even if only one was present in the source, so a nozzle read back from this
    /// output has both values set.
    /// </summary>
    public MTJSONObject GetJsonData()
    {
        MTJSONObject ret = MTJSONObject.CreateDict();
        ret.Add("position", position);
        ret.Add("direction", direction);
        return ret;
    }
}
