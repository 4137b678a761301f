/*
 * Models a toy train on the board: a linked list of track cells built by following road nodes from
 * the first one found, the carriages sitting on the front run of that track, and the cells they
 * currently occupy. MoveTrainFordwardOneCell spends one ticket to shift the carriages one cell
 * along the track by swapping cells through Engine. It locks the cells it touches until
 * ClearLockedCells releases them. TrackCanRoll decides whether the next cell can be entered, and
 * IsActive reports whether a train exists and has not been collected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ToyTrainModel
{
    /// <summary>
    /// Remaining forward moves: each successful step spends one, and a blocked step sets it to
    /// zero.
    /// </summary>
    public int ticketCount;

    // track的第一个为火车头 其他的是从前至后铁轨
    public LinkedList<CellModel> trainTracks = new LinkedList<CellModel>();
    // carriage的第一个位火车头 火车头的element为空
    public LinkedList<ElementModel> trainCarriages = new LinkedList<ElementModel>();
    public LinkedList<CellModel> trainCarriagesCells = new LinkedList<CellModel>();

    private HashSet<CellModel> lockedCells = new HashSet<CellModel>();

    public bool collected;

    /// <summary>
    /// Tracks must be built before carriages, because InitCarrages walks trainTracks.
    /// </summary>
    public ToyTrainModel(GridModel gridModel)
    {
        InitTracks(gridModel);
        InitCarrages();
    }

    /// <summary>
    /// 车头车轮变换cell
    /// </summary>
    public CellModel NextTrack(CellModel track)
    {
        // 可能找不到 如果车头转到一个车轮的cell上 此时将trackCell设置为空
        var node = trainTracks.Find(track);
        if (node == null) { return null; }

        // The last track cell has no successor, so the train cannot advance past it.
        if (node.Next == null) { return null; }

        return node.Next.Value;
    }
    /// <summary>
    /// 子回合解锁列车车厢
    /// </summary>
    public void ClearLockedCells()
    {
        // Each cell loses exactly one drop locker and one receive locker, matching the pair
        // AddLockedCell added; cells left empty are opened to receive again.
        foreach (var cell in lockedCells) {
            cell.RemoveOneRecieveLocker();
            cell.RemoveOneDropLocker();
            if (cell.element == null) {
                cell.AllowToReceive();
            }
        }
        lockedCells.Clear();
    }

    private void AddLockedCell(CellModel cell)
    {
        // The set ensures a cell touched twice in one sub-round still gets only one locker pair.
        if(cell != null && !lockedCells.Contains(cell))
        {
            lockedCells.Add(cell);
            cell.AddOneDropLocker();
            cell.AddOneRecieveLocker();
        }
    }

    public bool MoveTrainFordwardOneCell()
    {
        // The head is the first carriage cell, and src is the track cell just ahead of it.
        var headTrackCell = trainCarriagesCells.First.Value;
        var src = NextTrack(headTrackCell);
        var dest = src;

        if (!TrackCanRoll(dest)) {
            ticketCount = 0;
            return false;
        }
        // 占用移动的位置
        AddLockedCell(dest);

        // 交换cell
        for (var node = trainCarriagesCells.First; node != null; node = node.Next) {
            // Each carriage cell is swapped into the cell ahead and then becomes the target for
            // the next one. For example, with head at t2 and a carriage at t1, t2 swaps into t3,
            // then t1 swaps into t2.
            AddLockedCell(node.Value);
            Engine.Instance.SwapCell(node.Value, dest, true, true);
            dest = node.Value;
        }
        // The occupied-cell list then shifts forward: t3 is added at the front and the old tail t1
        // is dropped.
        trainCarriagesCells.AddFirst(src);
        trainCarriagesCells.RemoveLast();

        ticketCount--;

        return true;
    }

    public void RollTrain()
    {
        //用于组合技建立
        var trainAfterRoll = new LinkedList<ElementModel>();
        for (var node = trainTracks.First; node != null; node = node.Next) {
            trainAfterRoll.AddLast(node.Value.element);
        }

        // HeadElement不滚动
        var headElementAfterRoll = new LinkedList<ElementModel>();
        var trainHeadCell = GetTrainHeadCell();
        var trainTrackNode = trainTracks.Find(trainHeadCell);
        // Collects up to ticketCount elements from the head cell forward, stopping at the end of
        // the track.
        for (int i = 0; i < ticketCount; i++) {
            if (trainTrackNode == null) break;
            headElementAfterRoll.AddLast(trainTrackNode.Value.element);
            trainTrackNode = trainTrackNode.Next;
        }

    }

    public bool TrackCanRoll(CellModel cell)
    {
        // Rejects the cell when there are no tickets, no cell, a shaft, an obstacle, or an element
        // that is ranged or cannot move; an empty cell or a movable element is allowed.
        if (ticketCount <= 0) return false;
        if (cell == null) return false;
        if (cell.isShaft) return false;
        if (cell.HasObstacle()) return false;
        if (cell.HasElement()) {
            if (cell.element.isRanged || !cell.element.isMovable) {
                return false;
            }
        }
        return true;
    }

    public bool IsActive()
    {
        return (trainTracks.Count > 0) && (trainCarriages.Count > 0) && !collected;
    }

    public ElementModel GetTrainHead()
    {
        if (trainCarriages.Count == 0) { return null; }
        return trainCarriages.First.Value;
    }

    public CellModel GetTrainHeadCell()
    {
        if (trainCarriagesCells.Count == 0) { return null; }
        return trainCarriagesCells.First.Value;
    }

    /// <summary>
    /// 从gridModel的列车车头问题开始 生成一个列车铁轨模型（链表）
    /// </summary>
    private void InitTracks(GridModel gridModel)
    {
        // Only the first road-node cell in scan order seeds the track; the rest is reached by
        // following exit sides forward and entry sides backward.
        foreach (var row in gridModel.cells) {
            foreach (var cell in row) {
                if (cell != null && cell.HasRoadNode()) {
                    this.trainTracks.AddLast(cell);
                    this.AddTracksNext(gridModel, cell.roadNodeModel);
                    this.AddTracksPre(gridModel, cell.roadNodeModel);
                    //只需要找到头即可
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 从列车车头开始 
    /// </summary>
    private void InitCarrages()
    {
        if (trainTracks.Count == 0) { return; }

        for (var node = trainTracks.First; node != null; node = node.Next) {
            if (node.Value == null) break;
            // Carriages are the unbroken run of TrainCarriage elements from the track's first
            // cell. AddFirst reverses them, so the carriage farthest along the track becomes
            // First.
            if (node.Value.element == null || node.Value.element.type != ElementType.TrainCarriage) { break; }
            trainCarriagesCells.AddFirst(node.Value);
            trainCarriages.AddFirst(node.Value.element);
        }
    }

    private void AddTracksNext(GridModel gridModel, RoadNodeModel roadNode)
    {
        var gridPos = roadNode.NextGridPos();
        var cell = gridModel.GetCellAt(gridPos);
        // Recursion stops when GetCellAt returns no cell or a cell without a road node.
        if (cell != null && cell.HasRoadNode()) {
            trainTracks.AddLast(cell);

            AddTracksNext(gridModel, cell.roadNodeModel);
        }
    }

    private void AddTracksPre(GridModel gridModel, RoadNodeModel roadNode)
    {
        var gridPos = roadNode.PreGridPos();
        var cell = gridModel.GetCellAt(gridPos);
        if (cell != null && cell.HasRoadNode()) {
            // Predecessors are prepended, so the list runs from the track's start to its end in
            // the exit direction.
            trainTracks.AddFirst(cell);

            AddTracksPre(gridModel, cell.roadNodeModel);
        }
    }
}
