/*
 * Sets how many objects each pool should hold before play. On the map, every pool uses its
 * configured count. In a level, each pool group's count comes from how many matching cells,
 * collections and targets the level's grid actually has. DynamicConfigLevelPool first loads the
 * current level and grid through InitCurLevelData. It then counts per PoolGroup and writes the
 * results into countReal for every config in that group.
 */
using System.Collections.Generic;
using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;

public class HopPoolsManager : GameObjectPoolManager {
    private GridConfig _gridConf;
    private LevelConfig _levelConf;

    protected override bool ForceRefreshReloadCurScene()
    {
        // While the level robot is simulating and moving to the next level, the current scene's
        // pools are always refreshed.
        if (LevelRobot.IsSimulating() && LevelRobot.Instance.simNextLevel)
            return true;
        return base.ForceRefreshReloadCurScene();
    }

    protected override void DynamicConfigPool() {
        base.DynamicConfigPool();

        switch (_curPlace) {
            case PoolPlace.Level:
                DynamicConfigLevelPool();
                break;
            case PoolPlace.Map:
                GameObjectPoolManager.PoolObjConfig[] configs = GetConfig(_curPlace);
                foreach (GameObjectPoolManager.PoolObjConfig conf in configs) {
                    // On the map no counting is done: countReal simply copies countConfig for
                    // every entry.
                    conf.countReal = conf.countConfig;
                }
                break;
        }
    }

    private void DynamicConfigLevelPool() {
        GameObjectPoolManager.PoolObjConfig[] arr = GetConfig(_curPlace);
        if (arr != null && arr.Length > 0) {
            foreach (GameObjectPoolManager.PoolObjConfig config in arr) {
                // Every level pool starts at zero, so a group with no matching content in this
                // level gets no objects pooled.
                config.countReal = 0;
            }
        }
        Dictionary<PoolGroup, System.Collections.Generic.LinkedList<GameObjectPoolManager.PoolObjConfig>> grouped = GroupedPool();
        Dictionary<PoolGroup, int> dict = new Dictionary<PoolGroup, int>();
        // Every PoolGroup value starts at 0. A value of -1 marks a group that keeps its full
        // configured count. Default always keeps it.
        foreach (PoolGroup value in System.Enum.GetValues(typeof(PoolGroup))) {
            dict.Add(value, 0);
        }

        dict[PoolGroup.Default] = -1;
        InitCurLevelData();
        List<List<CellConfig>> data = _gridConf.cells;
        // Walks every row and column of the grid and skips empty cells. A single cell can add to
        // several groups, for example ice plus an element plus tiles.
        for (int i = 0; i < data.Count; i++) {
            for (int j = 0; j < data[i].Count; j++) {
                CellConfig config = data[i][j];
                if (config == null) {
                    continue;
                }

                if (config.addition != null && config.addition.type == AdditionType.IceLayer) {
                    dict[PoolGroup.Ice]++;
                }

                if (config.element != null) {
                    switch (config.element.type) {
                    // 需要Book的元素
                    case ElementType.Waffle:
                        dict[PoolGroup.Book]++;
                        break;
                    // 需要MiceBox的元素
                    case ElementType.MiceBox:
                        dict[PoolGroup.MiceBox]++;
                        break;
                    case ElementType.CupCake:
                        dict[PoolGroup.Cake]++;
                        break;
                    case ElementType.AntiqueBox:
                        dict[PoolGroup.AntiqueBox]++;
                        break;
                    case ElementType.Stone:
                        dict[PoolGroup.Stone]++;
                        break;
                    case ElementType.ColorCopier:
                        dict[PoolGroup.ColorCopier]++;
                        break;
                    case ElementType.CottonCandy:
                        dict[PoolGroup.CottonCandy]++;
                        break;
                    case ElementType.Jelly:
                        // A jelly needs a pool only when its colour is MagicMirror. Other jellies
                        // add nothing.
                        if (config.element.color == ElementColor.MagicMirror) {
                            dict[PoolGroup.MagicMirror]++;
                        }
                        break;
                    case ElementType.FireWork:
                        dict[PoolGroup.FireWork]++;
                        break;
                    case ElementType.Table:
                        dict[PoolGroup.Table]++;
                        break;
                    case ElementType.Lamp:
                        dict[PoolGroup.Lamp]++;
                        break;
                    case ElementType.CuckooClock:
                        dict[PoolGroup.CuckooClock]++;
                        break;
                    case ElementType.Door:
                        // Doors and telephones are not counted. Any single one makes the group use
                        // its configured count.
                        dict[PoolGroup.Door] = -1;
                        break;
                    case ElementType.Statue:
                        dict[PoolGroup.Statue]++;
                        break;
                    case ElementType.Telephone:
                        dict[PoolGroup.Telephone] = -1;
                        break;
                    }
                }

                if (config.obstacle != null && config.obstacle.type == ObstacleType.Pretzel) {
                    if (config.obstacle.type == ObstacleType.Pretzel) {
                        dict[PoolGroup.Pretzel]++;
                    }
                }

                if (config.addition != null && config.addition.type == AdditionType.Tiles) {
                    dict[PoolGroup.Tile]++;
                }
            }
        }

        for (int k = 0; k < _gridConf.collections.Count; k++) {
            // Each ToyUnicorn collection adds one to the Invelop group.
            if (_gridConf.collections[k].type == CollectionType.ToyUnicorn) {
                dict[PoolGroup.Invelop]++;
            }
        }

        if (_levelConf != null) {
            if (_levelConf.targets != null && _levelConf.targets.Count > 0) {
                // Targets can only switch a group to its configured count; they never add to a
                // count.
                foreach (TargetConfig conf in _levelConf.targets) {
                    switch (conf.type) {
                    case ItemType.Addition:
                        //red carpet
                        if (conf.subType == 5) {
                            dict[PoolGroup.RedCarpet] = -1;
                        }
                        break;
                    case ItemType.Element:
                        //marked jelly
                        if (conf.subType == 38) {
                            dict[PoolGroup.MarkedJelly] = -1;
                        }
                        break;
                    default:
                        break;
                    }
                }
            }
        }

        // Writes the results. For example, a level with 3 ice-layer cells gives every config in
        // Ice a countReal of 3, while a -1 group copies countConfig. Each PoolGroup value must be
        // a key in GroupedPool's result, or the indexer throws.
        foreach (System.Collections.Generic.KeyValuePair<PoolGroup, int> pair in dict) {
            System.Collections.Generic.LinkedList<GameObjectPoolManager.PoolObjConfig> list = grouped[pair.Key];
            foreach (GameObjectPoolManager.PoolObjConfig conf in list) {
                if (pair.Value >= 0) {
                    conf.countReal = pair.Value;
                } else {
                    conf.countReal = conf.countConfig;
                }
            }
        }
    }


