/*
 * Maps each level to a progress icon id using the LevelSupply config. Entries with a nonzero
 * LevelId give a fixed icon for that level. The entry with LevelId 0 supplies a cycle of icon ids
 * used for all other levels. Init must run before GetProgressID.
 */
using System.Collections.Generic;
using QuabeRex.Utils;


/// <summary>
/// 关卡补给
/// </summary>
public class LevelSupplyConfig
{
	private static LevelSupplyConfig _instance;
	public static LevelSupplyConfig Current
	{
		get
		{
			if (null == _instance)
			{
				_instance = new LevelSupplyConfig();
			}
			return _instance;
		}
	}
	/// <summary>
	/// level id -> item
	/// </summary>
	Dictionary<int, LevelSupplyConfItem> _items;

	List<int> _loopOrder;

	public LevelSupplyConfig()
	{
		_items = new Dictionary<int, LevelSupplyConfItem>();
		_loopOrder = new List<int>();
	}

	public void Init()
	{
		string configName = LevelSupplyEnumsFileEnum.LevelSupply.ToString();
		var configDict = GameConfig.Instance.GetConfig(configName).dict;

		if (configDict != null)
		{
			if (configDict.Count != 1)
			{
				MTDebug.LogError("LevelSupplyConfig::Init: Config should has only one object.");
			}
			//如果主key只有一个则可以默认获取到基本json数据
			var enu = configDict.GetEnumerator();
			enu.MoveNext();
			var itemsDic = enu.Current.Value.dict;
			if (itemsDic.Count > 0)
			{
				enu = itemsDic.GetEnumerator();
				while (enu.MoveNext())
				{
					var value = enu.Current.Value;
					int levelID;
					LevelSupplyConfItem cfItem;
					//检查key
					if (value.dict.ContainsKey("LevelId"))
					{
						levelID = value["LevelId"].i;
						//表示id等于0，那么是循环进度条的
						if (levelID == 0)
						{
							var levelSuppyEnu = value["ProgressIconId"].list.GetEnumerator();
							while (levelSuppyEnu.MoveNext())
							{
								_loopOrder.Add(levelSuppyEnu.Current.i);
							}
						}
						else
						{
							cfItem = new LevelSupplyConfItem(value);
							_items.Add(levelID, cfItem);
						}
					}
				}
			}
			else
			{
				MTDebug.LogError("LevelSupplyConfig::Init: Config has no items.");
			}
		}
		else
		{
			MTDebug.LogError("LevelSupplyConfig::Init: Config is null.");
		}
	}

	public int GetProgressID(int levelID)
	{

		int progressID = 0;

		LevelSupplyConfItem item;
		if (_items.TryGetValue (levelID, out item))
		{
			progressID = item.progressIconId;
		} 
		else
		{
			// Example: a cycle of [2, 3, 4] and level 5 give index (5 - 1) % 3 = 1, so icon 3.
			// This path needs a non-empty cycle and a level id of at least 1.
			int realIndex = (levelID - 1) % _loopOrder.Count;

			progressID = _loopOrder[realIndex];
		}

		// Only ids from 2 to 10 pass; anything else, including 1, is replaced by 6 and logged.
		if ( progressID > 10 || progressID <= 1 )
		{
			progressID = 6;
			MTDebug.LogError("LevelSupplyConfig::GetOrderProgerssID: Index is out of range.");
		}

		return progressID;
	}

}

/// <summary>
/// 关卡补给
/// </summary>
public class LevelSupplyConfItem
{
	/// <summary>
	/// levelId -> 指定levelId时候的进度样式
	/// </summary>
	public int progressIconId;

	public LevelSupplyConfItem(MTJSONObject v)
	{
		progressIconId = v.GetInt("ProgressIconId", 1);
		
	}
}
