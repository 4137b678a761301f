using System.Collections.Generic;
using QuabeRex.Utils;
using UnityEngine;

/// <summary>
/// State of the bonus level.
/// </summary>
public class BonusDataManager
{
    private static BonusDataManager _instance;
    public static BonusDataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BonusDataManager();
            }
            return _instance;
        }
    }

    public LevelStatus BonusLevelStatus { get; private set; }

    private Dictionary<BirdType, List<SystemAwardItem>> _birdRewards = new Dictionary<BirdType, List<SystemAwardItem>>();
    private Dictionary<BirdType, string> _birdCutscenes = new Dictionary<BirdType, string>();
    private Dictionary<BirdType, int> _birdWeights = new Dictionary<BirdType, int>();
    private BirdType _birdType;
    private BirdType? _cheatBirdType;

    /// <summary>
    /// Reads LevelEndBonus (a row per bird: Reward items and Cutscene) and BirdsWeights (a row per
    /// bird: BirdsName and Weights). Only the first root entry of each config is read.
    /// </summary>
    public void Init()
    {
        _birdRewards.Clear();
        _birdCutscenes.Clear();
        _birdWeights.Clear();

        foreach (var row in GetRows(LevelEndBonusEnumsFileEnum.LevelEndBonus.ToString()))
        {
            BirdType bird = DataUtil.ParseEnum<BirdType>(row.Key);
            List<SystemAwardItem> rewards = new List<SystemAwardItem>();
            foreach (MTJSONObject item in row.Value[KeyLevelEndBonusEnum.Reward.ToString()].list)
            {
                rewards.Add(new SystemAwardItem(item));
            }
            _birdRewards[bird] = rewards;
            _birdCutscenes[bird] = row.Value.GetString(KeyLevelEndBonusEnum.Cutscene.ToString(), string.Empty);
        }

        foreach (var row in GetRows(LevelEndBonusEnumsFileEnum.BirdsWeights.ToString()))
        {
            BirdType bird = DataUtil.ParseEnum<BirdType>(row.Value[KeyBirdsWeightsEnum.BirdsName.ToString()].s);
            _birdWeights[bird] = row.Value[KeyBirdsWeightsEnum.Weights.ToString()].i;
        }
    }

    private static Dictionary<string, MTJSONObject> GetRows(string configName)
    {
        MTJSONObject conf = GameConfig.Instance.GetConfig(configName);
        if (conf == null)
        {
            MTDebug.LogError("BonusDataManager::Init: Config " + configName + " is null.");
            return new Dictionary<string, MTJSONObject>();
        }
        var enu = conf.dict.GetEnumerator();
        enu.MoveNext();
        return enu.Current.Value.dict;
    }

    public void Reset(UserModel user)
    {
        BonusLevelStatus = null;
        BonusLevelStatus = new LevelStatus(user, GetBonusLevel());
    }

    /// <summary>
    /// On the player's own map, run once per map entry: back from a won bonus level, the player
    /// gets the bird's LevelEndBonus reward and the bird flies off; otherwise the bonus level's
    /// bird, drawn by the birds' weights, sits in the bonus animal area, and tapping it opens the
    /// bonus level's start box.
    /// </summary>
    public void CheckBonusState()
    {
        MapManager map = MapManager.Current;
        if (map == null || !map.IsSelfMap() || BonusLevelStatus == null || BonusLevelStatus.Level <= 0)
            return;
        bool won = BonusLevelStatus.IsLastPass;
        if (won)
        {
            BonusLevelStatus.IsLastPass = false;
            List<SystemAwardItem> rewards;
            if (_birdRewards.TryGetValue(_birdType, out rewards))
            {
                foreach (SystemAwardItem item in rewards)
                    GameManager.Instance.User.GetAward(item, TrackGotSource.PassLevel);
            }
            string cutscene;
            if (_birdCutscenes.TryGetValue(_birdType, out cutscene) && CutsceneManager.Current != null)
                CutsceneManager.Current.Play(cutscene, CutsceneStartType.Event);
        }
        MapAnimalArea area = map.bonusLevelMapAnimalArea;
        if (area == null || !area.gameObject.activeInHierarchy)
            return;
        area.DestroyBonusBirds();
        if (won)
        {
            area.AddMapBird(_birdType, MapAnimalGenerateSource.BonusLevel);
            area.BirdsFlyToSouth(MapAnimalGenerateSource.BonusLevel);
            return;
        }
        _birdType = RandomBird();
        MapBird bird = area.AddMapBird(_birdType, MapAnimalGenerateSource.BonusLevel);
        if (bird != null)
            EventTriggerListener.Get(bird.gameObject).onClick += OnBirdClick;
    }

    private void OnBirdClick(GameObject bird)
    {
        if (MapManager.Current.IsPause())
            return;
        PopupPanelManager.Current.ShowStartBox(BonusLevelStatus.Level, PopupPanelWayType.Normal, ShowStartBoxReason.fromMapButton);
    }

    private BirdType RandomBird()
    {
        if (_cheatBirdType.HasValue)
            return _cheatBirdType.Value;
        int total = 0;
        foreach (int weight in _birdWeights.Values)
            total += weight;
        int roll = UnityEngine.Random.Range(0, total);
        foreach (var kv in _birdWeights)
        {
            if (roll < kv.Value)
                return kv.Key;
            roll -= kv.Value;
        }
        return MapAnimalArea.defaultBirdTypes[0];
    }

    /// <summary>
    /// The next bonus level after the current one in the configured list, wrapping round to the
    /// first; 0 when no bonus level is configured.
    /// </summary>
    public int GetBonusLevel()
    {
        LevelConfig[] list = GameConfig.Instance.GetBonusLevelList();
        if (list == null || list.Length == 0)
            return 0;
        int current = BonusLevelStatus != null ? BonusLevelStatus.Level : 0;
        foreach (LevelConfig level in list)
        {
            if (level.id > current)
                return level.id;
        }
        return list[0].id;
    }

    public void DeserializeFromJson(MTJSONObject json, UserDataDeserializeType type)
    {
        if (json != null && BonusLevelStatus != null)
            BonusLevelStatus.DeserializeFromJson(json, type);
    }

    public MTJSONObject SerializeToJson(UserDataSerializeType type)
    {
        return BonusLevelStatus.SerializeToJson(type);
    }

    /// <summary>
    /// Cheat: the bonus bird is this type from now on; the map's bird is replaced at once.
    /// </summary>
    public void Cheat_ASSIGN_BIRD_TYPE(string birdType)
    {
        _cheatBirdType = DataUtil.ParseEnum<BirdType>(birdType);
        CheckBonusState();
    }
}
