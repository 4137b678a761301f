/*
 * Holds the game's fixed tuning constants and drives the loading of packed configuration data.
 * Load starts a coroutine that picks a configuration file through the lazily computed groupID and
 * confVersion properties. It reads that file and the bundled base file into byte buffers and
 * indexes each named entry's offset, and GetConfig later decodes single entries on demand,
 * preferring the chosen file over the base one. CheckUpdate asks a version service for a newer
 * configuration and saves it under the persistent Config folder, where confVersion finds it the
 * next time it is computed. ParseLevels and GetLevel keep level lookups, and static helpers supply
 * device policy, text substitution and per-type hit-point tables.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using QuabeRex;
using QuabeRex.Utils;


/// <summary>
/// This class is for loading global gameplay parameter configuration.
/// Generally put parameters that can be balanced as fields, and
/// UI configuration put in UIConfig class. 
/// </summary>
public class GameConfig : Singleton<GameConfig>
{
    public delegate void OnLoadComplete();
    /// <summary>
    /// Raised from LoadConfig only when every requested file loaded without error. After any
    /// failure it is never raised, and since Load sets its guard before starting, loading is not
    /// retried.
    /// </summary>
    public event OnLoadComplete LoadComplete;

    // Game name and Version infomation
    public const string BUILD_TAG = "[r14.1]180608c_nodebug_android_split (下3:42)";
    public const string APP_VERSION = "1.19.1";                                 // Project version
    public const string APP_NAME = "Matchington Mansion";                       // Project name
    public const string APP_ID = "1019";                                                    // Project ID
    /// <summary>
    /// UpdateFromServer appends this to the request JSON before hashing it into the "sign" header,
    /// so the server must hold the same value.
    /// </summary>
    public const string APP_KEY = "YOUR_APP_KEY";                           // Project Key is checkout with server, can'tbe changed
    public const string APP_VERSION_NAME = "hop";                               // Project's version name

    // Game view event
    public const string UI_VIEW_SHOW_START = "UI_VIEW_SHOW_START";              // When an UIView start to show, this event will be triggered.
    public const string UI_VIEW_SHOW_FINISHED = "UI_VIEW_SHOW_FINISHED";        // When an UIView show finished, this event will be triggered.
    public const string MAP_OBJECT_ON_CLICK = "MAP_OBJECT_ON_CLICK";        // When you click on a map's object, this will be triggered.

    // Game AB policy
    public const string AB_DEFAULT_POLICY = "d";    // Default policy of game's AB policy
    public const string AB_SMALL_POLICY = "s";      // A small memory using policy of game's AB policy

    // Corresponding task name in ConfData/GameConfig.conf file
    public const string VISITING_UNLOCK_TASK = "T_EntranceMeettheNeighbors";    // Task for unlock visiting feature.
    public const string WISHING_TREE_UNLOCK_TASK = "T_BedroomCleanWishtree";    // Task for unlock wishing tree feature.

    // Constant versioning server url
    public const string VERSION_SERVICE = "https://conf-service.example/query";
    public const string VERSION_SERVICE_CHEAT = "https://conf-service-beta.example/query";

    // Map object editor hold time
    public const float MAP_EDITORHOLD_BASE = 0.2f;
    public const float MAP_EDITORHOLD_THRESHOLD = 0.5f;

    public const int WINDOW_BG_PER_LEVEL = 15;  // How many levels has the same background window.
    public const int WINDOW_BG_COUNT = 8;       // There are how many kinds of window backgrounds.

    public const int FLYMOB_ROUND_MAX_FILL_NUM = 2;

    /// <summary>
    /// GetSpawnNumber also returns this count for ElementType.HoneyJar.
    /// </summary>
    public const int HONEYJAR_HONEY_COUNT = 9;              // How many honey will be generated after a honey jar been exploded.
    public const float COMPLEX_BORN_TIME = 0.3f;
    public const float HONEYJAR_EXPLODE_SPEED = 8f;         // The speed of honeys in honey jar.
    public const float STRIPED_EXPLODE_SPEED = 19f;         // The speed of a striped type prop.
    public const float STRIPED_EXPLODE_TIME = 0.4f;         // The time for a striped prop to fly across.
    public const float SQUARE_STRIP_EXPLODE_DELAY = 0.2f;   // The delay time for striped prop explosion after been exploded.
    public const float COLOR_COLOR_EXPLODE_DELAY = 2.7f;    // Delay time for emit bullets when match two color balls.

    /// <summary>
    /// Faster color bullet when with magic mirror.
    /// </summary>
    public const float COLOR_COLOR_EXPLODE_DELAY_MAGIC_MIRROR = 0.6f;
    public const float COLOR_COLOR_EXPLODE_SPEED = 12f;     // Explosion speed for a color bullet.
    public const float COLOR_COLOR_EXPLODE_TIME = 1.2f;     // White time for a bullet be explosed.
    public const float SQUARE_2ND_EXPLODE_DELAY = 0.3f;     // Delay time for explosion after exploded by striped type.
    public const float VISIT_WAIT_SERVER_TIME_LENGTH = 7f;  // Max length pausing to get visit data from server.
    public const int SKINGROUP_INIT_COUNT = 3;              // Default classic skin of avatar.
    /// <summary>
    /// FormateString passes this key to UserModel.GetObjectName to fill the &lt;P0&gt; token.
    /// </summary>
    public const string PLAY_NAME_KEY = "P0";               // The name of game user.
    public const string CONF_CRY_KEY = "CONF_KEY_PLACEHOLDER";        // Key of config file.
    public const float PARTICLE_ZOREDER = -10f;             // Particle layer position.

    #region Sprawl timer's variable
    public const int DEFAULT_MAX_VISIBLE_ROWS = 9;
    public const int DEFAULT_MAX_VISIBLE_COLS = 12;
    #endregion


    #region Animation effect timer's variable
    public const float SWAP_TIME = 0.167f;              // Duration of elements exchanging position.
    public const float SWAP_SCALE = 1.3f;               // Scaled size when exchange position.

    public const float COMPLEX_GATHER_TIME = 0.1f;      // Time of complex type elements gathering to center when matching.
    public const float ELIMINATE_TIME = 0.334f;         // The duration of elements vanishing animation.
    public const float GIFT_ELIMINATE_TIME = 0.0f;      // The duration of gift elements vanishing animation.
    public const float COMPLEX_COMBIN_TIME = 0.7f;      // Duration of complex type combine together.
    public const float COLOR_PROP_DELAY_TIME = 1.55f;   // Delay time for a complex contains color element.

    public const float COMPLEX_SQUAREMATCH_TIME = 0.18f;// Time for two a striped and b combine together.

    public const float SQUARE_EXPLODE_RECV_DELAY = 0.5f;// When the explosion effects covered the element, they will give back a square ice tile.
    public const float FLYMOB_RECV_DELAY = 0.35f;       // FlyMob ower back a honey jar to its location after its explosion.
    public const float MICEBOX_RECV_DELAY = 0.5f;
    public const float ANTIQUEBOX_RECV_DELAY = 0.35f;
    public const float FIREWORK_RECV_DELAY = 1.25f;
    public const float GIFT_GATHER_TIME = 0.15f;        // The duration of a gift element gathered to center when matching.
    public const float SQUARE_STRIP_DELAY = 0.2f;       // The explosion time interval of two striped type elements.
    public const float SPRAWL_JAM_INTERVAL = 0.1f;      // Each jam is created with an interval which was declared here.
    public const float STRIPED_EXPLODE_INTERVAL = 0.05f;//Each striped explosion would be created of interval between each generation.
    /// <summary>
    /// Evaluates to about 0.0167 seconds, one frame at 60 frames per second. The next two constants
    /// share this value.
    /// </summary>
    public const float SQUARE_EXPLODE_TIME = 1.0f / 60;          // The time interval between a square turn into a smaller after been collected.
    public const float SQUARE_STRIP_EXPLODE_TIME = 1.0f / 60;    // The time of checking the explosion effect comes to others.
    public const float BIG_SQUARE_EXPLODE_TIME = 1.0f / 60;      // The time of checking the square explosion comes to element.
    public const float COLOR_WITH_COLOR_INTERVAL = 0.03f;   // When two color elements matching, white bullets would be created of this interval.
    public const float COLOR_TRIGGER_INTERVAL = 0.2f;   // Each explosion of color bullet would be created of this interval.
    public const float COLOR_START_TRAIL_INTERVAL = 0.05f;  // Each jammed element would be created a flying bullet for collecting.
    public const float JAMMING_TIME_MAX_TRIGGER_INTERVAL = 0.7f;    // When the bullets are nearly exploded all elements, this needs to be slow down.
    public const float JAMMING_TIME_MIN_TRIGGER_INTERVAL = 0.1f;

    public const float COLOR_TRAIL_FLY_TIME = 0.2f; // Average time of a bullet flys to the jammed element.
    public const float COLOR_EXPLODE_TIME = 0.2f;

    /// <summary>
    /// The border used for adjust the effect of color bullet exploding square elements.
    /// </summary>
    public const float COLOR_DELAY_TIME = 0.6f;

    /// <summary>
    /// Time of if color bullet can't find any element to jam process will ends.
    /// </summary>
    public const float JAMMING_TIME_DURATION = 2.1f;

    /// <summary>
    /// Each jammed element would be created a flying bubble for collecting.
    /// </summary>
    public const float DYE_TRIGGER_INTERVAL = COLOR_START_TRAIL_INTERVAL;   // Each explosion of dye bubble would be created of this interval.
    public const float DYE_BUBBLE_SPLASH_TIME = 0.5f;

    public const float DYE_EXPLODE_TIME = 0.2f;

    /// <summary>
    /// The border used for adjust the effect of color bullet exploding square elements.
    /// </summary>
    public const float DYE_DELAY_TIME = 0.1f;

    public const float FORM_BOMB_TIME = 0.167f;     // Duration time of a gift element transform to a bomb.
    #endregion


    #region Element moving variable
    public const float MOVE_SPEED = 3.3f;           // Elements moving velocity.
    public const float MOVE_SPEED_MAX = 18f;         // The max moving velocity that the elements were given.
    public const float MOVE_ACCELERATION = 28; // Thr element flying acceleration.
    public const float MOVE_ACCELERATION_OUT_OF_VIEW = 8;   // Thr element flying acceleration out of visibale area.

    public const float BUBBLE_MOVE_SPEED = 4f;

    public const float ANIM_BUBBLE_MOVE_TIME = 0.467f;

    public const float CONVEYOR_MOVE_SPEED = 6f;

    // For cal the move end time.
    // should equal to Update's period time.
    public const float MOVE_END_CHECK_DELAY = 1f / 12;

    public const float ITEM_FLY_TO_TARGET = 0.8f;   // Elements flying seconds. For objective props creation.
    #endregion


    #region Props time limitation variable
    public const float PROP_SPOON_TIME = 1.3f;  // Time length of spoon elements moving around.
    public const float PROP_CROSS_TIME = 0.8f;  // Striped type elements exploded duration.
    public const float PROP_COLOR_TIME = 0.4f;  // Duration of color bullet flying around to exploding.

    public const float PROP_ADD_5_MOVES = 0.1f; // It will delay 0.1 seconds for add moves after each score animation finished.
    #endregion



    #region Conf group version
    // Data version,  if the data structure of the conf file changes must be +1
    public static int CONF_DATA_VERSION = 1;
    // Conf group version, is used to distinguish conf group.
    public static readonly int[] CONF_VERSIONS = new int[] { 140000, 140001, 140002 };
    #endregion


    #region Trigger variable
    public const bool MATCH_TRIGGER_SIDEELIM = true;
    public const bool EXPLOSION_TRIGGER_SIDEELIM = true;
    public const bool DESTRUCT_TRIGGER_SIDEELIM = false;
    public const bool SPOON_TRIGGER_SIDEELIM = true;
    public const bool CRUSH_WHEN_ELIMINATED = true;
    public const bool CRUSH_WHEN_SIDEELIMED = false;
    #endregion

    #region Debug variable
    public const bool DEBUG_MOVE_INFO = false;
    #endregion

    #region Hint control variable
    // Time when showing direction hint demo on list systems
    public static float DIR_INTERVAL = 20;
    // Hint interval, hints showing once for a level when this interval passed.
    public static float HINT_INTERVAL = 5f;
    #endregion

    #region Strip bomb explosion's interval time
    public const float BOMB_SQUARE_SECOND_DELAY = 0.3f;
    #endregion

    /// <summary>
    /// Static and not const, so these switches can be changed at runtime, unlike the const values
    /// above.
    /// </summary>
    public static bool MATCH_FOURSQUARE = true;
    public static bool MATCH_DYE_BOMB = false;



    public static int HOP_TYPE = 0;
    public const int OpenedMapZone = 2;
    public const int CrossBombArea = 2;
    public const int AVATAR_COUNT = 10;

    /// <summary>
    /// Keeps outside code from creating instances with new; the shared instance is reached through
    /// Singleton&lt;GameConfig&gt;.Instance.
    /// </summary>
    private GameConfig()
    {
    }

    /// <summary>
    /// Filled by ParseLevels with normal levels keyed by id. It is null until then, which GetLevel
    /// checks for.
    /// </summary>
    private Dictionary<int, LevelConfig> _levelsMap = null;
    private List<int> _levelIdList = null;
    /// <summary>
    /// Bonus levels in file order, kept apart from the map, so GetLevel falls back to a linear
    /// search for them.
    /// </summary>
    private LevelConfig[] bonusLevel = null;	//奖励关

    public bool debugTutor = false;
    public bool enableTutor = true;
    public MapConfig MapConf;

    /// <summary>
    /// Null until Load sets it. confVersion and UpdateFromServer both build paths from it, so Load
    /// must run before either is used for downloaded files to be found or saved.
    /// </summary>
    public static string newConfRootPath {
        get {
            return _newConfRootPath;
        }
    }

    /// <summary>
    /// Null until ParseLevels runs; after that it holds only normal level ids in ascending order.
    /// </summary>
    public List<int> levelIdList {
        get {
            return _levelIdList;
        }
    }

    /// <summary>
    /// Computed once and then cached; -1 marks "not yet computed".
    /// </summary>
    private int _groupID = -1;
    public int groupID {
        get {
            if (_groupID == -1) {
                int CONF_VERSIONS_LEN = CONF_VERSIONS.Length;

                _groupID = ReadLocalGroupId();
                // A stored id must index CONF_VERSIONS. Either -1 (nothing stored) or an
                // out-of-range stored value falls through to deriving the group from the device
                // id.
                if (_groupID < 0 || _groupID >= CONF_VERSIONS_LEN) {
                    string deviceUuid = Tracker.Instance.TrackId.id;
                    // Without a tracking id, every such device lands in group 0.
                    if (string.IsNullOrEmpty(deviceUuid)) {
                        _groupID = 0;
                    } else {
                        // Takes the first 16 characters of the Md5Sum string, parses them as a
                        // base-16 unsigned 64-bit value and reduces it modulo the group count. For
                        // example, the prefix "000000000000000a" gives 10 % 3 = 1, so group 1 and
                        // default version 140001. The same id always maps to the same group.
                        _groupID = (int)((ulong)Convert.ToUInt64(MTSecurity.Md5Sum(deviceUuid).Substring(0, 16), 16) % (ulong)CONF_VERSIONS_LEN);
                    }
                }
            }
            return _groupID;
        }
    }

    private int _confVersion = -1;
    /// <summary>
    /// Cached after the first read. Besides returning the version, it sets _confFilePath as a side
    /// effect, and LoadConfig relies on that.
    /// </summary>
    public int confVersion {
        get {
            if (-1 == _confVersion) {
                // Init _confVersion
                _confVersion = CONF_VERSIONS[groupID];

                int latestDatVersion = -1;
                string latestDatVersionPath = null;
                // Downloaded files are considered only when no group id is stored locally. With a
                // stored id, the packaged file for the group is always used.
                if (-1 == ReadLocalGroupId()) {
                    string[] files = null;

                    if (System.IO.Directory.Exists(newConfRootPath))
                        files = System.IO.Directory.GetFiles(newConfRootPath, "*.dat");

                    if (files != null) {
                        if (files.Length > 0) {
                            int datVersion = -1;
                            // Keeps only the highest numerically named .dat file and deletes every
                            // other one. A lower or non-numeric name, such as a leftover temp.dat,
                            // is deleted at once, and the previous best is deleted when a higher
                            // one replaces it. For example, 140003.dat, temp.dat and 140005.dat
                            // leave only 140005.dat.
                            for (int i = 0, iMax = files.Length; i < iMax; ++i) {
                                string fileName = new System.IO.FileInfo(files[i]).Name;
                                // Drops the four-character ".dat" extension before parsing, so
                                // "140005.dat" becomes "140005".
                                fileName = fileName.Substring(0, fileName.Length - 4);
                                if (int.TryParse(fileName, out datVersion) && datVersion > latestDatVersion) {
                                    if (latestDatVersionPath != null)
                                        System.IO.File.Delete(latestDatVersionPath);

                                    latestDatVersion = datVersion;
                                    latestDatVersionPath = files[i];
                                } else {
                                    System.IO.File.Delete(files[i]);
                                }
                            }
                        }
                    }
                }


                if (-1 != latestDatVersion && latestDatVersion != _confVersion) {
                    // A downloaded version wins if it is higher than the group default, or if it
                    // is another listed version. For example, 140000 is accepted while the default
                    // is 140001, but an unlisted 139000 is not.
                    if (latestDatVersion > _confVersion || -1 != Array.IndexOf(CONF_VERSIONS, latestDatVersion)) {
                        _confVersion = latestDatVersion;
                        _confFilePath = latestDatVersionPath;
                        return _confVersion;
                    }
                }

                // A rejected download is deleted, including one whose version equals the default.
                if (null != latestDatVersionPath) // Delete config dat file
                    System.IO.File.Delete(latestDatVersionPath);

                // Falls back to the packaged file for the group; for example, group 1 uses
                // config1.dat under streaming assets.
                _confFilePath = System.IO.Path.Combine(Application.streamingAssetsPath,
                    string.Format("config{0}.dat", groupID));
            }
            return _confVersion;
        }
    }

    /// <summary>
    /// Read the local group id.
    /// Return -1 means local can't get valid group id.
    /// </summary>
    public int ReadLocalGroupId()
    {
        // A null read is reported as -1. Text that is not an integer makes Convert.ToInt32 throw a
        // FormatException.
        string localGroupId = QuabeRex.Utils.FileUtil.ReadAllText(Application.persistentDataPath + "/group.db");
        if (null != localGroupId)
            return System.Convert.ToInt32(localGroupId);
        return -1;
    }

    /// <summary>
    /// Write a valid group id to local
    /// </summary>
    public bool WriteLocalGroupId(int newGroupId)
    {
        // Returns FileUtil's success flag. groupID and confVersion cache their results, so a newly
        // written id is read only when they are computed again on a fresh instance.
        return QuabeRex.Utils.FileUtil.WriteAllText(Application.persistentDataPath + "/group.db", newGroupId.ToString());
    }

    public static Dictionary<string, MTJSONObject> GetConfigCompeleteScene(string confName)
    {
        MTJSONObject json = null;
        if (json == null) {
            // Returns the top-level dictionary of the named entry as decoded by GetConfig.
            return Singleton<GameConfig>.Instance.GetConfig(confName).dict;
        } else {
            return json.dict;
        }
    }

    public static string GetEditorConfigPath(string configName)
    {
        // Builds an editor-side path of the form <data path>/ConfCreator/Config/<name>.conf.
        return Application.dataPath + "/ConfCreator/Config/" + configName + ".conf";
    }

    /// <summary>
    /// Decodes one named entry on every call, with no caching, so repeated calls repeat the
    /// decompression and parsing. It looks in the chosen file's index first and then in the base
    /// index, so an entry present in both comes from the chosen file. It returns null when the name
    /// is in neither index or when decoding throws. Call it only after LoadConfig has filled the
    /// indexes.
    /// </summary>
    public MTJSONObject GetConfig(string name)
    {
        MTJSONObject json = null;
        byte[] confRawData = null;
        Dictionary<string, long> confRefDic = null;
        if (_confRefDic.ContainsKey(name)) {
            confRefDic = _confRefDic;
            confRawData = _confRawData;
        } else if (_confRefDicBase.ContainsKey(name)) {
            confRefDic = _confRefDicBase;
            confRawData = _confRawDataBase;
        } else {
            MTDebug.LogErrorFormat("[GameConfig.GetConfig] Config {0} not exist!", name);
            return null;
        }

        System.IO.MemoryStream sr = new System.IO.MemoryStream(confRawData);
        LZF lzf = new LZF();
        int nameLength, confLength;

        byte[] bNameLength = new byte[256];     // 根据名字长度读取，名字长度最多63个字
        byte[] bConfLength = new byte[4];
        // The new stream starts at position 0, so seeking from Current lands exactly on the
        // recorded offset, which is the entry's name-length byte.
        sr.Seek((long)confRefDic[name], System.IO.SeekOrigin.Current);
        if ((nameLength = sr.ReadByte()) > 0) {
            // Read config name.
            sr.Read(bNameLength, 0, nameLength);
            string nameName = FileUtil.utf8NoBOM.GetString(bNameLength, 0, nameLength);

            // read config's length
            sr.Read(bConfLength, 0, bConfLength.Length);
            // The length is stored little-endian and reversed on big-endian hosts; for example,
            // the bytes 10 00 00 00 give 16.
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(bConfLength);

            confLength = BitConverter.ToInt32(bConfLength, 0);

            byte[] byteConf = new byte[confLength];
            try {
                sr.Read(byteConf, 0, confLength);
                // The payload is LZF-compressed, and the decompressed bytes are UTF-8 JSON text.
                byte[] strConf = lzf.DecompressBytes(byteConf, confLength);
                json = QuabeRex.Utils.MTJSON.Deserialize(FileUtil.utf8NoBOM.GetString(strConf), true);
            } catch (Exception) {
                MTDebug.LogErrorFormat("[GameConfig.GetConfig] Config {0} deserialize failed!", name);
            }
        } else
            MTDebug.LogErrorFormat("[GameConfig.GetConfig] Config {0} read name failed!", name);
        sr.Dispose();
        return json;
    }

    /// <summary>
    /// Set by Load before the coroutine starts, so a second Load call never starts another load.
    /// </summary>
    bool _isLoaded = false;

    /// <summary>
    /// Set by confVersion to either a downloaded file or the packaged config&lt;group&gt;.dat. When
    /// it equals _confFilePathBase, only the base buffer is filled.
    /// </summary>
    string _confFilePath = null;	//包内或包外目录均可
    byte[] _confRawData = null;
    string _confFilePathBase = null;
    byte[] _confRawDataBase = null;
    /// <summary>
    /// Map entry names to byte offsets. Each dictionary pairs with the raw-data buffer of the same
    /// suffix, and GetConfig reads them as a pair.
    /// </summary>
    Dictionary<string, long> _confRefDic = new Dictionary<string, long>();
    Dictionary<string, long> _confRefDicBase = new Dictionary<string, long>();

    static string _newConfRootPath = null;     // Directory for new version
    /// <summary>
    /// The root path is reset on every call, but loading starts only on the first call.
    /// </summary>
    public void Load()
    {
        _newConfRootPath = System.IO.Path.Combine(Application.persistentDataPath, "Config");
        if (!_isLoaded) {
            _isLoaded = true;
            StartCoroutine(LoadConfig());
        }
    }

    IEnumerator LoadConfig()
    {
        // Reset config file path to default.
        _confFilePathBase = System.IO.Path.Combine(Application.streamingAssetsPath, "config0.dat");
        if (null == _confFilePath) {
            // Reading confVersion here is what fills _confFilePath; the assignment only forces the
            // getter to run.
            _confVersion = confVersion;
        }

        bool loadSucc = true;
        string confFileURL = null;
        WWW www = null;
        // For group 0 with no accepted download, the path string equals the base path. This step
        // is then skipped, so config0.dat is loaded only once, as the base.
        if (_confFilePath != _confFilePathBase) {
            confFileURL = AssetManager.GetFileURL(_confFilePath);
            using (www = new WWW(confFileURL)) {
                yield return www;
                if (string.IsNullOrEmpty(www.error)) {
                    _confRawData = www.bytes;
                    LoadDataFromBytes(_confRawData, _confRefDic);
                } else {
                    loadSucc = false;
                    MTDebug.LogErrorFormat("[GameConfig.LoadConfig] Load config file failed!\n{0}", confFileURL);
                }
            }
        }
        // The base file is always loaded and serves any entry missing from the chosen file.
        confFileURL = AssetManager.GetFileURL(_confFilePathBase);
        using (www = new WWW(confFileURL)) {
            yield return www;
            if (string.IsNullOrEmpty(www.error)) {
                _confRawDataBase = www.bytes;
                LoadDataFromBytes(_confRawDataBase, _confRefDicBase);
            } else {
                loadSucc = false;
                MTDebug.LogErrorFormat("[GameConfig.LoadConfig] Load config file failed!\n{0}", confFileURL);
            }
        }

        if (loadSucc && LoadComplete != null)
            LoadComplete();
    }

    /// <summary>
    /// Indexes a packed buffer without decoding it. Each record is one name-length byte (1 to 255),
    /// the UTF-8 name, a 4-byte little-endian payload length, then the payload. A zero byte, or the
    /// end of the stream where ReadByte gives -1, ends the scan. The stored offset is the position
    /// of the length byte, which GetConfig seeks back to. For a duplicate name, the first offset is
    /// kept and an error is logged.
    /// </summary>
    void LoadDataFromBytes(byte[] confRawData, Dictionary<string, long> confRefDic)
    {
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream(confRawData)) {
            int nameLength;
            byte[] bNameLength = new byte[256];     // 根据名字长度读取，名字长度最多63个字
            string nameName = string.Empty;

            byte[] bConfLength = new byte[4];
            long streamStart = 0;
            while ((nameLength = stream.ReadByte()) > 0) {
                streamStart = stream.Position - 1;
                // Read config name.
                stream.Read(bNameLength, 0, nameLength);
                nameName = FileUtil.utf8NoBOM.GetString(bNameLength, 0, nameLength);

                // read config's length and skip
                stream.Read(bConfLength, 0, bConfLength.Length);
                if (!BitConverter.IsLittleEndian)
                    Array.Reverse(bConfLength);

                int confLength = BitConverter.ToInt32(bConfLength, 0);

                if (!confRefDic.ContainsKey(nameName))
                    confRefDic.Add(nameName, streamStart);
                else
                    MTDebug.LogErrorFormat("[GameConfig.LoadConfig] Config {0} already in config dictionary!", nameName);

                // Skips the payload without decompressing it, so indexing stays cheap and decoding
                // is deferred to GetConfig.
                stream.Seek(confLength, System.IO.SeekOrigin.Current);
            }
        }
    }

    bool _isUpdated = false;
    /// <summary>
    /// Starts at most one update at a time. UpdateFromServer clears the flag on any error so a
    /// later call retries; after success, or when no new version is offered, the flag stays set.
    /// </summary>
    public void CheckUpdate()
    {
        if (!_isUpdated) {
            _isUpdated = true;
            StartCoroutine(UpdateFromServer());
        }
    }

    /// <summary>
    /// Invoke version update. and check if the version changed on the result.
    /// </summary>
    IEnumerator UpdateFromServer()
    {
        UserModel user = Singleton<GameManager>.Instance.User;

        int client = 0;
       
        client = 2;
     
        
        // Reading confVersion here forces it to be computed if it has not been already.
        string jsonStr = MTJSON.Serialize(new Dictionary<string, object>() {
			{"appId", APP_ID},
			{"app", APP_VERSION_NAME},
			{"uid", user.devId},
			{"client", client},
			{"binVersion", GameConfig.APP_VERSION},
			{"confVersion", confVersion},
			{"level", user.CurrMaxLevel},
			{"installTime", user.InstallTime}
		}, true);

        byte[] postDataBytes = FileUtil.utf8NoBOM.GetBytes(jsonStr);

        Dictionary<string, string> headers = new Dictionary<string, string>();
        // The signature is Md5Sum of the JSON text followed by APP_KEY, so the body must be sent
        // exactly as serialized here.
        headers["sign"] = MTSecurity.Md5Sum(jsonStr + APP_KEY);
        headers["Content-Type"] = "application/json";

        string errStr = null;
        using (WWW verLoader = new WWW(useCheatServer ? VERSION_SERVICE_CHEAT : VERSION_SERVICE, postDataBytes, headers)) {
            yield return verLoader;
            if (string.IsNullOrEmpty(verLoader.error)) {
                string verStr = verLoader.text;

                MTJSONObject verJSON = MTJSON.Deserialize(verStr, true);
                // The response needs both "version" and "components". "components" holds a JSON
                // string that is parsed again, and the URL of its first item is used.
                if (null != verJSON && null != verJSON["components"] && null != verJSON["version"]) {
                    int newConfVersion = verJSON["version"].i;
                    verJSON = MTJSON.Deserialize(verJSON["components"].s, true);
                    verJSON = verJSON[0];

                    string newConfURL = verJSON["url"].s;
                    if (newConfVersion != confVersion) {
                        // Uses the same acceptance rule as confVersion: a higher version, or any
                        // version listed in CONF_VERSIONS.
                        if (newConfVersion > confVersion || -1 != Array.IndexOf(CONF_VERSIONS, newConfVersion)) {
                            if (!string.IsNullOrEmpty(newConfURL)) {
                                using (WWW confLoader = new WWW(newConfURL)) {
                                    yield return confLoader;
                                    if (string.IsNullOrEmpty(confLoader.error)) {
                                        byte[] data = confLoader.bytes;
                                        if (!System.IO.Directory.Exists(newConfRootPath))
                                            System.IO.Directory.CreateDirectory(newConfRootPath);

                                        // The data is written to temp.dat and then renamed to
                                        // "<version>.dat". A leftover temp.dat has no numeric
                                        // name, so confVersion deletes it on its next scan. The
                                        // new file is not loaded now; it is picked up only when
                                        // confVersion is computed again.
                                        string tempRoad = System.IO.Path.Combine(newConfRootPath, "temp.dat");
                                        FileUtil.WriteAllBytes(tempRoad, data);
                                        FileUtil.RenameFile(tempRoad, newConfVersion + ".dat");     // Update config local path
                                    } else {
                                        errStr = confLoader.error;
                                    }
                                }
                            }
                        }
                    }
                } else {
                    errStr = "Invalid version data.\n" + verStr;
                }
            } else {
                errStr = verLoader.error;
            }
        }
        if (null != errStr) {
            // Clearing the flag lets the next CheckUpdate call try again.
            _isUpdated = false;
        }
    }

    public bool IsStartPropUnlock(StartPropType curType, int curLv)
    {
        // Unlocking is judged against the current user's CurrMaxLevel through PropConfig.Current.
        return PropConfig.Current.IsPropUnlock(curType, Singleton<GameManager>.Instance.User.CurrMaxLevel);
    }

    /// <summary>
    /// Parses the levels.
    /// </summary>
    /// <param name="json">Json.</param>
    public void ParseLevels(MTJSONObject json)
    {
        // Replaces any previously parsed levels, and requires a "levels" list. Ids from 100001 to
        // 110000 become bonus levels. Other ids are kept only if they are at most
        // LevelSetConfig.Current.MaxOpenedLevel, and the rest are dropped. For example, with
        // MaxOpenedLevel 200, level 150 is kept, 250 is dropped and 100005 is a bonus level. A
        // duplicate normal id makes Dictionary.Add throw ArgumentException.
        Dictionary<string, MTJSONObject> configs = json.dict;
        _levelsMap = new Dictionary<int, LevelConfig>();
        _levelIdList = new List<int>();
        List<MTJSONObject> levels = configs["levels"].list;
        List<LevelConfig> bonusLevelList = new List<LevelConfig>();
        for (int i = 0, iMax = levels.Count; i < iMax; ++i) {
            LevelConfig level = new LevelConfig(levels[i].dict);
            if (level.id > 100000 && level.id <= 110000) {
                bonusLevelList.Add(level);
            } else if (level.id <= LevelSetConfig.Current.MaxOpenedLevel) {
                _levelsMap.Add(level.id, level);
                _levelIdList.Add(level.id);
            }
        }
        bonusLevel = bonusLevelList.ToArray();
        // Sorted ascending regardless of the order in the file.
        _levelIdList.Sort();
    }

    /// <summary>
    /// Gets the level by the specified id.
    /// </summary>
    /// <returns>The level.</returns>
    /// <param name="level">Level.</param>
    public LevelConfig GetLevel(int level)
    {
        // Normal levels are checked first. Bonus levels are then searched from the end, so among
        // duplicate bonus ids the last one wins. Returns null if the id is found in neither, or if
        // ParseLevels has not run.
        if (null != _levelsMap && _levelsMap.ContainsKey(level)) {
            return _levelsMap[level];
        }
        if (bonusLevel != null) {
            for (int i = bonusLevel.Length - 1; i >= 0; --i) {
                if (bonusLevel[i].id == level) {
                    return bonusLevel[i];
                }
            }
        }
        return null;

    }

    public LevelConfig[] GetBonusLevelList()
    {
        // Returns the stored array itself, so changes made by callers are seen by GetLevel.
        return bonusLevel;
    }

    public string GetSpineElementResName()
    {
        return "Level/Elements/SpineElements";
    }

    public static string ServerAssetsUrl {
        get {
            string path = "http://assets-cdn.example/1019";
            // Appends the test or production segment and the platform name; with the flag off this
            // gives "<base>/production/Android/".
            path += (useCheatServer ? "/test/" : "/production/") + platform + "/";
            return path;
        }
    }

    public static bool useCheatServer {
        set {
            // Stored in PlayerPrefs as 1 or 0 and read back as false when never set. The flag
            // switches both the version service and the assets path.
            PlayerPrefs.SetInt("GameConfigUseCheatServer", value ? 1 : 0);
        }
        get {
            return PlayerPrefs.GetInt("GameConfigUseCheatServer", 0) == 1 ? true : false;
        }
    }

    public static string platform {
        get {
            string platformStr = "null";
            // Always returns "Android".
            platformStr = "Android";
            return platformStr;
        }
    }

    public static bool IsLowMemoryDevice()
    {
        // SystemInfo.graphicsMemorySize is in megabytes. For example, a device without ASTC 4x4
        // support and with 256 MB counts as low memory, while any device with ASTC support never
        // does.
        if (!SupportASTCFormat() && SystemInfo.graphicsMemorySize < 512)
            return true;
        else
            return false;
    }

    public static bool SupportASTCFormat()
    {
        return SystemInfo.SupportsTextureFormat(TextureFormat.ASTC_RGBA_4x4);
    }

    public static string CurrABPolicy()
    {
        if (GameConfig.IsLowMemoryDevice()) {
            return GameConfig.AB_SMALL_POLICY;

        } else {
            return GameConfig.AB_DEFAULT_POLICY;
        }
    }

    public static string FormateString(string value, UserModel user)
    {
        // Outside play mode, and for null or empty text, the input is returned unchanged.
        if (!Application.isPlaying)
        {
            return value;
        }
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }
        if (user == null)
        {
            user = Singleton<GameManager>.Instance.User;
        }
        // Leading whitespace is trimmed first. The tokens are then replaced as exact,
        // case-sensitive substrings with names from UserModel.GetObjectName.
        value = value.TrimStart();
        string result = value.Replace("<P0>", UserModel.GetObjectName(PLAY_NAME_KEY, user));
        result = result.Replace("<C4>", UserModel.GetObjectName("C4", user));
        result = result.Replace("<C9>", UserModel.GetObjectName("C9", user));
        return result;
    }


    public static int GetMaxHP(AdditionType type)
    {
        // Addition types not listed here get 1.
        switch (type) {
            case AdditionType.Tiles:
                return 3;
            case AdditionType.IceLayer:
                return 2;
            case AdditionType.Cloud:
                return 3;
            default:
                return 1;
        }
    }

    public static int GetMaxHP(ElementType type, int subType = 0)
    {
        switch (type) {
            case ElementType.Lawnmower:
                return 999;
            case ElementType.Table:
                return 8;
            case ElementType.Umbrella:
                return 7;
            case ElementType.Waffle:
                return 6;
            case ElementType.MiceBox:
                return 4;
            case ElementType.Treasure:
                return 5;
            case ElementType.Button:
                return 4;
            case ElementType.Statue:
            case ElementType.JamJar:
            case ElementType.PopcornBucket:
            case ElementType.BubbleNozzle:
            case ElementType.FireWork:
                return 3;
            case ElementType.Lamp:
            case ElementType.CuckooClock:
            case ElementType.Stone:
            case ElementType.FlyMob:
                return 2;
            case ElementType.AntiqueBox:
                return 5;
            case ElementType.Bomb:
                // For Bomb, only subtype 8 gets 8; every other bomb subtype gets 1. Element types
                // not listed get 1.
                if (subType == 8) {
                    return 8;
                } else {
                    return 1;
                }
            case ElementType.Door:
                return 5;
            default:
                return 1;
        }
    }

    public static int GetMaxHP(ObstacleType type)
    {
        // Obstacle types not listed here get 1.
        switch (type) {
            case ObstacleType.Pretzel:
            case ObstacleType.IceBlock:
                return 2;
            case ObstacleType.Container:
                return 3;
            case ObstacleType.Chain:
                return 99;
            default:
                return 1;
        }
    }

    public static int GetSpawnNumber(ElementType type)
    {
        // Element types that do not spawn anything return 0.
        switch (type) {
            case ElementType.HoneyJar:
                return HONEYJAR_HONEY_COUNT;
            case ElementType.PopcornBucket:
                return 3;
            case ElementType.BubbleNozzle:
                return 3;
            case ElementType.JamJar:
                return 1;
            default:
                return 0;
        }
    }	
	
}
