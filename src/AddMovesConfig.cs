/*
 * Loads the add-moves table from the game config into a lazily created singleton, and picks the
 * entry that fits a given count. Init must run before GetAddMovesData, because the lookup walks
 * the list that Init builds. Each entry is parsed by AddMovesData, which also turns its optional
 * booster list into award items.
 */
using UnityEngine;
using System.Collections.Generic;
using QuabeRex.Utils;

public class AddMovesConfig
{
	private static AddMovesConfig _instance;
	private List<AddMovesData> _data;

	private AddMovesConfig()
	{
	}

	public static AddMovesConfig Instance {
		get {
			if (_instance == null) {
				_instance = new AddMovesConfig();
			}
			return _instance;
		}
	}

	public void Init()
	{
		string fileName = AddMovesEnumsFileEnum.AddMoves.ToString();
		Dictionary<string, MTJSONObject> conf = QuabeRex.Singleton<GameConfig>.Instance.GetConfig(fileName).dict;

		if (conf != null) {
			// Only the first top-level object is read, and each of its children becomes one
			// AddMovesData.
			var e = conf.GetEnumerator();
			e.MoveNext();
			Dictionary<string, MTJSONObject> obj = e.Current.Value.dict;

			_data = new List<AddMovesData>();

			foreach (var k in obj.Keys) {
				_data.Add(new AddMovesData(obj[k]));
			}
		}
		else {
			Debug.LogError("LocalMailsConfig::Init: Config is null.");
		}
	}

	public AddMovesData GetAddMovesData(int times)
	{
		// An exact Id match wins at once; otherwise the highest Id below times is kept. With Ids
		// 1, 3 and 5, times 4 gives Id 3 and times 0 gives null.
		AddMovesData result = null;
		int id = -1;
		foreach (var item in _data) {
			var curId = item.Id;
			if (curId == times) {
				id = curId;
				result = item;
				break;
			}
			if (curId < times && curId > id) {
				id = curId;
				result = item;
			}
		}
		return result;
	}
}

public class AddMovesData
{
	public int Id;
	public int Cost;
	public int AddMove;
	public SystemAwardItem[] AddBoosters;

	public AddMovesData(MTJSONObject jsonData)
	{
		Id = jsonData.GetInt("Id", 0);
		Cost = jsonData.GetInt("Cost", 0);
		AddMove = jsonData.GetInt("AddMove", 0);

		MTJSONObject addBooster = jsonData.Get("AddBooster");
		if (addBooster == null) {
			AddBoosters = new SystemAwardItem[0];
		}
		else {
			List<MTJSONObject> boosters = addBooster.list;
			AddBoosters = new SystemAwardItem[boosters.Count];
			// Each booster is stored at its own index, so the array order matches the JSON list
			// even though the loop runs backwards.
			for (int i = boosters.Count - 1; i >= 0; --i) {
				var booster = boosters[i];
				AddBoosters[i] = new SystemAwardItem(booster);
				AddBoosters[i].trackSource = TrackGotSource.AddMoves;
			}
		}
	}
}
