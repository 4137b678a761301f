using System;
using System.Collections.Generic;
using QuabeRex.Utils;

[Serializable]
public class PropItem
{
	/// <summary>
	/// Together with type, id picks out one entry in PropConfig.
	/// </summary>
	public int id;            // prop enum last 4 digits.
    /// <summary>
    /// prop type, 1 for item, 2 for prop.
    /// </summary>
    public int type;
    public int num;			// prop number to add when pay.
    public int price;		// prop gem price.
	public int UnlockLevel { get; set; }//The level of unlock with the prop.
	public int InitNum { get; set; }//initial count of this prop.

    public PropItem()
	{
    }

	public override string ToString()
	{
		return String.Format("[PropItem] id = {0}, type = {1}, num = {2}, price = {3}, UnlockLevel={4}, InitNum={5}",
			this.id, this.type, this.num, this.price, this.UnlockLevel, this.InitNum);
	}
}

public class PropConfig
{
	private static PropConfig _instance;

	
	/// <summary>
	/// Gets the singleton Instance
	/// </summary>
	/// <value>The instance</value>
	public static PropConfig Current
	{
		get
		{
			if ( null == _instance )
			{
				_instance = new PropConfig();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The items.
	/// </summary>
	public List< PropItem > items;

	/// <summary>
	/// Initializes a new instance of the <see cref="PropConfig"/> class.
	/// </summary>
	private PropConfig()
	{
	}

	/// <summary>
	/// Loads the prop items from the config.
	/// </summary>
	public void Init()
	{
		//取出对应的事件key值
		string key = PropConfEnumsFileEnum.PropConf.ToString();
		var configDict = GameConfig.Instance.GetConfig(key).dict;
		if (configDict != null)
		{
			if (configDict.Count != 1)
			{
				MTDebug.LogError("PropConfig::Init: Config should has only one object.");
			}
			//如果主key只有一个则可以默认获取到基本json数据
			var enu = configDict.GetEnumerator();
			enu.MoveNext();
			var propDict = enu.Current.Value.dict;
			if (propDict.Count > 0)
			{
				items = new List<PropItem>(propDict.Count);
				enu = propDict.GetEnumerator();
				while (enu.MoveNext())
				{
					var value = enu.Current.Value.dict;
					PropItem item = new PropItem();
					item.id = value["id"].i;
					item.type = value["type"].i;
					item.num = value["num"].i;
					item.price = value["price"].i;
					item.UnlockLevel = value ["unlockLv"].i;
					item.InitNum = value ["initNum"].i;

					items.Add(item);

				}
			}
			else
			{
				MTDebug.LogError("PropConfig::Init: Config has no items.");
			}
		}
		else
		{
			MTDebug.LogError("PropConfig::Init: Config is null.");
		}
	}

	/// <summary>
	/// Gets the prop item by id and type.
	/// </summary>
	/// <returns>The prop pay item.</returns>
	/// <param name="id">Identifier.</param>
	/// <param name="type">Type.</param>
	public PropItem GetPropPayItem(int id, int type)
	{
		if (items != null)
		{
			for (int i = 0; i < items.Count; i++)
			{
				var item = items[i];

				if (item.id == id && item.type == type)
				{
					return item;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Determines whether this道具是否解锁.
	/// </summary>
	public bool IsPropUnlock (object curType, int lv)
	{
		bool unlock = false;
		PropItem propItem = GetPropItemByEnum (curType);
		if (propItem != null && lv + 1 >= propItem.UnlockLevel && propItem.UnlockLevel > 0)
		{
			unlock = true;
		}

		return unlock;
	}

	/// <summary>
	/// 获取初始化道具数量
	/// </summary>
	/// <returns>The prop init number.</returns>
	public int GetPropInitNum (object curType)
	{
		//默认值
		int initNum = 0;
		PropItem propItem = GetPropItemByEnum (curType);

		if (propItem != null)
		{
			initNum = propItem.InitNum;
		}

		return initNum;
	}

	//根据传入的类型来获取对应的实体对象
	PropItem GetPropItemByEnum (object curType)
	{
		//比较的类型，-1表示还没找对应的类型
		int cType = -1;

		if (curType is StartPropType)
		{
			cType = 1;
		} else if (curType is PropsType)
		{
			cType = 2;
		}
		return GetPropPayItem ((int)curType, cType);
	}

}
