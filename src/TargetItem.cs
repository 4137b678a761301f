using System;

/// <summary>
/// A level target as the editor's board snapshot stores it.
/// </summary>
[Serializable]
public struct TargetItem
{
    public int type;
    public int subType;
    public int color;
    public int num;
}
