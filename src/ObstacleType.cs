/*
 * Serializable obstacle kinds with fixed numbers, so stored numbers keep their meaning.
 */
using System;

[Serializable]
public enum ObstacleType
{
    None = 0,
    Normal = 1,
    Bubble = 2,
    Pretzel = 3,
    Chain = 4,
    Container = 5,
    IceBlock = 6,
}
