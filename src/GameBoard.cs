/*
 * ElimSource is bit flags with None at zero; GridHolderType starts at Tiles 1 and counts up to
 * Curtains 16, so the default zero names no member.
 */
using System;
using UnityEngine;
using QuabeRex.Utils;
[Flags]
public enum ElimSource{
None=0,
Undefined=1,
Match=1 << 1,
Side=1 << 2,
Bomb=1 << 3,
FireWork=1 << 4,
Spoon=1 << 5,
ColorBomb=1 << 6,
Umbrella=1 << 7,
Lawnmower=1 << 8,
}
public enum GridHolderType{
Tiles=1,
Conveyors,
DyeRug,
Road,
Jams,
Addition,
RedCarpet,
Elements,
Foams,
Obstacles,
Locks,
Borders,
Guides,
OutElements,
GridEffects,
Curtains,
}
