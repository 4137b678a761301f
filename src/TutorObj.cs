/*
 * Holds one scene's objects that a tutorial can lift, keyed by name; TutorLayer looks them up by
 * its gameObjNames entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorObj
{
    string _sceneName;
    public Dictionary<string, GameObject> tutorDict;//隐藏的对象
    public TutorObj(string sceneName)
    {
        _sceneName = sceneName;
        tutorDict = new Dictionary<string, GameObject>();

    }

    public string SceneName
    {
        get { return _sceneName; }
    }

    public bool isObjectExist()
    {
        return tutorDict.Count > 0;
    }


    /// <summary>
    /// A repeated key replaces the old entry, and a null object only removes it.
    /// </summary>
    public void AddObject(string key, GameObject obj)
    {
        if (tutorDict.ContainsKey(key))
        {
            tutorDict.Remove(key);
        }
        if (obj == null)
        {
        }
        else
        {
            tutorDict.Add(key, obj);
        }
    }
}
