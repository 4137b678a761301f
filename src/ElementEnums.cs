/*
 * Enums and a serializable record that describe level content: elimination results, level
 * patterns, addition layers by number, and a collection's cell, spans and type as an int.
 */
using UnityEngine;
using System;
using QuabeRex.Utils;
public enum EliminateResult{
None=0,
CollectionCollect=1,
ObstacleBreak,
JamSpread,
CottonCandyCollect,
FlyMobCollect,
TargetElementCollect,
MusicNoteMove,
}
public enum LELevelPattern{
None=0,
Paint=1, 
Book, 
Book_Antique, 
Book_Mice, 
Book_ToyUnicorn, 
Teddy, 
Lights,
}
[Serializable]
public enum AdditionType{
None=0,
IceLayer=1,
Honey=2,
Cloud=3,
Tiles=4,
RedCarpet=5,
Soil=6,
}
[Serializable]
public struct CollectionItem{
public int row;
public int col;
public int rowSpan;
public int colSpan;
public int type;
}
/// <summary>
/// Bear is 101, outside the 1 to 4 run of the other types.
/// </summary>
public enum CollectionType{
None=0,
ToyUnicorn=1,
ToyDuck=2,
Mice=3,
Antique=4,
Bear=101,
Any=-1,
/// <summary>
/// These two names share the values of Mice and Antique, so 3 or 4 may print under either name.
/// </summary>
Collection_Mice=Mice,
Collection_Antique=Antique,
}
