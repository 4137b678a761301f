/*
 * Holds the balloon activity tables: player groups, NPC groups, base awards, rank awards and one
 * common value. Init reads them all from the game config. Every reader takes the first top-level
 * object of its table, logs an error when the table has other than one top-level object, and turns
 * each child into an entry. Player groups are sorted by daily pass count, descending, and rank
 * awards by rank, ascending, and the lookup methods depend on these orders. The four list readers
 * clear their collection first, so running Init again replaces entries instead of adding
 * duplicates.
 */
using System;
using System.Collections.Generic;
using QuabeRex.Utils;

public class BalloonActivityConfig
{
	/// <summary>
	/// One player bracket, named by its config key; npcGroups lists ids that are meant to be
	/// resolved with GetNPCGroupConf.
	/// </summary>
	public class PlayerGroupConf
	{
		public string groupId;
		/// <summary>
		/// A float threshold that GetPlayerGroupConf compares against an integer pass count.
		/// </summary>
		public float dailyPassCount;
		public List<string> npcGroups = new List<string>();

		public PlayerGroupConf(string groupId, MTJSONObject json)
		{
			this.groupId = groupId;
			this.dailyPassCount = json.GetFloat("DailyPassCount", 0);
			List<MTJSONObject> ngs = json.Get("NPCGroups").list;
			foreach (var ng in ngs) {
				this.npcGroups.Add(ng.s);
			}
		}
	}

	public class NPCGroupConf
	{
		public string id;
		public int minDailyPass;
		public int maxDailyPass;
		public int minBoomCountPerMission;
		public int maxBoomCountPerMission;
		public int npcCount;
		public int comboJudgeBoomCount;
		public int minComboBoomPer;
		public int maxComboBoomPer;
		public int minStartBombs;
		public int maxStartBombs;
		public int refreshTime;
		public int refreshTimeGap;
		public int minRefreshTimeDuration;
		public int maxRefreshTimeDuration;

		/// <summary>
		/// The JSON keys spell "Bomb" where the fields spell "Boom", so renaming either side breaks
		/// the mapping; any missing key reads as 0.
		/// </summary>
		public NPCGroupConf(string id, MTJSONObject json)
		{
			this.id = id;
			this.minDailyPass = json.GetInt("minDailyPass", 0);
			this.maxDailyPass = json.GetInt("maxDailyPass", 0);
			this.minBoomCountPerMission = json.GetInt("minBombCountPerMission", 0);
			this.maxBoomCountPerMission = json.GetInt("maxBombCountPerMission", 0);
			this.npcCount = json.GetInt("npcCount", 0);
			this.comboJudgeBoomCount = json.GetInt("comboJudgeBombCount", 0);
			this.minComboBoomPer = json.GetInt("minComboBombPer", 0);
			this.maxComboBoomPer = json.GetInt("maxComboBombPer", 0);
			this.minStartBombs = json.GetInt("minStartBombs", 0);
			this.maxStartBombs = json.GetInt("maxStartBombs", 0);
			this.refreshTime = json.GetInt("refreshTime", 0);
			this.refreshTimeGap = json.GetInt("refreshTimeGap", 0);
			this.minRefreshTimeDuration = json.GetInt("minRefreshTimeDuration", 0);
			this.maxRefreshTimeDuration = json.GetInt("maxRefreshTimeDuration", 0);
		}
	}

	/// <summary>
	/// The rank value is the upper bound of a band of ranks; see GetRankAwards.
	/// </summary>
	public class RankAwardsConf
	{
		public int rank;
		public List<SystemAwardItem> awards = new List<SystemAwardItem>();

		public RankAwardsConf(MTJSONObject json)
		{
			this.rank = json.GetInt("rank", 0);
			List<MTJSONObject> ass = json.Get("awards").list;
			foreach (var as_ in ass) {
				SystemAwardItem sai = new SystemAwardItem(as_);
				this.awards.Add(sai);
			}
		}
	}

	/// <summary>
	/// Set only by ReadCommonConf from the "baseAwardBombCount" row's "v0" value, and it stays 0 if
	/// that row is absent.
	/// </summary>
	public int baseAwawrdBombCount
	{
		get; private set;
	}

	#region Sigleton instance
	private static BalloonActivityConfig _instance;

	/// <summary>
	/// Created on first access; the constructor is public, so instances made elsewhere are separate
	/// from this one.
	/// </summary>
	public static BalloonActivityConfig Current {
		get {
			if (_instance == null) {
				_instance = new BalloonActivityConfig();
			}
			return _instance;
		}
	}
	#endregion

	public int baseAwardsGroupId;
	private List<PlayerGroupConf> _playerGroups;
	private Dictionary<string, NPCGroupConf> _npcGroups;
	/// <summary>
	/// Each inner list is one complete award set, and GetBaseAwards returns one of them at random.
	/// </summary>
	private List<List<SystemAwardItem>> _baseAwards;
	private List<RankAwardsConf> _rankAwards;

