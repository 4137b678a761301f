/*
 * Holds one level's settings, read from a JSON dictionary and written back by GetJsonData, plus a
 * singleton of global level settings. The reading constructor requires id, moves and targets and
 * fills defaults for the optional keys. The writer omits fields equal to those defaults, so a
 * read-write cycle keeps the same values. LevelSetConfig resets its defaults in Init, then applies
 * each named entry of the LevelSetConf config; one of these also sets the static
 * GameConfig.HINT_INTERVAL.
 */
using System.Collections.Generic;
using QuabeRex.Utils;
using System;

public class LevelConfig
{
	/// <summary>
	/// Defaults to true; GetJsonData writes it only when false, matching the reader, which changes
	/// it only when the key is present.
	/// </summary>
	public bool keepBombsToNextBoard = true;

	public int id;
	public int moves;
	public string DiffConf;

	public bool isShowDirection;

	public List<int> starScores;
	public List<TargetConfig> targets;
	public List<StartPropType> items;
	public List<SeedConfig> seeds;

	// Used to filter the prop got from raffle, in the game.
	public List<PropsType> _propInLvList;

	// Used to override player prop before each board reset.
	public List<StartPropType> startPropList;

	/// <summary>
	/// Gives empty lists everywhere, including seeds, which the JSON constructor may leave null.
	/// </summary>
	public LevelConfig()
	{
		id = 0;
		moves = 0;
		DiffConf = string.Empty;

		starScores = new List<int>();
		targets = new List<TargetConfig>();
		items = new List<StartPropType>();
		seeds = new List<SeedConfig>();
		_propInLvList = new List<PropsType>();
		startPropList = new List<StartPropType>();
	}

	public LevelConfig(Dictionary<string, MTJSONObject> json)
	{
		id = json["id"].i;
		moves = json["moves"].i;

		if (json.ContainsKey("diff"))
		{
			DiffConf = json["diff"].s;
		}
		else
		{
			DiffConf = string.Empty;
		}

		if (json.ContainsKey("starScores"))
		{
			List<MTJSONObject> ssjo = json["starScores"].list;
			starScores = new List<int>(ssjo.Count);
			for (int i = 0; i < ssjo.Count; i++)
			{
				starScores.Add(ssjo[i].i);
			}
		}
		else
		{
			// Without a starScores key, three thresholds of 1000, 3000 and 7000 are used.
			starScores = new List<int>(3);
			//默认分数
			starScores.Add(1000);
			starScores.Add(3000);
			starScores.Add(7000);
		}

		List<MTJSONObject> tjo = json["targets"].list;

		targets = new List<TargetConfig>(tjo.Count);
		for (int i = 0; i < tjo.Count; i++)
		{
			TargetConfig target = new TargetConfig(tjo[i]);
			// Targets of ItemType.None are dropped here, and GetJsonData filters them out again.
			if (target.type != ItemType.None)
			{
				targets.Add(target);
			}
		}
		if (json.ContainsKey("items"))
		{
			List<MTJSONObject> ijo = json["items"].list;
			items = new List<StartPropType>(ijo.Count);
			for (int i = 0; i < ijo.Count; i++)
			{
				// Start items are stored as enum integers, while props and startProps below are
				// stored as enum names parsed by DataUtil.ParseEnum.
				items.Add((StartPropType)ijo[i].i);
			}
		}
		else
		{
			items = new List<StartPropType>();
		}

		if (json.ContainsKey("props"))
		{
			List<MTJSONObject> pjo = json["props"].list;
			_propInLvList = new List<PropsType>(pjo.Count);
			for (int i = 0; i < pjo.Count; i++)
			{
				var type = DataUtil.ParseEnum<PropsType>(pjo[i].s);
				_propInLvList.Add(type);
			}
		}
		else
		{
			_propInLvList = new List<PropsType>();
		}

		// Add start prop type limit the get prop when playing.
		if (json.ContainsKey("startProps"))
		{
			List<MTJSONObject> spjo = json["startProps"].list;
			startPropList = new List<StartPropType>();
			for (int i = 0; i < spjo.Count; i++)
			{
				var type = DataUtil.ParseEnum<StartPropType>(spjo[i].s);
				startPropList.Add(type);
			}
		}
		else
		{
			startPropList = new List<StartPropType>();
		}
		// Without a seeds key, seeds is not assigned here and stays null.
		if (json.ContainsKey("seeds"))
		{
			SetSeeds(json["seeds"].list);
		}

		if (json.ContainsKey("isShowDirection"))
		{
			this.isShowDirection = json["isShowDirection"].b;
		}

		if (json.ContainsKey("keepBombsToNextBoard"))
		{
			this.keepBombsToNextBoard = json["keepBombsToNextBoard"].b;
		}
	}

	/// <summary>
	/// A null list sets seeds to null; otherwise each element's dict becomes one SeedConfig, in
	/// order.
	/// </summary>
	public void SetSeeds(List<MTJSONObject> seedsJSON)
	{
		if (seedsJSON != null)
		{
			seeds = new List<SeedConfig>(seedsJSON.Count);

			for (int i = 0; i < seedsJSON.Count; i++)
			{
				SeedConfig seedConfig = new SeedConfig(seedsJSON[i].dict);
				seeds.Add(seedConfig);
			}
		}
		else
		{
			seeds = null;
		}
	}

	public string GetJsonData(bool pretty = false)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("id", id);
		dict.Add("moves", moves);
		// An empty DiffConf is omitted, which the reader turns back into an empty string.
		if (!string.IsNullOrEmpty(DiffConf))
		{
			dict.Add("diff", DiffConf);
		}

