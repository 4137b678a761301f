/// <summary>
/// Map point kinds; Free is the only value defined.
/// </summary>
public enum MapPointType
{
    Free,
}
