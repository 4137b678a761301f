/*
 * Serializable record of one grid round: a flat ulong state array, collection, target and
 * swappable-cell lists, a round id and a time value.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class GridStateItem
{
    /// 状态数组
    public ulong[] State = new ulong[MAX_ROW * MAX_COL];

    /// 编辑器中要收集的物体
    public List<CollectionItem> collection = new List<CollectionItem>();

    /// 编辑器中的目标
    public List<TargetItem> targets = new List<TargetItem>();

    /// 编辑器中可交换的网格
    public List<KeyValuePair<int, int>> swapable = new List<KeyValuePair<int, int>>();

    /// <summary>
    /// 回合id
    /// </summary>
    public int roundId;
    public long time;
    public static int MAX_ROW = 9;
    public static int MAX_COL = 12;
}
