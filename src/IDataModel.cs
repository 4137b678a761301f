/*
 * High is zero and Low two, so an ascending sort puts High first; data models serialize to and
 * from MTJSONObject.
 */
using QuabeRex.Utils;
public enum DataModelPriority{
High=0,
Middle=1,
Low=2,
}
public interface IDataModel{
string GetMainKey();
DataModelPriority GetPriority();
void SetUserModel(UserModel user);
MTJSONObject SerializeToJson(UserDataSerializeType type);
void DeserializeFromJson(MTJSONObject jsonData, UserDataDeserializeType type);
void Reset();
void ChangeUID();
}