		List<object> ijo = new List<object>();
		dict.Add("starScores", ijo);
		for (int i = 0; i < this.starScores.Count; i++)
		{
			ijo.Add(this.starScores[i]);
		}

		List<object> tjo = new List<object>();
		dict.Add("targets", tjo);
		for (int i = 0; i < targets.Count; i++)
		{
			if (targets[i].type != ItemType.None)
			{
				tjo.Add(targets[i].GetJsonData());
			}
		}
		List<object> iljo = new List<object>();
		dict.Add("items", iljo);
		for (int i = 0; i < items.Count; i++)
		{
			iljo.Add((int)items[i]);
		}
		List<object> pljo = new List<object>();
		dict.Add("props", pljo);
		for (int i = 0; i < _propInLvList.Count; i++)
		{
			pljo.Add(_propInLvList[i].ToString());
		}
		List<object> spljo = new List<object>();
		dict.Add("startProps", spljo);
		for (int i = 0; i < startPropList.Count; i++)
		{
			spljo.Add(startPropList[i].ToString());
		}
		if (isShowDirection)
		{
			dict.Add("isShowDirection", isShowDirection);
		}

		if (!keepBombsToNextBoard)
		{
			dict.Add("keepBombsToNextBoard", keepBombsToNextBoard);
		}

		List<object> sejo = new List<object>();
		dict.Add("seeds", sejo);
		for (int i = 0; i < seeds.Count; i++)
		{
			sejo.Add(seeds[i].GetJsonData());
		}
		return MTJSON.Serialize(dict, true);
	}

	/// <summary>
	/// Linear search that returns the first seed with the given id, or null if none matches.
	/// </summary>
	public SeedConfig GetSeedConfigById(int seedId)
	{
		for (int i = 0; i < seeds.Count; i++)
		{
			if (seeds[i].seedId == seedId)
			{
				return seeds[i];
			}
		}
		return null;
	}
}

public class LevelSetConfig
{
	private static LevelSetConfig _instance;
	/// <summary>
	/// Lazily created singleton; Init must be called to load values.
	/// </summary>
	public static LevelSetConfig Current
	{
		get
		{
			if (null == _instance)
			{
				_instance = new LevelSetConfig();
			}
			return _instance;
		}
	}

	List<int> _bombRewardList = new List<int>();

	public int PassLevelReward { get; private set; }
	public bool OpenTutor { get; private set; }

	public int MaxOpenedLevel { get; set; }

	public bool IsColorBombTirggerByBomb { get; private set; }

	public void Init()
	{
		// Reset runs first so a repeated Init does not append to the bomb reward list.
		// PassLevelReward and IsColorBombTirggerByBomb are not reset, so they keep earlier values
		// when the config omits them.
		Reset();
		string configName = "LevelSetConf";
		var configDict = GameConfig.Instance.GetConfig(configName).dict;
		if (configDict != null)
		{
			//通常只有一个
			var enu = configDict.GetEnumerator();
			enu.MoveNext();

			//初始值
			var valueDict = enu.Current.Value.dict;
			//更新列表
			enu = valueDict.GetEnumerator();
			while (enu.MoveNext())
			{
				var key = enu.Current.Key;
				var data = enu.Current.Value.dict;
				//所获取的对应value字典
				InitValue(key, data[KeyLevelSetConfEnum.Value.ToString()]);
			}
		}
		else
		{
			MTDebug.LogError("LevelSetConfig::Init: Config is null.");
		}
	}

	private void Reset()
	{
		_bombRewardList.Clear();
		OpenTutor = true;
		MaxOpenedLevel = 60;
	}

	private void InitValue(string key, MTJSONObject jsonData)
	{
		// Keys are compared with LevelSetConfEnum names; keys that match none of them are ignored.
		if (key == LevelSetConfEnum.PassLevelReward.ToString())
		{
			PassLevelReward = jsonData.i;
		}
		else if (key == LevelSetConfEnum.BombReward.ToString())
		{
			var enu = jsonData.list.GetEnumerator();
			while (enu.MoveNext())
			{
				_bombRewardList.Add(enu.Current.i);
			}
		}
		else if (key == LevelSetConfEnum.hintInterval.ToString())
		{
			GameConfig.HINT_INTERVAL = jsonData.i;
		}
		else if (key == LevelSetConfEnum.OpenTutor.ToString())
		{
			// Any nonzero integer enables the flag.
			OpenTutor = jsonData.i == 0 ? false : true;
		}
		else if (key == LevelSetConfEnum.maxOpenedLevel.ToString())
		{
			MaxOpenedLevel = jsonData.i;
		}
		else if (key == LevelSetConfEnum.IsColorBombTirggerByBomb.ToString())
		{
			IsColorBombTirggerByBomb = jsonData.i == 0 ? false : true;
		}
	}

	/// <summary>
	/// 获取触发或者组合道具的奖励关卡
	/// </summary>
	/// <param name="bombType">Bomb type.</param>
	public int GetBombReward(int bombType)
	{
		// Indexes are Color 0, Cross 1, Horizontal and Vertical both 2, and Square 3, so the list
		// needs four entries for these types; other types give 0. Example: Square returns the
		// fourth configured value.
		switch ((BombType)bombType)
		{
			case BombType.Color:
				return _bombRewardList[0];
			case BombType.Cross:
				return _bombRewardList[1];
			case BombType.Horizontal:
				return _bombRewardList[2];
			case BombType.Vertical:
				return _bombRewardList[2];
			case BombType.Square:
				return _bombRewardList[3];
			default:
				return 0;
		}
	}
}
