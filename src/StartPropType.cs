using System;

/// <summary>
/// Props chosen before a level. Values 1 to 3 are the common three (FoodTruckActivityController
/// draws from them); OrderActionUnlockProp walks Fire up to Max.
/// </summary>
[Serializable]
public enum StartPropType
{
    None = 0,
    ColorBomb = 1,
    Stripe = 2,
    Square = 3,
    Fire = 4,
    Max = 5,
    Count = 6,
}
