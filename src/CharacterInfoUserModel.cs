/*
 * Keeps the user's unlocked characters, keyed by character id, together with the fun facts
 * unlocked for each, and stores them as a JSON dictionary under the characterInfos key.
 * SetUserModel must be called first, because both serialization paths read the user model and
 * return early when it has no current user. A payload carrying the updateJson tag also replays the
 * character and fun-fact unlocks of every finished task. A ServerOverride load clears the existing
 * entries before reading. Unlocks made through the public methods raise the nested
 * CharacterItemModel's new-info flag.
 */
using System;
using System.Collections.Generic;
using QuabeRex.Utils;
using UnityEngine;

public class CharacterInfoUserModel : IDataModel
{
    #region 序列化Tag

    public const string SERIALIZE_KEY_MAIN = "characterInfos";
    /// <summary>
    /// This key and the one below are written inside each character's own JSON object by
    /// CharacterItemModel.
    /// </summary>
    const string SERIALIZE_KEY_NEW_INFO = "infoChecked";
    const string SERIALIZE_KEY_FUN_FACTS = "UFF";
    /// <summary>
    /// A marker key in the incoming dictionary, not a character id. It is stripped before the
    /// entries are read.
    /// </summary>
    public static string UPDATE_JSON_TAG = "updateJson";
    #endregion

    UserModel _userModel;
    Dictionary<string, CharacterItemModel> _unlockedCharacters = new Dictionary<string, CharacterItemModel>();

    public CharacterInfoUserModel()
    {
    }

    public Dictionary<string, CharacterItemModel> unlockedCharacters
    {
        get { return _unlockedCharacters; }
    }

    public CharacterItemModel GetCharacterById(string cId)
    {
        // Returns null for any id that has not been unlocked.
        CharacterItemModel res = null;
        _unlockedCharacters.TryGetValue(cId, out res);
        return res;
    }

    public void ChangeUID()
    {
    }

    public MTJSONObject SerializeToJson(UserDataSerializeType type)
    {
        if (_userModel.CurrUser == null)
        {
            return null;
        }
        MTJSONObject jsonData = MTJSONObject.CreateDict();

        // Each character is written under its id, holding its fun fact list and new-info flag.
        foreach (var charactor in _unlockedCharacters)
        {
            jsonData.Add(charactor.Key, charactor.Value.SerializeToJson(type));
        }

        return jsonData;
    }

    public void DeserializeFromJson(MTJSONObject jsonData, UserDataDeserializeType type)
    {
        if (_userModel.CurrUser == null)
        {
            return;
        }
        if (jsonData != null)
        {
            bool needUpdateInfo = jsonData.dict.ContainsKey(UPDATE_JSON_TAG);
            if (needUpdateInfo)
            {
                // Removed before enumeration, otherwise the loop below would turn the marker into
                // a character entry.
                jsonData.dict.Remove(UPDATE_JSON_TAG);
            }
            if (type == UserDataDeserializeType.ServerOverride)
            {
                // Without ServerOverride, entries are added on top of existing ones, and
                // Dictionary.Add throws an ArgumentException for an id already present.
                this.Reset();
            }
            var dict_enum = jsonData.dict.GetEnumerator();
            while (dict_enum.MoveNext())
            {
                string cId = dict_enum.Current.Key;
                CharacterItemModel userCharactor = new CharacterItemModel(_userModel, cId, false);
                userCharactor.DeserializeFromJson(dict_enum.Current.Value, type);
                _unlockedCharacters.Add(cId, userCharactor);
            }

            if (needUpdateInfo)
            {
                // Replays each finished task's unlocks with checkedInfo false. Characters and fun
                // facts already loaded from JSON are skipped by the checks inside the unlock
                // methods.
                List<string> finishedTasks = _userModel.GetTasks(TaskStatus.Finish);
                foreach (var tUID in finishedTasks)
                {
                    TaskItem task = TaskConfig.Current.GetItem(tUID);
                    this.UnlockCharactorsWithCheck(false, task.UnLockCharactors);
                    this.UnlockFunFactsWithCheck(false, task.UnlockFunFacts);
                }
            }
        }
    }

    public string GetMainKey()
    {
        return SERIALIZE_KEY_MAIN;
    }

    public DataModelPriority GetPriority()
    {
        return DataModelPriority.Low;
    }

    public void Reset()
    {
        _unlockedCharacters.Clear();
    }

