using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cutscene played when a map object is clicked a given number of times. actions are the
/// character animations that decide, with mutex, whether it may play over the current one.
/// </summary>
public class ClickFeedbackItem
{
    public string id;
    public string obj;
    public bool mutex;
    public HashSet<string> actions = new HashSet<string>();
    public int clickCount;
    public List<List<string>> activeTasks = new List<List<string>>();
    public List<List<string>> unactiveTasks = new List<List<string>>();
    public List<string> cutsceneIds = new List<string>();

    public ClickFeedbackItem(string id)
    {
        this.id = id;
    }

    /// <summary>
    /// An empty string when the item has no cutscene.
    /// </summary>
    public string RandomCutsceneId()
    {
        if (cutsceneIds.Count == 0)
            return string.Empty;
        return cutsceneIds[Random.Range(0, cutsceneIds.Count)];
    }

    public override string ToString()
    {
        return string.Format("[ClickFeedbackItem] id = {0}, obj = {1}, clickCount = {2}, mutex = {3}, cutscenes = {4}",
            id, obj, clickCount, mutex, cutsceneIds.Count);
    }
}
