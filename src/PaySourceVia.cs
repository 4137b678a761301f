/// <summary>
/// Where a payment was started from, such as an energy box or the map.
/// </summary>
public enum PaySourceVia
{
    EnergyBox,
    BuyPropItem,
    GiftBox,
    SaveMoneyActivityBox,
    SpeedUp,
    Map,
}
