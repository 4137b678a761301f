/*
 * Holds every activity's saved progress in one JSON dictionary keyed by activity config ID, stored
 * under activityData. A local save writes each live controller's user model into Data before
 * returning it, while other save types get an empty dictionary; loading only accepts local data.
 */
using QuabeRex;
using QuabeRex.Utils;

public class ActivityUserDataModel : IDataModel {
    private UserModel _user;

    public MTJSONObject Data { get; set; }


    public ActivityUserDataModel()
    {
    }

    public void SetUserModel(UserModel user)
    {
        _user = user;
    }
    
    public MTJSONObject SerializeToJson(UserDataSerializeType type)
    {
        if(type == UserDataSerializeType.Local)
        {
            foreach(var kvp in ActivityManager.Instance.Controllers)
            {
                if(kvp.Value != null)
                {
                    var json = kvp.Value.GetUserModel().SerializeToJson();
                    // Data must already be set by DeserializeFromJson or Reset before the first
                    // local save.
                    Data.Add(kvp.Value.GetConfig().Id.ToString(), json);
                }
            }
            return Data;
        } else
        {
            return MTJSONObject.CreateDict();
        }
    }
    
    public void DeserializeFromJson(MTJSONObject jsonData, UserDataDeserializeType type)
    {
        if(type == UserDataDeserializeType.Local)
        {
            Data = jsonData;
        }
    }

    public void Reset()
    {
        // Only the current user's data is cleared.
        if(_user != null && _user.CurrUser)
        {
            Data = MTJSONObject.CreateDict();
        }
    }
    
    public string GetMainKey()
    {
        return "activityData";
    }
    
    public DataModelPriority GetPriority()
    {
        return DataModelPriority.Low;
    }
    
    public void ChangeUID()
    {
        // 切换用户不需要加载状态
    }
    
    public MTJSONObject GetActivityData(string activityId)
    {
        return Data.Get(activityId);
    }

}
