/*
 * Holds one seed's board setup: grids, generators, weights, target finder, item generator manager,
 * initial-unmatch rules and collection randomization. It is parsed from a JSON dictionary and
 * written back by GetJsonData. The JSON constructor fills collR first from the root and then from
 * each grid's collections. It builds generators only after levelGenerator so that each generator
 * can take its color weights. Grids can also be looked up by id or added after construction.
 */
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Utils;

public class SeedConfig
{
    public int seedId;
    public List<GridConfig> grids;
    public List<GeneratorConfig> generators;
    public LevelGenerateWeightConfig levelGenerator;
    public FishTargetFinderConfig fishTargetFinder;
    public ItemGeneratorManagerConfig itemGeneratorManager;
    public InitUnmatchConfig initUnmatchConf;
    public CollectRandomConfig collR;

    /// <summary>
    /// Only grids is created here; every other section stays null until assigned.
    /// </summary>
    public SeedConfig()
    {
        grids = new List<GridConfig>();
    }

    public SeedConfig(Dictionary<string, MTJSONObject> json)
    {
        if (json.ContainsKey("id"))
        {
            // Without an "id" key, seedId stays 0.
            seedId = json["id"].i;
        }       
        collR = new CollectRandomConfig();
        collR.ParseJson(json);
        // "grids" is read without a key check, so it must be present.
        List<MTJSONObject> _grids = json["grids"].list;
        grids = new List<GridConfig>(_grids.Count);
        for (int i = 0; i < _grids.Count; i++)
        {
            GridConfig gridConfig = new GridConfig(_grids[i].dict);
            grids.Add(gridConfig);
            // Each grid's collections are merged into collR after the root-level parse.
            collR.ParseConfig(gridConfig.collections);
        }
        // levelGenerator is parsed before generators because each generator receives it; when it
        // is absent, null is passed to SetLevelColorWeight.
        if (json.ContainsKey("levelGenerator"))
        {
            levelGenerator = new LevelGenerateWeightConfig(json["levelGenerator"].dict);
        }
        if (json.ContainsKey("generators"))
        {
            generators = new List<GeneratorConfig>();
            List<MTJSONObject> _generators = json["generators"].list;
            for (int i = 0; i < _generators.Count; i++)
            {
                GeneratorConfig generatorConfig = new GeneratorConfig(_generators[i].dict);
                generatorConfig.SetLevelColorWeight(levelGenerator);
                generators.Add(generatorConfig);
            }
        }
        if (json.ContainsKey("fishTargetFinder"))
        {
            fishTargetFinder = new FishTargetFinderConfig(json["fishTargetFinder"].dict);
        }

        if (json.ContainsKey("itemGeneratorManager"))
        {
            itemGeneratorManager = new ItemGeneratorManagerConfig(json["itemGeneratorManager"].dict);
        }
        if (json.ContainsKey("initUnmatch"))
        {
            initUnmatchConf = new InitUnmatchConfig(json["initUnmatch"]);
        }
    }

    /// <summary>
    /// Linear search that returns the first grid with the given id, or null.
    /// </summary>
    public GridConfig GetGridConfig(int id)
    {
        for (int i = 0; i < grids.Count; i++)
        {
            GridConfig grid = grids[i];
            if (grid.id == id)
            {
                return grid;
            }
        }

        return null;
    }

    public void AddGridConfig(GridConfig grid)
    {
        grids.Add(grid);
    }

    public List<string> GetGridList()
    {
        List<string> list = new List<string>();
        for (int i = 0; i < grids.Count; i++)
        {
            GridConfig gridConfig = grids[i];
            // Concatenating with an empty string turns the id into its decimal text.
            list.Add(gridConfig.id + string.Empty);
        }

        return list;
    }

    #region JsonIO

    public MTJSONObject GetJsonData()
    {
        MTJSONObject result = MTJSONObject.CreateDict();
        result.Add("id", seedId);
        MTJSONObject gridJson = MTJSONObject.CreateList();
        result.Add("grids", gridJson);
        for (int i = 0; i < grids.Count; i++)
        {
            gridJson.Add(grids[i].GetJsonData());
        }

        MTJSONObject generatorJson = MTJSONObject.CreateList();
        result.Add("generators", generatorJson);
        // "generators" is always written, as an empty list when there are none, while the other
        // optional sections are omitted when null.
        if (generators != null)
            for (int i = 0; i < generators.Count; i++)
            {
                generatorJson.Add(generators[i].GetJsonData());
            }

        if (levelGenerator != null)
        {
            result.Add("levelGenerator", levelGenerator.GetJsonData());
        }
        if (collR != null)
        {
            // Only the "collR" entry of collR's own JSON is stored under the root's "collR" key.
            result.Add("collR", collR.GetJsonData()["collR"]);
        }        
        if (fishTargetFinder != null)
        {
            result.Add("fishTargetFinder", fishTargetFinder.GetJsonData());
        }

        if (itemGeneratorManager != null)
        {
            result.Add("itemGeneratorManager", itemGeneratorManager.GetJsonData());
        }
        if (initUnmatchConf != null)
        {
            result.Add("initUnmatch", initUnmatchConf.GetJsonData());
        }
        return result;
    }
    #endregion
}
