/// <summary>
/// The three kinds of device identifier: IDFA, IDFV and AAID.
/// </summary>
public enum DeviceIDType
{
    IDFA,
    IDFV,
    AAID,
}
