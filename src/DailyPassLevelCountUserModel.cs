/*
 * Keeps one day counter as a low-priority IDataModel. It is written as {"count": n} whatever the
 * serialize type, read back as 0 when the key is missing, and zeroed by Reset; ChangeUID leaves it
 * as it is.
 */
using QuabeRex.Utils;

/// <summary>
/// Number of levels the user passed on the last day they played, saved under "dailyPassLevel".
/// </summary>
public class DailyPassLevelCountUserModel : IDataModel
{
    private const string SERIALIZE_KEY_MAIN = "dailyPassLevel";
    private const string KEY_COUNT = "count";

    private UserModel _userModel;

    public int DailyPassLevelCount { get; private set; }

    public void CheatSetDailyPassLevelCount(string value)
    {
        int count;
        // Text that is not an integer leaves the count unchanged, e.g. "abc"; "5" sets 5.
        if (int.TryParse(value, out count))
        {
            DailyPassLevelCount = count;
        }
    }

    public string GetMainKey()
    {
        return SERIALIZE_KEY_MAIN;
    }

    public DataModelPriority GetPriority()
    {
        return DataModelPriority.Low;
    }

    public void SetUserModel(UserModel user)
    {
        _userModel = user;
    }

    public MTJSONObject SerializeToJson(UserDataSerializeType type)
    {
        MTJSONObject json = MTJSONObject.CreateDict();
        json.Add(KEY_COUNT, DailyPassLevelCount);
        return json;
    }

    public void DeserializeFromJson(MTJSONObject jsonData, UserDataDeserializeType type)
    {
        // A null object keeps the current count rather than resetting it.
        if (jsonData != null)
        {
            DailyPassLevelCount = jsonData.GetInt(KEY_COUNT, 0);
        }
    }

    public void Reset()
    {
        DailyPassLevelCount = 0;
    }

    public void ChangeUID()
    {
    }
}
