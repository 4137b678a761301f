namespace LevelEditor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    using QuabeRex.Utils;

    // The editor scene: opens a level (saved by the editor, shipped in the configs, or new), saves it and hands it to test play.
    public class LevelEditorController : MonoBehaviour
    {
        // The level being edited: its whole data as the level file holds it (LevelConfig's fields and its seeds) and
        // the model of the grid edited, the first grid of the first seed.
        public class LevelModel
        {
            public event Action<LEGridModel> GridInitEnd;

            public int level { get; private set; }
            public MTJSONObject data { get; private set; }
            public LEGridModel gridModel { get; private set; }

            public int seedId
            {
                get { return data["seeds"][0].GetInt("id"); }
            }

            public void Init(int level, MTJSONObject data)
            {
                this.level = level;
                this.data = data;

                MTJSONObject seeds = data["seeds"];
                if (seeds == null || seeds.count == 0)
                {
                    seeds = MTJSONObject.CreateList();
                    MTJSONObject seed = MTJSONObject.CreateDict();
                    seed.Add("id", 0);
                    seeds.Add(seed);
                    data.Set("seeds", seeds);
                }
                MTJSONObject grids = seeds[0]["grids"];
                if (grids == null || grids.count == 0)
                {
                    grids = MTJSONObject.CreateList();
                    grids.Add(CreateGridData());
                    seeds[0].Set("grids", grids);
                }

                gridModel = new LEGridModel();
                gridModel.Init(grids[0]);
                if (GridInitEnd != null)
                {
                    GridInitEnd(gridModel);
                }
            }
        }

        private const int _newLevelMoves = 20;
        private const int _newGridSize = 9;

        public static LevelEditorController current { get; private set; }
        public static LevelModel levelModel { get; private set; }
        public static int editLevel { get; set; }
        public static bool isAppQuitting { get; private set; }
        public static LevelConfig testLevelConf { get; set; }
        public static int testLevelSeed { get; set; }

        public LEGrid grid;

        private LELevelDB _db;

        // Where the grid takes pointer input, in screen pixels.
        public Rect gridScreenRect
        {
            get { return new Rect(0f, 0f, Screen.width, Screen.height); }
        }

        // What the camera shows, in world units: the frame the grid is fitted and kept in.
        public Rect gridCameraRect
        {
            get
            {
                Camera cam = Camera.main;
                float halfH = cam.orthographicSize;
                float halfW = halfH * cam.aspect;
                Vector3 center = cam.transform.position;
                return new Rect(center.x - halfW, center.y - halfH, halfW * 2f, halfH * 2f);
            }
        }

        void Awake()
        {
            current = this;
            levelModel = new LevelModel();
            _db = new LELevelDB();
        }

        // Back from a test play the level config under test is dropped, so the rest of the game plays its own levels.
        // The level opens one frame later, once the grid has started and listens to the level model.
        IEnumerator Start()
        {
            testLevelConf = null;
            yield return null;
            OpenLevel(GetLevelToOpen());
        }

        void OnDestroy()
        {
            if (current == this)
            {
                current = null;
            }
        }

        void OnApplicationQuit()
        {
            isAppQuitting = true;
        }

        public void OpenLevel(int level)
        {
            MTJSONObject data = null;
            if (_db.HasLevelData(level))
            {
                data = _db.ReadLevelData(level);
            }
            if (data == null)
            {
                data = ReadShippedLevel(level);
            }
            if (data == null)
            {
                data = CreateLevelData(level);
            }
            levelModel.Init(level, data);

            MTJSONObject prefs = _db.ReadPrefs() ?? MTJSONObject.CreateDict();
            prefs.Set("level", level);
            _db.WritePrefs(prefs);
        }

        // Repairs what the grid finds broken, then writes the grid into the level data and the data into the level
        // file, with its meta data (the data's md5 and the save time). Save moves the grid's borders in the level data to
        // start at row 0, col 0 as the saved cells do; a grid that did not start there is opened again from the file, so
        // the editor goes on in the saved coordinates.
        public bool SaveLevel()
        {
            grid.Validate();
            levelModel.gridModel.Save();
            int level = levelModel.level;
            if (!_db.WriteLevelData(level, levelModel.data))
            {
                return false;
            }
            if (levelModel.gridModel.rowMin != 0 || levelModel.gridModel.colMin != 0)
            {
                OpenLevel(level);
            }
            MTJSONObject meta = MTJSONObject.CreateDict();
            meta.Add("md5", _db.GetLevelDataMD5(level));
            meta.Add("saveTime", DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            return _db.WriteLevelMetaData(level, meta);
        }

        // Saves, then plays the level as edited with its seed; the level scene's way back to the map returns here.
        public void TestLevel()
        {
            SaveLevel();
            GameManager.Instance.TestLevelSeed(levelModel.level, levelModel.seedId, levelModel.data);
        }

        // The level asked for, else the one edited last, else the first saved one, else level 1.
        private int GetLevelToOpen()
        {
            if (editLevel > 0)
            {
                return editLevel;
            }
            MTJSONObject prefs = _db.ReadPrefs();
            if (prefs != null && prefs.GetInt("level") > 0)
            {
                return prefs.GetInt("level");
            }
            int first = _db.GetFirstLevelId();
            return first > 0 ? first : 1;
        }

        // The level's entry of the "levels" config with the seeds of its "seeds_<level>" config.
        private static MTJSONObject ReadShippedLevel(int level)
        {
            if (GameConfig.Instance.GetLevel(level) == null)
            {
                return null;
            }
            List<MTJSONObject> levels = GameConfig.Instance.GetConfig("levels")["levels"].list;
            for (int i = 0; i < levels.Count; i++)
            {
                if (levels[i].GetInt("id") != level)
                {
                    continue;
                }
                MTJSONObject data = levels[i].Clone();
                if (data["seeds"] == null)
                {
                    MTJSONObject seedsConf = GameConfig.Instance.GetConfig("seeds_" + level);
                    if (seedsConf != null && seedsConf["seeds"] != null)
                    {
                        data.Set("seeds", seedsConf["seeds"].Clone());
                    }
                }
                return data;
            }
            return null;
        }

        private static MTJSONObject CreateLevelData(int level)
        {
            MTJSONObject data = MTJSONObject.CreateDict();
            data.Add("id", level);
            data.Add("moves", _newLevelMoves);
            data.Add("targets", MTJSONObject.CreateList());
            return data;
        }

        private static MTJSONObject CreateGridData()
        {
            MTJSONObject grid = MTJSONObject.CreateDict();
            grid.Add("id", 0);
            grid.Add("startRow", 0);
            grid.Add("startCol", 0);
            grid.Add("rowSpan", _newGridSize);
            grid.Add("colSpan", _newGridSize);
            return grid;
        }
    }
}