	public BalloonActivityConfig()
	{
		_playerGroups = new List<PlayerGroupConf>();
		_npcGroups = new Dictionary<string, NPCGroupConf>();
		_baseAwards = new List<List<SystemAwardItem>>();
		_rankAwards = new List<RankAwardsConf>();
	}

	public void Init()
	{
		// Each table is read on its own; the file names come from an array indexed by the enum
		// value.
		this.ReadCommonConf(BalloonActivityConfigEnums.fileNames[(int)BalloonActivityConfigEnums.Enum.BalloonCommon]);
		this.ReadPlayerGroupsConf(BalloonActivityConfigEnums.fileNames[(int)BalloonActivityConfigEnums.Enum.PlayerGroups]);
		this.ReadNPCGroupsConf(BalloonActivityConfigEnums.fileNames[(int)BalloonActivityConfigEnums.Enum.NPCGroups]);
		this.baseAwardsGroupId = 1;
		this.ReadBaseAwardsConf(BalloonActivityConfigEnums.fileNames[(int)BalloonActivityConfigEnums.Enum.BaseAwards]);
		this.ReadRankAwardsConf(BalloonActivityConfigEnums.fileNames[(int)BalloonActivityConfigEnums.Enum.RankAwards]);
	}

	private void ReadCommonConf(string tableName)
	{
		Dictionary<string, MTJSONObject> normalConfig = QuabeRex.Singleton<GameConfig>.Instance.GetConfig(tableName).dict;
		if (normalConfig != null) {
			if (normalConfig.Count != 1) {
				MTDebug.LogError("BalloonActivityConfig::ReadPlayerGroupsConf: Config should has only one object.");
			}
			// When several top-level objects exist, loading still goes on with whichever one the
			// dictionary enumerator yields first.
			IEnumerator<KeyValuePair<string, MTJSONObject>> enumerator = normalConfig.GetEnumerator();
			enumerator.MoveNext();
			Dictionary<string, MTJSONObject> conf = enumerator.Current.Value.dict;
			if (conf.Count > 0) {
				enumerator = conf.GetEnumerator();
				while (enumerator.MoveNext()) {
					string key = enumerator.Current.Key;
					MTJSONObject json = enumerator.Current.Value;
					// Only this row is used, and every other row in the common table is ignored.
					if (key == "baseAwardBombCount") {
						this.baseAwawrdBombCount = json.GetInt("v0", 0);
					}
				}
			}
		}
	}

	private void ReadPlayerGroupsConf(string tableName)
	{
		this._playerGroups.Clear();
		Dictionary<string, MTJSONObject> normalConfig = QuabeRex.Singleton<GameConfig>.Instance.GetConfig(tableName).dict;
		if (normalConfig != null) {
			if (normalConfig.Count != 1) {
				MTDebug.LogError("BalloonActivityConfig::ReadPlayerGroupsConf: Config should has only one object.");
			}
			IEnumerator<KeyValuePair<string, MTJSONObject>> enumerator = normalConfig.GetEnumerator();
			enumerator.MoveNext();
			Dictionary<string, MTJSONObject> conf = enumerator.Current.Value.dict;
			if (conf.Count > 0) {
				enumerator = conf.GetEnumerator();
				while (enumerator.MoveNext()) {
					string key = enumerator.Current.Key;
					MTJSONObject json = enumerator.Current.Value;
					PlayerGroupConf pg = new PlayerGroupConf(key, json);
					this._playerGroups.Add(pg);
				}
				// Descending order lets GetPlayerGroupConf stop at the first threshold the count
				// exceeds, which is the highest such threshold.
				this._playerGroups.Sort((PlayerGroupConf item1, PlayerGroupConf item2) => {
					return item2.dailyPassCount.CompareTo(item1.dailyPassCount);
				});
			}
			else {
				MTDebug.LogError("BalloonActivityConfig::ReadPlayerGroupsConf: Config has no items.");
			}
		}
		else {
			MTDebug.LogError("BalloonActivityConfig::ReadPlayerGroupsConf: Config is null.");
		}
	}

	private void ReadNPCGroupsConf(string tableName)
	{
		this._npcGroups.Clear();
		Dictionary<string, MTJSONObject> normalConfig = QuabeRex.Singleton<GameConfig>.Instance.GetConfig(tableName).dict;
		if (normalConfig != null) {
			if (normalConfig.Count != 1) {
				MTDebug.LogError("BalloonActivityConfig::ReadNPCGroupsConf: Config should has only one object.");
			}
			IEnumerator<KeyValuePair<string, MTJSONObject>> enumerator = normalConfig.GetEnumerator();
			enumerator.MoveNext();
			Dictionary<string, MTJSONObject> conf = enumerator.Current.Value.dict;
			if (conf.Count > 0) {
				enumerator = conf.GetEnumerator();
				while (enumerator.MoveNext()) {
					string key = enumerator.Current.Key;
					MTJSONObject json = enumerator.Current.Value;
					NPCGroupConf ng = new NPCGroupConf(key, json);
					// Keyed by the same ids that PlayerGroupConf.npcGroups holds.
					this._npcGroups.Add(key, ng);
				}
			}
			else {
				MTDebug.LogError("BalloonActivityConfig::ReadNPCGroupsConf: Config has no items.");
			}
		}
		else {
			MTDebug.LogError("BalloonActivityConfig::ReadNPCGroupsConf: Config is null.");
		}
	}

