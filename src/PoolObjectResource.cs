/// <summary>
/// Where pooled objects are loaded from: Resources (0) or AssetsBundle (1).
/// </summary>
public enum PoolObjectResource
{
    Resources = 0,
    AssetsBundle = 1,
}
