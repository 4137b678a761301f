/*
 * Plain data record for one task: star cost, build time and cutscenes, group membership, area, and
 * the ids it activates or unlocks.
 */
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Utils;


[System.Serializable]
public class TaskItem
{
    public string id;
	/// <summary>
	/// 消耗得到的星星
	/// </summary>
    public int starCost;
    public string icon;
    public int buildTime;
    public bool buildFree;
    public string sBuildCutsceneId;
    public string eBuildCutsceneId;
    public string buildIcon;
    public List<string> activeTaskArr = new List<string>();
    public string groupHead = string.Empty;
    /// <summary>
    /// Defaults to an empty groupHead and a groupIndex of -1, which stay unless whatever fills the
    /// record sets them.
    /// </summary>
    public int groupIndex = -1;
    public string areaId;

    public string[] localMailWhenFinish;

    public string[] UnLockCharactors;

    public string[] UnlockFunFacts;

    public TaskItem(string id_)
    {
        this.id = id_;
    }

    /// <summary>
    /// Lists the scalar fields first, then appends each element of activeTaskArr, UnLockCharactors
    /// and UnlockFunFacts with its index, such as ", activeTaskArr[0] = t1". Both arrays must be
    /// set before this is called, because their Length is read.
    /// </summary>
    public override string ToString()
    {
        string items = string.Format("[TaskItem] ToString id = {0}, starCost = {1}, icon = {2}, buildTime = {3}, "
                                     + "groupHead = {4}, groupIndex = {5}, sBuildCutsceneId = {6}, eBuildCutsceneId = {7}"
                                     , id, starCost, icon, buildTime, groupHead, groupIndex, sBuildCutsceneId, eBuildCutsceneId);
        for (int i = 0; i < activeTaskArr.Count; i++)
        {
            items += string.Format(", activeTaskArr[{0}] = {1}", i, activeTaskArr[i]);
        }
        for (int i = 0; i < UnLockCharactors.Length; i++)
        {
            items += string.Format(", UnLockCharactor[{0}] = {1}", i, UnLockCharactors[i]);
        }
        for (int i = 0; i < UnlockFunFacts.Length; i++)
        {
            items += string.Format(", UnlockFunFacts[{0}] = {1}", i, UnlockFunFacts[i]);
        }
        return items;
    }
}