	private void ReadBaseAwardsConf(string tableName)
	{
		this._baseAwards.Clear();
		Dictionary<string, MTJSONObject> normalConfig = QuabeRex.Singleton<GameConfig>.Instance.GetConfig(tableName).dict;
		if (normalConfig != null) {
			if (normalConfig.Count != 1) {
				MTDebug.LogError("BalloonActivityConfig::ReadBaseAwardsConf: Config should has only one object.");
			}
			IEnumerator<KeyValuePair<string, MTJSONObject>> enumerator = normalConfig.GetEnumerator();
			enumerator.MoveNext();
			Dictionary<string, MTJSONObject> conf = enumerator.Current.Value.dict;
			if (conf.Count > 0) {
				enumerator = conf.GetEnumerator();
				while (enumerator.MoveNext()) {
					string key = enumerator.Current.Key;
					MTJSONObject json = enumerator.Current.Value;
					// Each child's "awards" list becomes one set; the child's key is not kept.
					List<MTJSONObject> awards = json.Get("awards").list;
					List<SystemAwardItem> groups = new List<SystemAwardItem>();
					foreach (var award in awards) {
						SystemAwardItem awardItem = new SystemAwardItem(award);
						groups.Add(awardItem);
					}
					this._baseAwards.Add(groups);
				}
			}
			else {
				MTDebug.LogError("BalloonActivityConfig::ReadBaseAwardsConf: Config has no items.");
			}
		}
		else {
			MTDebug.LogError("BalloonActivityConfig::ReadBaseAwardsConf: Config is null.");
		}
	}

	private void ReadRankAwardsConf(string tableName)
	{
		this._rankAwards.Clear();
		Dictionary<string, MTJSONObject> normalConfig = QuabeRex.Singleton<GameConfig>.Instance.GetConfig(tableName).dict;
		if (normalConfig != null) {
			if (normalConfig.Count != 1) {
				MTDebug.LogError("BalloonActivityConfig::ReadRankAwardsConf: Config should has only one object.");
			}
			IEnumerator<KeyValuePair<string, MTJSONObject>> enumerator = normalConfig.GetEnumerator();
			enumerator.MoveNext();
			Dictionary<string, MTJSONObject> conf = enumerator.Current.Value.dict;
			if (conf.Count > 0) {
				enumerator = conf.GetEnumerator();
				while (enumerator.MoveNext()) {
					string key = enumerator.Current.Key;
					MTJSONObject json = enumerator.Current.Value;
					RankAwardsConf rac = new RankAwardsConf(json);
					this._rankAwards.Add(rac);
				}
				// Ascending order makes the first band whose rank is at least the player's rank
				// the tightest match.
				this._rankAwards.Sort((RankAwardsConf item1, RankAwardsConf item2) => {
					return item1.rank.CompareTo(item2.rank);
				});
			}
			else {
				MTDebug.LogError("BalloonActivityConfig::ReadRankAwardsConf: Config has no items.");
			}
		}
		else {
			MTDebug.LogError("BalloonActivityConfig::ReadRankAwardsConf: Config is null.");
		}
	}

	/// <summary>
	/// Thresholds sorted as 10, 5, 0: a count of 7 gets the 5 group, because the test is strictly
	/// greater. A count of 5 gets the 0 group, and a count of 0 exceeds none, so it falls back to
	/// the last group, the lowest. An empty list makes the fallback index -1 and throws.
	/// </summary>
	public PlayerGroupConf GetPlayerGroupConf(int lastDayLevelPassedCount)
	{
		PlayerGroupConf pgc = null;
		foreach (var item in this._playerGroups) {
			if (lastDayLevelPassedCount > item.dailyPassCount) {
				pgc = item;
				break;
			}
		}
		if (pgc == null) {
			pgc = this._playerGroups[this._playerGroups.Count - 1];
		}
		return pgc;
	}

	public NPCGroupConf GetNPCGroupConf(string groupId)
	{
		// The dictionary indexer throws KeyNotFoundException for an unknown id.
		return this._npcGroups[groupId];
	}

	public List<SystemAwardItem> GetBaseAwards()
	{
		// Unity's integer Random.Range excludes the maximum, so any set from 0 to Count-1 can be
		// chosen; with no sets the index is out of range.
		return this._baseAwards[UnityEngine.Random.Range(0, this._baseAwards.Count)];
	}

	/// <summary>
	/// With bands 1, 3 and 10, rank 2 gets the band-3 awards, and rank 11 gets null because no band
	/// reaches it.
	/// </summary>
	public List<SystemAwardItem> GetRankAwards(int rank)
	{
		List<SystemAwardItem> result = null;
		foreach (var item in this._rankAwards) {
			if (rank <= item.rank) {
				result = item.awards;
				break;
			}
		}
		return result;
	}
}