    public void SetUserModel(UserModel user)
    {
        _userModel = user;
    }

    public void UnlockCharactors(params string[] charactorIds)
    {
        this.UnlockCharactorsWithCheck(true, charactorIds);
    }

    private void UnlockCharactorsWithCheck(bool checkedInfo, params string[] charactorIds)
    {
        // A null or empty list does nothing. Ids already unlocked are skipped, so their existing
        // flags and fun facts stay untouched.
        if (charactorIds == null || charactorIds.Length == 0)
        {
            return;
        }
        foreach (var cId in charactorIds)
        {
            if (_unlockedCharacters.ContainsKey(cId) == false)
            {
                 _unlockedCharacters.Add(cId, new CharacterItemModel(_userModel, cId, checkedInfo));
            }
        }

    }

    public void UnlockFunFacts(params string[] funFactIds)
    {
        this.UnlockFunFactsWithCheck(true, funFactIds);
    }

    private void UnlockFunFactsWithCheck(bool checkedInfo, params string[] funFactIds)
    {
        // Ids missing from the fun fact config are ignored. The owning character is unlocked
        // first, so the TryGetValue below then finds it.
        foreach (var funFactId in funFactIds)
        {
            FunFactItem funFact = null;
            if (CharacterInfoConfig.Current.funfacts.TryGetValue(funFactId, out funFact))
            {
                UnlockCharactors(funFact.characterId);
                CharacterItemModel charactor = null;
                if (_unlockedCharacters.TryGetValue(funFact.characterId, out charactor))
                {
                    charactor.UnlockFunFact(funFact.funFactId, checkedInfo);
                }
            }
        }
    }

    #region 角色解锁信息

    public class CharacterItemModel
    {
        UserModel _userModel;

        string _charactorId = string.Empty;
        /// <summary>
        /// Marks the character as having unseen information. It is serialized under the infoChecked
        /// key.
        /// </summary>
        bool _newInfoToCheck = false;
        List<string> _unlockedFunFacts = new List<string>();

        public CharacterItemModel(UserModel user, string id, bool showNitice)
        {
            _userModel = user;
            _charactorId = id;
            _newInfoToCheck = showNitice;
            _unlockedFunFacts = new List<string>();
        }

        public List<string> unlockedFunFacts
        {
            get { return _unlockedFunFacts; }
        }

        public bool NewInfoToCheck
        {
            get { return _newInfoToCheck; }
            set { _newInfoToCheck = value; }
        }

        public void UnlockFunFact(string funFactId, bool checkedInfo)
        {
            if (!_unlockedFunFacts.Contains(funFactId))
            {
                // The OR only ever raises the flag, so an unlock with checkedInfo false never
                // clears a pending notice. Duplicate ids are ignored entirely.
                NewInfoToCheck |= checkedInfo;
                _unlockedFunFacts.Add(funFactId);
            }
        }

        #region IDataModel implement

        public MTJSONObject SerializeToJson(UserDataSerializeType type)
        {
            MTJSONObject jsonData = MTJSONObject.CreateDict();

            MTJSONObject unlockedFunFacts = MTJSONObject.CreateList();
            foreach (var unlockedFunFact in this.unlockedFunFacts)
            {
                unlockedFunFacts.Add(unlockedFunFact);
            }
            // The resulting object has the shape {"UFF": [fun fact ids], "infoChecked": flag}.
            jsonData.Add(SERIALIZE_KEY_FUN_FACTS, unlockedFunFacts);
            jsonData.Add(SERIALIZE_KEY_NEW_INFO, _newInfoToCheck);

            return jsonData;
        }

        public void DeserializeFromJson(MTJSONObject jsonData, UserDataDeserializeType type)
        {
            MTJSONObject arrFunfact = null;
            // When the key is missing, the list keeps its contents. Loaded ids are appended
            // without checking for duplicates.
            if (jsonData.TryGet(SERIALIZE_KEY_FUN_FACTS, out arrFunfact))
            {
                for (int i = 0; i < arrFunfact.count; i++)
                {
                    string funfact = arrFunfact[i].s;
                    _unlockedFunFacts.Add(funfact);
                }
            }
            _newInfoToCheck = jsonData.GetBool(SERIALIZE_KEY_NEW_INFO, _newInfoToCheck);
        }

        #endregion
    }

    #endregion
}