    private void InitCurLevelData()
    {
        int sId = 0;
        // A level-editor test config takes precedence and brings its own seed index. Otherwise the
        // current level's config is used with seed 0.
        if (LevelEditor.LevelEditorController.testLevelConf != null)
        {
            _levelConf = LevelEditor.LevelEditorController.testLevelConf;
            sId = LevelEditor.LevelEditorController.testLevelSeed;
        }
        else
        {
            int levelNum = GameManager.Instance.currLevel;
            _levelConf = GameConfig.Instance.GetLevel(levelNum);
            // The seeds are loaded lazily from the "seeds_" plus level-number config the first
            // time, and they stay on the level config after that. If that config has no "seeds"
            // entry, an error is logged.
            if (_levelConf.seeds == null)
            {
                string key = "seeds_" + levelNum;
                Dictionary<string, QuabeRex.Utils.MTJSONObject> dict = GameConfig.Instance.GetConfig(key).dict;
                if (dict != null && dict.ContainsKey("seeds"))
                {
                    List<QuabeRex.Utils.MTJSONObject> list = dict["seeds"].list;
                    _levelConf.SetSeeds(list);
                }
                else
                {
                    MTDebug.LogError("LoadingScene::LoadLevelSeeds: <" + key + "> is missing.");
                }
            }
            sId = 0;
        }
        // The grid used for counting is the first grid of the chosen seed.
        _gridConf = _levelConf.seeds[sId].grids[0];
    }

}
