/// <summary>
/// Network connection kinds: Unknow, Wifi or CarrierData.
/// </summary>
public enum NetworkStatusConnectType
{
    Unknow,
    Wifi,
    CarrierData,
}
