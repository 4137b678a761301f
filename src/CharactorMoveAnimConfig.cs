/*
 * Loads per-character movement animation settings from the scene config. It answers two questions:
 * which speed goes with a given animation, and whether an Animator state is one of a character's
 * move animations. Init groups rows by their id field, registers each row under both its walk and
 * run animation names, and records those names in a per-id set. The lookup methods read these two
 * maps, so they return null or false until Init has run.
 */
using System;
using System.Collections.Generic;
using QuabeRex.Utils;
using QuabeRex;
using UnityEngine;

[Serializable]
public class CharactorMoveAnimConfigItem
{
    public float defaultSpeed;
    public float walkSpeed;
    public string walkAnim;
    public float runSpeed;
    public string runAnim;

    public CharactorMoveAnimConfigItem()
    {

    }

    /// <summary>
    /// Any name other than runAnim, including unknown names, yields walkSpeed.
    /// </summary>
    public float GetSpeed(string anim)
    {
        if(anim == runAnim)
        {
            return runSpeed;
        }
        return walkSpeed;
    }
}


public class CharactorMoveAnimConfig  {

	private static CharactorMoveAnimConfig _instance;

    /// <summary>
    /// Maps each character id to a table from animation name to settings row. A row with both a
    /// walk and a run name appears twice, and both entries point at the same object.
    /// </summary>
    private Dictionary<string, Dictionary<string, CharactorMoveAnimConfigItem>> _charactorAnimItems = new Dictionary<string, Dictionary<string, CharactorMoveAnimConfigItem>>();
    /// <summary>
    /// Maps each character id to its set of walk and run animation names, which are checked against
    /// Animator states.
    /// </summary>
    private Dictionary<string, HashSet<string>> _charactorMoveAnims = new Dictionary<string, HashSet<string>>();

    private CharactorMoveAnimConfig()
    {

    }

    public static CharactorMoveAnimConfig Current
    {
        get
        {
            if (CharactorMoveAnimConfig._instance == null)
            {
                CharactorMoveAnimConfig._instance = new CharactorMoveAnimConfig();
            }
            return CharactorMoveAnimConfig._instance;
        }
    }

    public CharactorMoveAnimConfigItem GetAnimItem(string id, string key)
    {
        if(_charactorAnimItems.ContainsKey(id))
        {
            if (_charactorAnimItems[id].ContainsKey(key))
            {
                return _charactorAnimItems[id][key];
            }
        }
        return null;
    }

    /// <summary>
    /// Reports through moveAnim the first name in the set that the state matches. A HashSet has no
    /// fixed order, so if a state could match several names, which one is returned is not fixed. On
    /// false, moveAnim is empty.
    /// </summary>
    public bool IsMoveReturnAnim(string id, AnimatorStateInfo animatorStateInfo, out string moveAnim)
    {
        if (_charactorMoveAnims.ContainsKey(id))
        {
            foreach (string animName in _charactorMoveAnims[id])
            {
                if (animatorStateInfo.IsName(animName))
                {
                    moveAnim = animName;
                    return true;
                }
            }
        }
        moveAnim = string.Empty;
        return false;
    }

    public bool IsMove(string key, AnimatorStateInfo animatorStateInfo)
    {
        if (_charactorMoveAnims.ContainsKey(key))
        {
            foreach (string animName in _charactorMoveAnims[key])
            {
                if (animatorStateInfo.IsName(animName))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void Init()
    {
        // Both maps are cleared first, so calling Init again reloads rather than merges, even if
        // the new data turns out to be null.
        _charactorAnimItems.Clear();
        _charactorMoveAnims.Clear();

        string scriptName = "CharactorMoveAnimConfig";
        Dictionary<string, MTJSONObject> configData = null;

        configData = GameConfig.GetConfigCompeleteScene(scriptName);
        if (configData != null)
        {
            if (configData.Count != 1)
            {
                MTDebug.LogError("[CharactorMoveAnimConfig] Init ObjectConfig should has only one object.");
            }

            Dictionary<string, QuabeRex.Utils.MTJSONObject>.Enumerator etor = configData.GetEnumerator();

            etor.MoveNext();

            Dictionary<string, QuabeRex.Utils.MTJSONObject> table = etor.Current.Value.dict;
            if (table.Count > 0)
            {
                etor = table.GetEnumerator();
                while (etor.MoveNext())
                {
                    QuabeRex.Utils.MTJSONObject item = etor.Current.Value;

                    // Rows with no id fall under the empty-string id. Several rows may share one
                    // id, and each adds its own names.
                    string id = item.GetString("id", string.Empty);

                    if(!_charactorMoveAnims.ContainsKey(id))
                    {
                        _charactorMoveAnims.Add(id, new HashSet<string>());
                    }
                    if (!_charactorAnimItems.ContainsKey(id))
                    {
                        _charactorAnimItems.Add(id, new Dictionary<string, CharactorMoveAnimConfigItem>());
                    }

                    CharactorMoveAnimConfigItem animConfigItem = new CharactorMoveAnimConfigItem();
                    animConfigItem.walkAnim = item.GetString("walkAnim", string.Empty);
                    animConfigItem.runAnim = item.GetString("runAnim", string.Empty);
                    

                    // Speeds are stored as integers in hundredths, so a walkSpeed of 150 becomes
                    // 1.5f.
                    animConfigItem.walkSpeed = item.GetInt("walkSpeed", 0) / 100f;
                    animConfigItem.runSpeed = item.GetInt("runSpeed", 0) / 100f;

                    
                    // Empty names are skipped, so a row with only a walk animation can be found by
                    // that name alone.
                    if(!string.IsNullOrEmpty(animConfigItem.walkAnim))
                    {
                        _charactorAnimItems[id].Add(animConfigItem.walkAnim, animConfigItem);
                        _charactorMoveAnims[id].Add(animConfigItem.walkAnim);
                    }

                    if(!string.IsNullOrEmpty(animConfigItem.runAnim))
                    {
                        _charactorAnimItems[id].Add(animConfigItem.runAnim, animConfigItem);
                        _charactorMoveAnims[id].Add(animConfigItem.runAnim);
                    }
                    
                }
            }
            else
            {
                MTDebug.LogError("[CharactorMoveAnimConfig] Init ObjectConfig has no items.");
            }
        }
        else
        {
            MTDebug.LogError("[CharactorMoveAnimConfig] Init ObjectConfig is null");
        }
    }
}
