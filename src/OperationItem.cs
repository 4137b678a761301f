/*
 * Serializable record of one player operation: type, two row/column cells, success flag, round id,
 * prop and time.
 */
using UnityEngine;
using System;

[Serializable]
public class OperationItem
{
    public int OperType;
    public int r1;
    public int c1;
    public int r2;
    public int c2;
    public bool success;

    public int roundId;
    public PropsType propIdx;

    public long time;
}
