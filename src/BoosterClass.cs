/*
 * Bomb and explosion kinds. BombPriority is declared out of value order, so an ascending sort
 * gives Color, Cross, Straight, Square; ExplodeType values have gaps, so enumerate them with
 * Enum.GetValues rather than a counter.
 */
using System;
using UnityEngine;
using QuabeRex.Utils;
[Serializable]
public enum AccumulateBombType{
None=0,
Horizon=1,
Square=2,
Color=3,
}
[Serializable]
public enum BombType{
None=0,
Horizontal=1,
Vertical=2,
Square=3,
Color=4,
Dye=5,
Cross=6,
EightDirection=7,
BigBomb2x2=8,
BlastBomb=9,
TimedBomb=10,
}
public enum BombPriority{
Cross=2,
Color=1,
Straight=3,
Square=4,
}
public enum ExplodeType{
None=0,
Horizontal=1,
Vertical=2,
Square=3,
Color=4,
Dye=6,
Cross=7,
Striped_Striped=12,
Square_Striped=20,
Square_Square=24,
Cross_Cross=25,
Cross_Square=26,
Color_Striped=36,
Color_Square=40,
Color_Color=48,
Dye_Striped=68,
Dye_Square=72,
Dye_Color=80,
Dye_Dye=96,
}
