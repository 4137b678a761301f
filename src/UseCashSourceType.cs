/// <summary>
/// Sources of a cash spend: cheat, energy buy, prop buy, building speed-up.
/// </summary>
public enum UseCashSourceType
{
    Cheat,
    EnergyBuy,
    PropBuy,
    BuildingSpeedUp,
}
