using System;
using QuabeRex.Utils;

/// <summary>
/// State of the bonus level.
/// </summary>
public class BonusDataManager
{
    private static BonusDataManager _instance;
    public static BonusDataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BonusDataManager();
            }
            return _instance;
        }
    }

    public LevelStatus BonusLevelStatus { get; private set; }

    public void Init()
    {
        throw new NotImplementedException();
    }

    public void Reset(UserModel user)
    {
        throw new NotImplementedException();
    }

    public void CheckBonusState()
    {
        throw new NotImplementedException();
    }

    public int GetBonusLevel()
    {
        throw new NotImplementedException();
    }

    public void DeserializeFromJson(MTJSONObject json, UserDataDeserializeType type)
    {
        throw new NotImplementedException();
    }

    public MTJSONObject SerializeToJson(UserDataSerializeType type)
    {
        throw new NotImplementedException();
    }

    public void Cheat_ASSIGN_BIRD_TYPE(string birdType)
    {
        throw new NotImplementedException();
    }
}
