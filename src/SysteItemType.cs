using System;

/// <summary>
/// Kinds of items the user owns. Old numeric ids pack the value as id / 10000 (Prop is 2).
/// </summary>
[Serializable]
public enum SysteItemType
{
    None = 0,
    Diamond = 1,
    Prop = 2,
    StartProp = 3,
    Energy = 4,
    UnlimitEnergy = 5,
    Star = 6,
    Skin = 7,
}
