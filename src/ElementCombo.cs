/*
 * Bit values with aliases: Dye equals Color, Fish equals Normal.
 */
using UnityEngine;
using QuabeRex.Utils;
public enum ElementCombo{
None=-1,
Invalid=0,Bomb=1,Normal=1<<1,Square=1<<2,Striped=1<<3,Cross=1<<4,Color=1<<5,Dye=Color,
Fish=Normal,
SquareExit=1<<6,
}
