/// <summary>
/// Three enums, each with one Value member at zero.
/// </summary>
public enum KeyVideoAdsConfigEnum{
Value=0,
}
public enum KeyVideoAdsConfig_aEnum{
Value=0,
}
public enum KeyVideoAdsConfig_bEnum{
Value=0,
}
