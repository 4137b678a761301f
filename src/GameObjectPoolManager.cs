/*
 * Keeps one persistent manager that builds reusable GameObject pools per asset path and groups
 * them under one holder object per place. Awake creates the holders and fills the Global configs.
 * OnSceneLoad then appends configs, destroys pools whose place bits miss the new place, and
 * refills the rest one config per frame while preloadProgress climbs to 1. Get and Release hand
 * instances out and back through each GameObjectPool, and Release destroys, at once or after a
 * delay, objects that have no pool. Configs live in a dictionary that Unity cannot serialize, so
 * they are copied to and from configArray around serialization.
 */
using QuabeRex;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPoolManager : MonoBehaviour, ISerializationCallbackReceiver
{
    #region private property...............................................................................................

    /// <summary>
    /// Set by the first Awake or found lazily by instance; any later manager destroys its own
    /// GameObject.
    /// </summary>
    static GameObjectPoolManager _instance;
    /// <summary>
    /// Last place passed to OnSceneLoad; a repeat call for the same place skips the rebuild unless
    /// ForceRefreshReloadCurScene returns true.
    /// </summary>
    protected PoolPlace _curPlace;
    /// <summary>
    /// Bumped on each level load so delayed release callbacks can tell whether a scene changed
    /// while they waited.
    /// </summary>
    int _sceneChangeCount = 0;

    #endregion private property

    #region public property................................................................................................

    public static GameObjectPoolManager instance
    {
        get
        {
             // The lazy lookup covers access before Awake has run.
             if (_instance == null)
                 _instance = FindObjectOfType<GameObjectPoolManager>();
            return _instance;
        }
    }

    /// <summary>
    /// Config arrays per place; GetConfig indexes this directly, so a place with no entry throws
    /// KeyNotFoundException.
    /// </summary>
    public Dictionary<PoolPlace, PoolObjConfig[]> poolConfig = new Dictionary<PoolPlace, PoolObjConfig[]>();
    /// <summary>
    /// One holder per place except None, filled by CreateHolders.
    /// </summary>
    public Dictionary<PoolPlace, GameObject> holders = new Dictionary<PoolPlace, GameObject>();
    /// <summary>
    /// Pools keyed by asset path, so each path can be pooled only once.
    /// </summary>
    public Dictionary<string, GameObjectPool> pools = new Dictionary<string, GameObjectPool>();

    /// <summary>
    /// Serialized mirror of poolConfig, rebuilt in OnBeforeSerialize and read back in
    /// OnAfterDeserialize.
    /// </summary>
    public ArrayWrapper[] configArray = null;
    #endregion public property

    #region method overrides..............................................................................................

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        // Holders must exist before PreLoad, since PoolOneObjType parents each pool under
        // GetHolder(place).
        CreateHolders();
        PreLoad(PoolPlace.Global);
    }

    #endregion method overrides

    #region public method..................................................................................................

    /// <summary>
    /// Appends the given configs after the existing ones for the place by copying both into a new
    /// array; a null or empty list leaves poolConfig untouched. Example: 3 existing plus 2 added
    /// give a 5-element array with the added ones at indexes 3 and 4.
    /// </summary>
    public void AddPoolConfig(PoolPlace place, List<PoolObjConfig> neadAdded)
    {
        if (neadAdded == null || neadAdded.Count == 0)
            return;
        PoolObjConfig[] configs = GetConfig(place);
        PoolObjConfig[] new_configs = new PoolObjConfig[configs.Length + neadAdded.Count];
        int i = 0;
        foreach (PoolObjConfig config in configs)
        {
            new_configs[i] = config;
            ++i;
        }

        foreach (PoolObjConfig neadAdd in neadAdded)
        {
            new_configs[i] = neadAdd;
            ++i;
        }

        poolConfig[place] = new_configs;
    }

    public void ClearExceptGlobal()
    {
        // Paths are gathered first because removing from a Dictionary while enumerating its keys
        // throws.
        List<string> killPoolPaths = new List<string>(pools.Count);
        foreach (string path in pools.Keys)
        {
            var place = pools[path].place;
            // Pools whose place equals 4095 are kept; every other pool is destroyed.
            if (place == 4095)
                continue;
            killPoolPaths.Add(path);
        }
        foreach (string path in killPoolPaths)
        {
            GameObject.Destroy(pools[path].gameObject);
            pools.Remove(path);
        }
        preloadProgress = 1f;
        // Resetting to None means the next OnSceneLoad call cannot match the previous place and so
        // rebuilds.
        _curPlace = PoolPlace.None;
    }

    /// <summary>
    /// Subclass hook; returning true makes OnSceneLoad rebuild even when the place has not changed.
    /// </summary>
    protected virtual bool ForceRefreshReloadCurScene()
    {
        return false;
    }

    public void OnSceneLoad(PoolPlace place, List<PoolObjConfig> neadAdded = null)
    {
        AddPoolConfig(place, neadAdded);
        preloadProgress = 0f;
        // Stops an unfinished PreLoadSync, and also any pending delayed Release coroutines started
        // on this component.
        StopAllCoroutines();
        if (!ForceRefreshReloadCurScene() && place == _curPlace)
        {
            preloadProgress = 1f;
            return;
        }
        _curPlace = place;
        // Runs after _curPlace is set and before pruning, so a subclass can still change the
        // configs for this place.
        DynamicConfigPool();
        List<string> killPoolPaths = new List<string>(pools.Count);
        foreach (string path in pools.Keys)
        {
            var scenes = pools[path].place;
            // pool.place is a bit set, and a pool survives when it shares any bit with the new
            // place. Example: a pool with place 3 survives a place of 2 (3 & 2 = 2) but is
            // destroyed for a place of 4 (3 & 4 = 0).
            if ((scenes & (int)place) == 0)
            {
                killPoolPaths.Add(path);
            }
        }
        foreach (string path in killPoolPaths)
        {
            GameObject.Destroy(pools[path].gameObject);
            pools.Remove(path);
        }
        StartCoroutine(PreLoadSync(place));
    }

    /// <summary>
    /// Pools one config per frame and sets preloadProgress to cur/total after each; with 4 configs
    /// it reads 0.25, 0.5, 0.75, then 1. An empty config list goes to 1 at once. Unlike PreLoad, it
    /// uses countReal as stored.
    /// </summary>
    IEnumerator PreLoadSync(PoolPlace place)
    {
        var configs = GetConfig(place);
        int total = configs.Length;
        if (total == 0)
        {
            preloadProgress = 1f;
            yield break;
        }
        int cur = 0;
        foreach (PoolObjConfig poolConfig in configs)
        {
            ++cur;
            PoolOneObjType(place, poolConfig);
            preloadProgress = (cur * 1f) / total;
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// now just config way load...
    /// </summary>
    /// <param name="place">current scene</param>
    void PreLoad(PoolPlace place)
    {
        PoolObjConfig[] configs = GetConfig(place);
        foreach (PoolObjConfig config in configs)
        {
            // Only the Global place copies countConfig into countReal; other places keep the
            // countReal already in their config.
            if (place == PoolPlace.Global)
                config.countReal = config.countConfig;
            PoolOneObjType(place, config);
        }
    }

    /// <summary>
    /// Brings the pool for one config to countReal instances: an existing pool is trimmed and
    /// topped up, otherwise the asset is loaded and a new pool is built under the place's holder. A
    /// countReal of zero or less removes an existing pool from the dictionary and creates nothing
    /// new.
    /// </summary>
    void PoolOneObjType(PoolPlace place, PoolObjConfig poolConfig)
    {
        //like scene change not need reload the same resource as last time!?
        GameObjectPool pool = null;
        if (pools.TryGetValue(poolConfig.path, out pool))
        {
            pool.CutOff(poolConfig.countReal);
            if (poolConfig.countReal <= 0)
            {
                pools.Remove(poolConfig.path);
                return;
            }
            pool.transform.SetParent(GetHolder(place).transform);
            // Only the gap is preloaded. Example: countReal 5 with 2 inactive instances asks for 3
            // more.
            pool.PreLoad(poolConfig.countReal - pool.countInactive);
            return;
        }
        if (poolConfig.countReal <= 0)
            return;

        GameObject target;
        // PoolObjectResource.Resources loads through Resources.Load; every other value goes
        // through AssetBundleManager.
        switch (poolConfig.resource)
        {
            case PoolObjectResource.Resources:
                target = Resources.Load<GameObject>(poolConfig.path);
                break;
            default:
                target = AssetBundleManager.Instance.LoadAsset<GameObject>(poolConfig.path, null);
                break;
        }

        // An asset that fails to load yields no pool, so later Get calls for this path return
        // null.
        if (target == null)
        {
            return;
        }
        PooledObj prefab = target.GetComponent<PooledObj>();

        GameObject holder = new GameObject(poolConfig.path);
        holder.transform.parent = GetHolder(place).transform;
        pool = holder.AddComponent<GameObjectPool>();
        // Without a PooledObj on the asset, an inactive instantiated copy with an added PooledObj
        // becomes the pool's prefab, carrying this place and resource and flagged
        // scriptIsDynamicAdded.
        if (prefab == null)
        {
            MTDebug.LogError("[ZhangSan]pooled obj not contain pooledObj script:" + poolConfig.path + " " + target.name);
            prefab = Instantiate(target).AddComponent<PooledObj>();
            prefab.transform.SetParent(pool.transform, false);

            prefab.isInPool = false;
            prefab.UpdateCache();
            prefab.place = (int)place;
            prefab.resource = poolConfig.resource;
            prefab.scriptIsDynamicAdded = true;

            prefab.gameObject.SetActive(false);
        }
        // For an asset that already has a PooledObj, the pool takes the place stored on that asset
        // rather than the place being loaded.
        pool.place = prefab.place;
        pool.path = poolConfig.path;
        pool.prefab = prefab;
        pool.PreLoad(poolConfig.countReal);
        // Dictionary.Add throws on a duplicate path; the path is logged and the first pool stays
        // registered.
        try
        {
            pools.Add(pool.path, pool);
        }
        catch
        {
            MTDebug.LogError(pool.path);
            return;       
        }
    }

    void CreateHolders()
    {
        this.holders.Clear();
        var scenes = Enum.GetValues(typeof(PoolPlace));
        foreach (PoolPlace level in scenes)
        {
            if (level == PoolPlace.None)
                continue;
            this.holders.Add(level, CreateHolder(level));
        }
    }

    GameObject CreateHolder(PoolPlace place)
    {
        GameObject holder = null;
        // The name is the place name twice, e.g. Global gives "Global poolGlobal"; each holder is
        // a child of the manager, so it survives scene loads with it.
        holder = new GameObject(place.ToString() + " pool" + place.ToString()) { transform = { parent = this.transform, position = Vector3.zero, localScale = Vector3.one } };
        return holder;
    }

    /// <summary>
    /// Throws KeyNotFoundException for None, which CreateHolders skips.
    /// </summary>
    GameObject GetHolder(PoolPlace place)
    {
        return holders[place];
    }

    /// <summary>
    /// max = 1
    /// </summary>
    public float preloadProgress { get; private set; } 
    
    protected PoolObjConfig[] GetConfig(PoolPlace place)
    {
        return poolConfig[place];
    }

    /// <summary>
    /// Returns null when no pool exists for the path; otherwise the pool decides which instance
    /// comes back.
    /// </summary>
    public PooledObj Get(string path)
    {
        GameObjectPool pool = null;
        if (pools.TryGetValue(path, out pool))
        {
            return pool.Get();
        }
        return null;
    }

    /// <summary>
    /// An object whose pool reference is unset is only logged and left as it is.
    /// </summary>
    public void Release(PooledObj obj)
    {
        if (obj.pool == null)
        {
            MTDebug.LogError("obj pool is null:" + obj.gameObject.name);
            return;
        }
        obj.pool.Release(obj);
    }

    /// <summary>
    /// A time of zero or less runs func in the first step, which StartCoroutine executes before
    /// returning; otherwise func waits for time seconds of scaled game time.
    /// </summary>
    IEnumerator CallDelay(float time, Action func)
    {
        if (time <= 0)
        {
            func();
            yield return null;
        }
        else
        {
            yield return new WaitForSeconds(time);
            func();
        }
    }

    /// <summary>
    /// Releases in this order: children tracked in childPooledObj with the same delay, then either
    /// every pooled descendant or just obj. Objects without a PooledObj are destroyed after delay
    /// instead of pooled, and a null obj is logged and ignored.
    /// </summary>
    public void Release(GameObject obj, float delay = 0, bool checkChildren = false)
    {
        if (obj == null)
        {
            MTDebug.LogError("张三错误：你想销毁的物体为空：" + delay);
            return;
        }
        PooledObj pooledObj = obj.GetComponent<PooledObj>();
        if(pooledObj != null)
        {
            foreach(var t in pooledObj.childPooledObj)
            {
                this.Release(t, delay);
            }
            pooledObj.childPooledObj.Clear();
        }
        if (checkChildren)
        {
            
            // The result includes obj itself and inactive descendants; obj is skipped in the loop
            // and released last, after its pooled children.
            PooledObj[] childPools = obj.GetComponentsInChildren<PooledObj>(true);
            if (childPools.Length == 0)
            {
                Destroy(obj, delay);
                return;
            }
            foreach (PooledObj ppp in childPools)
            {
                if (ppp.gameObject != obj)
                    Release(ppp.gameObject, delay, false);
            }
            // With checkChildren false, this takes the destroy path when obj has no PooledObj.
            Release(obj, delay, false);
        }
        else
        {
            if (pooledObj == null)
            {
                Destroy(obj, delay);
                return;
            }
            Release(pooledObj, delay);
        }
    }

    /// <summary>
    /// Pooled objects always go back through their pool via CallDelay, even with zero delay;
    /// objects without a pool are destroyed instead. Delayed callbacks first check for destroyed
    /// objects and log an error, or only a warning if the scene change count moved since the call.
    /// </summary>
    void Release(PooledObj obj, float delay)
    {
        //传obj的时候肯定是有的，但是在销毁的时候，因为功防提示框以及一些面板的关闭动画还未结束，
        //被提前过析构了，所以这一帧找不到PooledObj类型，但是G.GameObject还没销毁，导致报出没有PooledObj的错误。

        if (obj == null)
            return;
        if (obj.pool == null)
        {
            if (delay == 0f)
            {
                // Detaching takes the object out of its parent at once, since Destroy only takes
                // effect later in the frame; world position is kept.
                obj.transform.SetParent(null, true);
                Destroy(obj.gameObject);
            }
            else
            {
                // Captured so the callback can compare it with the count at the time it fires.
                var sceneChangeCount = _sceneChangeCount;
                StartCoroutine(CallDelay(delay, () =>
				{
					// Unity's == reports a destroyed component as null, so this catches objects
					// removed during the wait.
					if (obj == null)
                    {
                        if (sceneChangeCount == _sceneChangeCount)
                            MTDebug.LogError("[GameObjectPoolManager],delay destroy obj, but obj is null " + delay);
                        else
                            MTDebug.LogWarning("[GameObjectPoolManager],delay destroy obj, but obj is null vut in cross level " + delay);
                        return;
                    }
                    if (obj.gameObject == null)
                    {
                        if (sceneChangeCount == _sceneChangeCount)
                            MTDebug.LogError("[GameObjectPoolManager],delay destroy obj, but obj.GameObject is null " + obj.name);
                        else
                            MTDebug.LogWarning("[GameObjectPoolManager],delay destroy obj, but obj.GameObject is null " + obj.name + " but in cross level");

                        return;
                    }
                    obj.transform.SetParent(null, true);
                    Destroy(obj.gameObject);
                }));
            }
        }
        else
        {
            var sceneChangeCount = _sceneChangeCount;
            StartCoroutine(CallDelay(delay, () =>
           {
               if (obj == null)
               {
                   if (sceneChangeCount == _sceneChangeCount)
                       MTDebug.LogError("delay release obj,but obj is null!" + delay);
                   else
                   {
                       MTDebug.LogWarning("[GameObjectPoolManager],delay release obj,but obj is null, but because level changed..." + delay);
                   }

                   return;
               }
               if (obj.gameObject == null)
               {
                   if (sceneChangeCount == _sceneChangeCount)
                       MTDebug.LogError("delay release obj,but obj.gameObject is null:" + obj.name);
                   else
                   {
                       MTDebug.LogWarning("[GameObjectPoolManager],delay release obj,but obj.gameObject is null,but beacause level changed!:" + obj.name);
                   }
                   return;
               }
               // Resolves to the public Release(PooledObj), which hands obj to its pool.
               Release(obj);
           }));
        }
    }

    /// <summary>
    /// Unity calls this after a scene loads.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        _sceneChangeCount++;
    }

    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    protected virtual void DynamicConfigPool()
    {

    }

    #region config data serialize ............................................................

    /// <summary>
    /// One pooled asset: where to load it from, which PoolGroup it belongs to, and how many
    /// instances to keep. countReal is the count that pooling uses; countConfig, default 5, is
    /// copied into it only for the Global place at Awake.
    /// </summary>
    [Serializable]
    public class PoolObjConfig
    {
        public string path; //path
        public int countReal;    //amount real
        public PoolObjectResource resource;    //resource from where
        public PoolGroup pGroup;
        public int countConfig = 5; //amount config
    }

    [Serializable]
    public class PoolObjConfigGroup
    {
        public PoolGroup pGroup;
        public PoolObjConfig[] configs = new PoolObjConfig[0];
    }

    /// <summary>
    /// Wraps an array because Unity's serializer cannot store an array of arrays directly.
    /// </summary>
    [Serializable]
    public class ArrayWrapper
    {
        public PoolObjConfig[] array = new PoolObjConfig[0];
    }

    /// <summary>
    /// Writes poolConfig values into configArray in dictionary enumeration order, replacing null
    /// arrays with empty ones so every slot holds an array.
    /// </summary>
    public void OnBeforeSerialize()
    {
        configArray = new ArrayWrapper[poolConfig.Count];
        var i = 0;
        foreach (var nPair in poolConfig)
        {
            configArray[i] = new ArrayWrapper();
            configArray[i].array = nPair.Value;
            if (configArray[i].array == null)
                configArray[i].array = new PoolObjConfig[0];
            i++;
        }
    }

    /// <summary>
    /// Unity restores only configArray; entries are matched to places by position, one entry per
    /// PoolPlace except None, in Enum.GetValues order; a missing entry gives an empty array.
    /// </summary>
    public void OnAfterDeserialize()
    {
        poolConfig = new Dictionary<PoolPlace, PoolObjConfig[]>();
        var i = 0;
        foreach (PoolPlace scene in Enum.GetValues(typeof(PoolPlace)))
        {
            if (scene == PoolPlace.None)
                continue;
            poolConfig.Add(scene, configArray != null && i < configArray.Length && configArray[i] != null ? configArray[i].array : new PoolObjConfig[0]);
            i++;
        }
    }

    /// <summary>
    /// Buckets the configs of the current place by pGroup, with an empty list for every PoolGroup
    /// value and config order kept within each list. Requires _curPlace to have an entry in
    /// poolConfig.
    /// </summary>
    public Dictionary<PoolGroup, LinkedList<PoolObjConfig>> GroupedPool()
    {
        Dictionary<PoolGroup, LinkedList<PoolObjConfig>> _configs = new Dictionary<PoolGroup, LinkedList<PoolObjConfig>>();
        foreach (PoolGroup group in Enum.GetValues(typeof(PoolGroup)))
        {
            _configs.Add(group, new LinkedList<PoolObjConfig>());
        }
        PoolObjConfig[] configs = poolConfig[_curPlace];
        foreach (PoolObjConfig config in configs)
        {
            _configs[config.pGroup].AddLast(config);
        }
        return _configs;
    }

    #endregion config data serialize

    #endregion public method
}
