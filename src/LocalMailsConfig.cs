using System.Collections.Generic;
using QuabeRex.Utils;

public class LocalMailsConfig
{
    private static LocalMailsConfig _instance;

	/// <summary>
	/// Gets the singleton Instance
	/// </summary>
	/// <value>The instance</value>
	public static LocalMailsConfig Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new LocalMailsConfig();
			}
			return _instance;
		}
	}

	/// <summary>
	/// LocalMails data
	/// </summary>
	Dictionary<string, MTJSONObject> _data;

	/// <summary>
	/// Initializes a new instance of the <see cref="LocalMailsConfig"/> class.
	/// </summary>
	private LocalMailsConfig()
	{
	}

	/// <summary>
	/// Gets the see all mails data.
	/// </summary>
	/// <value>All data.</value>
	public Dictionary<string, MTJSONObject> MailsData
	{
		get
		{
			return _data;
		}
	}

	/// <summary>
	/// loading data from tables folder is there are be different here
	/// </summary>
	public void Init(bool loadFormConfFile = false)
	{
		if (_data != null)
		{
			_data.Clear ();
		}

		string configName = LocalMailsEnumsFileEnum.localMails.ToString ();
		//可以管理lead和table下的数据
		Dictionary<string, MTJSONObject> configDict = null;
		if (loadFormConfFile) {
			string filePath = GameConfig.GetEditorConfigPath(configName);
			MTJSONObject dict = MTJSON.Deserialize(FileUtil.ReadAllText(filePath, null), true);
			configDict = dict.dict;
		} else {
			configDict = GameConfig.Instance.GetConfig(configName).dict;
		}

		if (configDict != null)
		{
			//检查至少拥有一个，因为命名决定规则
			if (configDict.Count != 1)
			{
				MTDebug.LogError("LocalMailsConfig::Init: Config should has only one object.");
			}
			//如果主key只有一个则可以默认获取到基本json数据
			var enu = configDict.GetEnumerator();
			enu.MoveNext();
			_data = enu.Current.Value.dict;
		}
		else
		{
			MTDebug.LogError("LocalMailsConfig::Init: Config is null.");
		}

	}

	/// <summary>
	/// Needs Init to have run first. Returns null for an unknown mail id.
	/// </summary>
	public MTJSONObject GetLocalMailData(string mailId) {
		if (_data.ContainsKey (mailId)) {
			return _data [mailId];
		}
		return null;
	}
}
