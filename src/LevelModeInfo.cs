using System.Collections.Generic;

/// <summary>
/// The modes a level plays in; the first one added is its main mode.
/// </summary>
public class LevelModeInfo
{
    private List<LevelModeType> _types = new List<LevelModeType>();

    public LevelModeInfo()
    {
    }

    public LevelModeInfo(IEnumerable<LevelModeType> types)
    {
        foreach (LevelModeType type in types)
        {
            AddType(type);
        }
    }

    public void AddType(LevelModeType type)
    {
        if (!_types.Contains(type))
        {
            _types.Add(type);
        }
    }

    public bool HasType(LevelModeType type)
    {
        return _types.Contains(type);
    }

    public LevelModeType GetLevelModeType()
    {
        return _types.Count > 0 ? _types[0] : LevelModeType.CollectItems;
    }
}
