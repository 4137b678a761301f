/*
 * Serializable walk settings for one character. GetWalkAnim asks the user which
 * walkStartTasks/walkEndTasks pair is active and returns the walk at that index, or defaultWalk
 * when the index is negative.
 */
using UnityEngine;
using System.Collections.Generic;
using QuabeRex;

[System.Serializable]
public class CharactorConfigItem
{
    public string id;
    public string defaultWalk;
    public List<string> walkStartTasks = new List<string>();
    public List<string> walkEndTasks = new List<string>();
    public List<string> walks = new List<string>();

    public CharactorConfigItem(string id_)
    {
        this.id = id_;
    }

    #region GetWalkAnim
    public string GetWalkAnim(UserModel user)
    {
        int index = user.GetActiveIndex(walkStartTasks, walkEndTasks);
        if (index < 0)
        {
            return defaultWalk;
        }
        // walks is indexed in step with the task lists, so it needs an entry for every index the
        // user can return.
        return walks[index];
    }
    #endregion

    override public string ToString()
    {
        return string.Format("[CharactorConfigItem] ToString id = {0}, defaultWalk = {1}", id, defaultWalk);
    }
}
