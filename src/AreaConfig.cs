/*
 * Loads map areas from a JSON config into AreaConfig, a lazily created singleton that keeps each
 * AreaItem both in a dictionary keyed by id and in a list sorted by order. Init must run before
 * any lookup. It clears both collections, builds one AreaItem per entry of the config's first
 * top-level object, sorts the list and writes each item's position back into listIndex. Each
 * AreaItem derives its prefab paths from its id and asks AssetBundleManager whether its unlocked
 * prefab, room bundles and character bundles are missing; it can also request those assets or
 * raise their priority. A UserModel's task states decide whether an area is active or finished.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using  QuabeRex;
using QuabeRex.Utils;


[Serializable]
public class AreaItem
{
	/// <summary>
	/// Looks up the localized name under the key "Name." followed by the area id, so id "A" reads
	/// the key "Name.A".
	/// </summary>
	public static string GetAreaName(string areaId){
		return LangConfig.Current.GetLangByKey("Name." + areaId);
	}

	public string id;
	public string activeTask;
	public List<string> finishTasks = new List<string>();
	public List<string> charactors = new List<string>();
	/// <summary>
	/// order comes from the config and drives the sort. listIndex is the item's position in
	/// AreaConfig.items after that sort and is assigned by Init.
	/// </summary>
	public int order;
	public int listIndex;

	public AreaItem(string id_) {
		id = id_;
	}

	public string LockResourceName() {
		return id + "Lock";
	}
	/// <summary>
	/// Low-memory devices load from the Areas_s folder instead of Areas. The lock prefab sits
	/// directly in that folder, so id "A" gives .../Areas/ALock.prefab.
	/// </summary>
	public string LockResourcePath() {
		if (GameConfig.IsLowMemoryDevice()) {
			return "Assets/Art/AbResources/HopEnv/Areas_s/" + LockResourceName() + ".prefab";
		}
		return "Assets/Art/AbResources/HopEnv/Areas/" + LockResourceName() + ".prefab";
	}

	public string UnlockResourceName() {

		return id + "Prefab";
	}
	/// <summary>
	/// Unlike the lock prefab, the unlocked prefab sits in a subfolder of its own name, so id "A"
	/// gives .../Areas/APrefab/APrefab.prefab.
	/// </summary>
	public string UnlockResourcePath() {
		if (GameConfig.IsLowMemoryDevice()) {
			return "Assets/Art/AbResources/HopEnv/Areas_s/" + UnlockResourceName() + "/" + UnlockResourceName() + ".prefab";
		}
		return "Assets/Art/AbResources/HopEnv/Areas/" + UnlockResourceName() + "/" + UnlockResourceName() + ".prefab";
	}

	/// <summary>
	/// Checks four groups in turn and returns at the first one with missing assets: the unlocked
	/// prefab path (passed with false), then the room bundles, character UI bundles and character
	/// model bundles (passed with true). An empty bundle group is skipped without asking the
	/// manager.
	/// </summary>
	public bool HasUnlockMissingAsset() {
		if (Singleton<AssetBundleManager>.Instance.HasMissingAssets(false, new string[] { UnlockResourcePath() })) {
			return true;
		}

		if (UnLockOtherResourceAbNames().Length > 0 && Singleton<AssetBundleManager>.Instance.HasMissingAssets(true, UnLockOtherResourceAbNames())) {
			return true;
		}

		if (UnLockCharactorsUIAb().Length > 0 && Singleton<AssetBundleManager>.Instance.HasMissingAssets(true, UnLockCharactorsUIAb())) {
			return true;
		}

		if (UnLockCharactorsModelAb().Length > 0 && Singleton<AssetBundleManager>.Instance.HasMissingAssets(true, UnLockCharactorsModelAb())) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns early when nothing is missing. Otherwise it requests all four groups, including
	/// groups that are not themselves missing, in the same order and with the same flags as
	/// HasUnlockMissingAsset.
	/// </summary>
	public void DownLoadMissingAsset() {
		if (!HasUnlockMissingAsset()) {
			return;
		}
		Singleton<AssetBundleManager>.Instance.DownloadMissingAssets(false, new string[] { UnlockResourcePath() });

		if (UnLockOtherResourceAbNames().Length > 0) {
			Singleton<AssetBundleManager>.Instance.DownloadMissingAssets(true, UnLockOtherResourceAbNames());
		}

		if (UnLockCharactorsUIAb().Length > 0) {
			Singleton<AssetBundleManager>.Instance.DownloadMissingAssets(true, UnLockCharactorsUIAb());
		}

		if (UnLockCharactorsModelAb().Length > 0) {
			Singleton<AssetBundleManager>.Instance.DownloadMissingAssets(true, UnLockCharactorsModelAb());
		}
	}

	/// <summary>
	/// Mirrors DownLoadMissingAsset group by group, but raises the priority of the missing assets
	/// instead of starting downloads.
	/// </summary>
	public void SetMissingAssetsHighestPriority() {
		if (!HasUnlockMissingAsset()) {
			return;
		}
        Singleton<AssetBundleManager>.Instance.SetMissingAssetsHighestPriority(false, new string[] { UnlockResourcePath() });

		if (UnLockOtherResourceAbNames().Length > 0) {
            Singleton<AssetBundleManager>.Instance.SetMissingAssetsHighestPriority(true, UnLockOtherResourceAbNames());
		}

		if (UnLockCharactorsUIAb().Length > 0) {
            Singleton<AssetBundleManager>.Instance.SetMissingAssetsHighestPriority(true, UnLockCharactorsUIAb());
		}

		if (UnLockCharactorsModelAb().Length > 0) {
            Singleton<AssetBundleManager>.Instance.SetMissingAssetsHighestPriority(true, UnLockCharactorsModelAb());
		}
	}

	/// <summary>
	/// Returns the room's extra bundle names from RoomAbInfo.roomAbs, or an empty array when the id
	/// has no entry there.
	/// </summary>
	string[] UnLockOtherResourceAbNames() {
		string[] abNames = new string[0];
		if (RoomAbInfo.roomAbs.ContainsKey(id)) {
			abNames = RoomAbInfo.roomAbs[id];
		}
		return abNames;
	}

	/// <summary>
	/// Builds one UI bundle name per character from the lower-cased id plus ".ab", so "Fox" gives
	/// "fox.ab". Characters are not checked against CharactorConfig here.
	/// </summary>
	string[] UnLockCharactorsUIAb() {
		string[] abNames = new string[charactors.Count];
		for(int i = 0;i < charactors.Count;i++) {
			abNames[i] = charactors[i].ToLower() + ".ab";
		}
		return abNames;
	}

	/// <summary>
	/// Only characters known to CharactorConfig get a model bundle, so this array can be shorter
	/// than the UI one; "Fox" gives "fox_model.ab".
	/// </summary>
	string[] UnLockCharactorsModelAb() {
		List<string> abNames = new List<string>();
		for (int i = 0; i < charactors.Count; i++) {
			if (CharactorConfig.Current.ContainsId(charactors[i])) {
				abNames.Add(charactors[i].ToLower() + "_model.ab");
			}
		}
		return abNames.ToArray();
	}

	/// <summary>
	/// An area is inactive when its active task is the marker "PendingEditing" or when that task is
	/// still locked for the user. An empty active task means the area is always active.
	/// </summary>
	public bool IsActive(UserModel user) {
		if (activeTask == "PendingEditing") {
			return false;
		}
		if (!string.IsNullOrEmpty(activeTask)) {
			if (user.GetTaskInfo(activeTask).Status == TaskStatus.Lock) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Finished only when every non-empty finish task has status Finish. An empty list, or one
	/// holding only empty strings, counts as finished.
	/// </summary>
	public bool IsFinished(UserModel user) {
		for (int i = 0; i < finishTasks.Count; i++) {
			if (!string.IsNullOrEmpty(finishTasks[i])) {
				if (user.GetTaskInfo(finishTasks[i]).Status != TaskStatus.Finish) {
					return false;
				}
			}
		}
		return true;
	}

	public override string ToString ()
	{
		return string.Format ("[AreaItem] ToString id = {0}, activeTask = {1}, finishTasks.Count = {2}, order = {3}, listIndex = {4}", id, activeTask, finishTasks.Count, order, listIndex);
	}
}

public class AreaConfig
{
	private static AreaConfig _instance;

	public Dictionary<string, AreaItem> itemDic = new Dictionary<string, AreaItem>();

	public List<AreaItem> items = new List<AreaItem>();

	private AreaConfig() {
	}

	public static AreaConfig Current {
		get {
			if (_instance == null) {
				_instance = new AreaConfig();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Returns null for an unknown id instead of throwing.
	/// </summary>
	public AreaItem GetItem(string id) {
		AreaItem item = null;
		itemDic.TryGetValue(id, out item);
		return item;
	}

	// 返回指定ID前的所有房间是否还有下载中的部分。
	public bool IsFrontAssetsMissing(AreaItem item) {
		// Walks items from index 0 up to, but not including, item.listIndex, so it relies on Init
		// having set listIndex against this same sorted list. A null item, or the first area
		// (listIndex 0), never reports missing assets.
		if (item != null) {
			for (int i = 0; i < item.listIndex; i++) {
				if (items[i].HasUnlockMissingAsset()) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// With loadFormConfFile the editor config file is read from disk; otherwise the data comes
	/// from GameConfig.GetConfigCompeleteScene. Clearing first makes repeat calls rebuild the
	/// collections rather than append to them.
	/// </summary>
	public void Init(bool loadFormConfFile = false)
	{
		items.Clear();
		itemDic.Clear();
		string configName = "AreaConfig";
		Dictionary<string, MTJSONObject> mtJsonObjectCollection;

		if (loadFormConfFile)
		{
			string configConfPath = GameConfig.GetEditorConfigPath(configName);
			MTJSONObject configConf = MTJSON.Deserialize(FileUtil.ReadAllText(configConfPath), true);
			mtJsonObjectCollection = configConf.dict;
		}
		else
		{
			mtJsonObjectCollection = GameConfig.GetConfigCompeleteScene(configName);
		}

		if (mtJsonObjectCollection != null)
		{
			// Extra top-level objects are only logged; only the first object the enumerator yields
			// is used.
			if (mtJsonObjectCollection.Count != 1)
			{
				MTDebug.LogError("[AreaConfig] Init ObjectConfig should has only one object.");
			}
			Dictionary<string, MTJSONObject>.Enumerator enumerator = mtJsonObjectCollection.GetEnumerator();
			enumerator.MoveNext();
			
			Dictionary<string, MTJSONObject> table = enumerator.Current.Value.dict;
			if (table.Count > 0)
			{

				enumerator = table.GetEnumerator();
				while (enumerator.MoveNext())
				{
					MTJSONObject itemObj = enumerator.Current.Value;

					// Each entry's key becomes the area id. "finish" and "charactorInfo" are read
					// as string arrays, "active" defaults to empty (always active) and "order"
					// defaults to 0.
					AreaItem item = new AreaItem(enumerator.Current.Key);
					for (int i = 0; i < itemObj["finish"].count; i++) {
						item.finishTasks.Add(itemObj["finish"].Get(i).s);
					}
					for (int i = 0; i < itemObj["charactorInfo"].count; i++) {
						item.charactors.Add(itemObj["charactorInfo"].Get(i).s);
					}
					item.activeTask = itemObj.GetString("active", string.Empty);
					item.order = itemObj.GetInt("order", 0);
					items.Add(item);
					itemDic.Add(item.id, item);
				}

				// Sorts ascending by order. List.Sort is not stable, so items with equal order can
				// end up in any relative order.
				items.Sort((x, y) => {
					if (x.order < y.order) {
						return -1;
					}
					if (x.order == y.order) {
						return 0;
					}
					return 1;
				});

				// listIndex must be written after sorting, because IsFrontAssetsMissing indexes
				// items by it.
				for (int i = 0; i < items.Count; i++) {
					items[i].listIndex = i;
				}
			}
			else
			{
				MTDebug.LogError("[AreaConfig] Init ObjectConfig has no items.");
			}
		}
		else
		{
			MTDebug.LogError("[AreaConfig] Init ObjectConfig is null");
		}
	}

	public void DebugInfo() {
	}
}
