using System.Collections.Generic;
using CinemaDirector;
using QuabeRex;
using UnityEngine;

/// <summary>
/// Plays the map's cutscenes by name: loads each prefab once, tracks the playing ones with their
/// start type and announces their start and finish.
/// </summary>
public class CutsceneManager : MonoBehaviour
{
    public static string CutsceneStartEvent = "CutsceneStartEvent";
    public static string CutsceneFinishEvent = "CutsceneFinishEvent";

    // Task build cutscenes live with their area's art.
    private static readonly Dictionary<string, string> _taskCutsceneAreas = new Dictionary<string, string>();

    private readonly Dictionary<string, Cutscene> _cutscenes = new Dictionary<string, Cutscene>();
    private readonly List<KeyValuePair<Cutscene, CutsceneStartType>> _playing = new List<KeyValuePair<Cutscene, CutsceneStartType>>();

    public static CutsceneManager Current { get; private set; }

    void Awake()
    {
        Current = this;
    }

    void OnDestroy()
    {
        if (Current == this)
            Current = null;
    }

    public static void AddTaskCutsceneNamePathMap(string cutsceneName, string areaId)
    {
        _taskCutsceneAreas[cutsceneName] = areaId;
    }

    public static string GetPath(string cutsceneName)
    {
        string areaId;
        if (_taskCutsceneAreas.TryGetValue(cutsceneName, out areaId))
            return string.Format("Assets/Art/AbResources/HopEnv/{0}/Cutscenes/{1}.prefab", areaId, cutsceneName);
        return string.Format("Assets/Art/AbResources/HopEnv/Cutscenes/{0}.prefab", cutsceneName);
    }

    /// <summary>
    /// Returns null for an empty name or when the cutscene can't be loaded. Playing one that already
    /// plays restarts its tracking under the new start type.
    /// </summary>
    public Cutscene Play(string cutsceneName, CutsceneStartType startType, bool hideUI = true)
    {
        // Configs leave a step without a cutscene as an empty id; a task step without one shows
        // its result on the map at once.
        if (string.IsNullOrEmpty(cutsceneName))
        {
            if (startType == CutsceneStartType.Task)
                RefreshMap();
            return null;
        }
        Cutscene cutscene = Get(cutsceneName);
        if (cutscene == null)
        {
            cutscene = AssetUtility.GetCutscene(cutsceneName);
            if (cutscene == null)
            {
                MTDebug.LogError("[CutsceneManager]Play: no cutscene " + cutsceneName);
                return null;
            }
            cutscene.gameObject.name = cutsceneName;
            cutscene.transform.SetParent(transform, false);
            cutscene.CutsceneFinished += OnCutsceneFinished;
            _cutscenes[cutsceneName] = cutscene;
        }
        _playing.RemoveAll(kv => kv.Key == cutscene);
        _playing.Add(new KeyValuePair<Cutscene, CutsceneStartType>(cutscene, startType));
        EventManager.ExecuteEvent<Cutscene, CutsceneStartType>(CutsceneStartEvent, cutscene, startType);
        cutscene.Play();
        return cutscene;
    }

    public Cutscene Get(string cutsceneName)
    {
        Cutscene cutscene;
        if (string.IsNullOrEmpty(cutsceneName) || !_cutscenes.TryGetValue(cutsceneName, out cutscene) || cutscene == null)
            return null;
        return cutscene;
    }

    /// <summary>
    /// The first playing cutscene whose start type shares a flag with the given one.
    /// </summary>
    public Cutscene Get(CutsceneStartType startType)
    {
        foreach (KeyValuePair<Cutscene, CutsceneStartType> kv in _playing)
        {
            if (kv.Key != null && startType.Has(kv.Value))
                return kv.Key;
        }
        return null;
    }

    public bool Has(CutsceneStartType startType)
    {
        return Get(startType) != null;
    }

    private void OnCutsceneFinished(object sender, CutsceneEventArgs e)
    {
        Cutscene cutscene = (Cutscene)sender;
        int index = _playing.FindIndex(kv => kv.Key == cutscene);
        if (index < 0)
            return;
        CutsceneStartType startType = _playing[index].Value;
        _playing.RemoveAt(index);
        EventManager.ExecuteEvent<Cutscene, CutsceneStartType>(CutsceneFinishEvent, cutscene, startType);
        if (startType == CutsceneStartType.Task)
            RefreshMap();
    }

    // A task cutscene leaves the map as the user's tasks and skins now make it: new areas, skins, the
    // wishing tree.
    private static void RefreshMap()
    {
        if (MapManager.Current != null)
            MapManager.Current.UpdateViews();
        EventManager.ExecuteEvent(CutSceneSendEvent.CutSceneEvent_RefreshWishingTree.ToString());
    }
}
