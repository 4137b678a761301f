/*
 * Reads a map's id and first and last level ids from a parsed JSON dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Utils;

public class MapModel {
    //地图属性
    public int id;
    public int startID;
    public int endID;
    public int nodesCount;
    public int currentLV;

    public MapModel(Dictionary<string, MTJSONObject> conf) {
        this.id = conf ["id"].i;
        this.startID = conf ["start"].i;
        this.endID = conf ["end"].i;
        // The range is inclusive, so start 1 and end 20 give 20 nodes.
        this.nodesCount = this.endID - this.startID + 1;
        InitNodes( conf ["nodes"].list );
    }

    public static MapModel Instance { get; private set; }

    // 初始化节点状态
    private void InitNodes(List<MTJSONObject> nodeList) {
    }
}
