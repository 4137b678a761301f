/*
 * Keeps all values for a type K as one JSON dictionary in a single PlayerPrefs string, named by
 * K's type name. Set reads, changes and rewrites the whole dictionary on every call. Get returns
 * def when the stored text deserializes to null or the key is missing. Clear deletes the whole
 * dictionary for K.
 */
using UnityEngine;
using QuabeRex.Utils;

/// <summary>
/// 玩家本地存储数据工具
/// </summary>
public static class PlayerPrefsUtils<K>
{
	/// <summary>
	/// 数据设置
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="data">Data.</param>
	public static void Set<T>(string key, T data)
	{
		string type = typeof(K).ToString();
		string prefStr = PlayerPrefs.GetString(type);
		bool hasValue = !string.IsNullOrEmpty(prefStr);
		MTJSONObject obj = hasValue ? MTJSON.Deserialize(prefStr) : MTJSONObject.CreateDict();
		obj.Add(key, data);
		prefStr = MTJSON.Serialize(obj);
		PlayerPrefs.SetString(type, prefStr);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 数据读取
	/// </summary>
	/// <returns>The get data.</returns>
	/// <param name="key">Key.</param>
	/// <param name="def">Def.</param>
	public static T Get<T>(string key, T def = default(T))
	{
		string type = typeof(K).ToString();
		string prefStr = PlayerPrefs.GetString(type);
		MTJSONObject obj = MTJSON.Deserialize(prefStr);
		if (obj == null)
		{
			return def;
		}
		var json = obj.Get(key);
		if(json == null)
		{
			return def;
		}
		// The stored object is cast straight to T, so it must have been saved as a compatible
		// type.
		return (T)json.o;
	}

	/// <summary>
	/// 清除数据
	/// </summary>
	public static void Clear(bool save = true)
	{
		string type = typeof(K).ToString();
		PlayerPrefs.DeleteKey(type);
		if (save) {
			PlayerPrefs.Save ();
		}
	}
}
