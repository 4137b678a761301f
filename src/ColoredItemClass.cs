/*
 * ElementColor runs from None 0 and Red 1 through Popcorn 11, with Unknown at -1; HoneyJarType and
 * ComplexType both start with None at zero.
 */
using UnityEngine;
using QuabeRex.Utils;
[System.Serializable]
public enum ElementColor{
None=0,
Red,
Blue,
Green,
Yellow,
Purple,
Brown,
Pink,
MagicMirror,
AlternaterColor,
MushroomColor,
Popcorn,
Unknown=-1,
}
public enum HoneyJarType{
None=0,
Horizontal=1,
Vertical=2,
}
public enum ComplexType{
None=0,
DyeBomb=1,
ColorBomb=2,
SquareBomb=3,
HorizontalBomb=4,
VerticalBomb=5,
Fish=6,
CrossBomb=7,
}
