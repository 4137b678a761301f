/// <summary>
/// Places a pool can belong to: None (zero), Global, Map or Level.
/// </summary>
public enum PoolPlace
{
    None = 0,
    Global,
    Map,
    Level,
}
