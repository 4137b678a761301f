/*
 * Routes game events to tutorial triggers and completion markers, and tracks the tutorial
 * currently shown. Awake gathers the TutorialTrigger and TutorialId components under two holder
 * objects, grouped by a key built from event type and string parameter. It also subscribes to
 * cutscene, environment and UI events. Each such event, and each tutorial start or finish, builds
 * the same key in UpdateTutorialIds: it fires at most one trigger whose condition holds and
 * completes every matching id. Finishing a tutorial destroys it and plays the one named in its
 * readyTutorialName.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using QuabeRex;

/// <summary>
/// Serializable event description; its Key is what TutorialManager matches triggers and ids by.
/// </summary>
[Serializable]
public class TutorialManagerEventInfo
{
    public TutorialManagerTiggerEventType eventType;

    public string stringParam;

    public string Key()
    {
        return Key( eventType, stringParam );
    }

    public static string Key( TutorialManagerTiggerEventType eventType_, string stringParam_ = "" )
    {
        // The enum name and the parameter are joined, e.g. TutorialStart with "4.Intro" gives
        // "TutorialStart_4.Intro"; an empty parameter leaves a trailing underscore.
        return string.Format( "{0}_{1}", eventType_, stringParam_ );
    }
}

public class TutorialManager : MonoBehaviour
{
    public static TutorialManager Current { get { return SingleObject.Get<TutorialManager>(); } }

    public GameObject tutorialIdsHolder;
    public GameObject tutorialTriggersHolder;

    private Tutorial _tutorial;
    private string _lastTutorialId;
    private Dictionary<string, List<TutorialTrigger>> _tutorialTriggers = new Dictionary<string, List<TutorialTrigger>>();
    private Dictionary<string, List<TutorialId>> _tutorialIds = new Dictionary<string, List<TutorialId>>();

    private void Awake()
    {
        var idsComp = tutorialIdsHolder.GetComponentsInChildren<TutorialId>();
        foreach (var item in idsComp)
        {
            // Entries with event type None are never indexed, so no event reaches them.
            if (item.completeEventInfo.eventType != TutorialManagerTiggerEventType.None)
            {
                List<TutorialId> ids;
                var key = item.completeEventInfo.Key();
                if (!_tutorialIds.TryGetValue(key, out ids))
                {
                    ids = new List<TutorialId>();
                    _tutorialIds.Add(key, ids);
                }
                ids.Add(item);
            }
        }

        var triggersComp = tutorialTriggersHolder.GetComponentsInChildren<TutorialTrigger>();
        foreach (var item in triggersComp)
        {
            if (item.triggerEventInfo.eventType != TutorialManagerTiggerEventType.None)
            {
                var key = item.triggerEventInfo.Key();
                List<TutorialTrigger> objs;
                if (!_tutorialTriggers.TryGetValue(key, out objs))
                {
                    objs = new List<TutorialTrigger>();
                    _tutorialTriggers.Add(key, objs);
                }
                objs.Add(item);
            }
        }

        // Each registration is matched by an unregistration in OnDestroy, so handlers don't
        // outlive the manager.
        EventManager.RegisterEvent<CinemaDirector.Cutscene, CutsceneStartType>( CutsceneManager.CutsceneFinishEvent, OnCutsceneFinished );
        EventManager.RegisterEvent(HopEnvController.InitFinishedEvent, OnHopEnvControllerInitFinished);
        EventManager.RegisterEvent<HopEnvStatus>(HopEnvController.StatusUpdateEvent, OnHopEnvStatusChanged);
        EventManager.RegisterEvent<string>("UI_VIEW_SHOW_FINISHED", OnUIShowFinished);
        EventManager.RegisterEvent<string>("UI_VIEW_SHOW_START", OnUIShowStart);
    }

    void OnDestroy()
    {
        EventManager.UnregisterEvent<CinemaDirector.Cutscene, CutsceneStartType>( CutsceneManager.CutsceneFinishEvent, OnCutsceneFinished );
        EventManager.UnregisterEvent(HopEnvController.InitFinishedEvent, OnHopEnvControllerInitFinished);
        EventManager.UnregisterEvent<HopEnvStatus>(HopEnvController.StatusUpdateEvent, OnHopEnvStatusChanged);
        EventManager.UnregisterEvent<string>("UI_VIEW_SHOW_FINISHED", OnUIShowFinished);
        EventManager.UnregisterEvent<string>("UI_VIEW_SHOW_START", OnUIShowStart);
    }

    // Getter and Setter

    public Tutorial Tutorial
    {
        get
        {
            return _tutorial;
        }
    }

    public string LastTutorialId
    {
        get
        {
            return _lastTutorialId;
        }
    }

    public static string TutorialStartEvent = "TutorialManagerTutorialStartEvent";
    public void StartATutorial(Tutorial tutorial)
    {
        // A null tutorial still clears the current one and raises the event, with an empty name.
        var name = tutorial == null ? string.Empty : tutorial.gameObject.name;
        _tutorial = tutorial;
        EventManager.ExecuteEvent<string>(TutorialStartEvent, name);

        UpdateTutorialIds(TutorialManagerTiggerEventType.TutorialStart, name);
    }

    public static string TutorialFinishEvent = "TutorialManagerTutorialFinishEvent";
    public void FinishATutorial(Tutorial tutorial)
    {
        string name = string.Empty;
        string readyName = string.Empty;
        if (tutorial != null)
        {
            name = tutorial.gameObject.name;
            readyName = tutorial.readyTutorialName;
        }
        // Removal comes before the finish event, so handlers already see Tutorial cleared and
        // LastTutorialId updated when the finished one was current.
        RemoveTutorial(tutorial);
        EventManager.ExecuteEvent<string>(TutorialFinishEvent, name);

        UpdateTutorialIds(TutorialManagerTiggerEventType.TutorialFinishd, name);

        // Chains to the next step; an empty readyTutorialName plays nothing.
        Play(readyName);
    }

    public Tutorial Play(string tutorialName)
    {
        // 有下一个教程，启动下一个教程
        if (!string.IsNullOrEmpty(tutorialName))
        {
            // Returns null when the name is empty, the prefab doesn't load or it has no Tutorial
            // component.
            GameObject instance = AssetUtility.InstantiatePrefab("Tutorials/" + tutorialName, true, true, true);
            if (instance != null)
            {
                var tutorial = instance.GetComponent<Tutorial>();
                if (tutorial != null)
                {
                    // Passing false keeps the prefab's local transform values under the manager.
                    instance.transform.SetParent(transform, false);
                    tutorial.Play();
                    return tutorial;
                }
            }
        }
        return null;
    }

    private void RemoveTutorial(Tutorial tutorial)
    {
        if (tutorial != null)
        {
            if (tutorial == this._tutorial)
            {
                // Stores the object name, e.g. "4.Intro"; destroying a tutorial that isn't current
                // leaves both fields unchanged.
                _lastTutorialId = _tutorial.name;
                _tutorial = null;
            }

            GameObject.Destroy(tutorial.gameObject);
        }
    }

    private void UpdateTutorialIds(TutorialManagerTiggerEventType type, string stringParam)
    {
        var key = TutorialManagerEventInfo.Key(type, stringParam);
        
        if (_tutorialTriggers.ContainsKey(key))
        {
            foreach (var item in _tutorialTriggers[key])
            {
                // Triggers are tried in the order they were found under the holder; the first
                // whose condition holds fires and ends the loop.
                if (item.TryTrigger() == true) 
                {
                    break;
                }
            }  
        }

        //0新手编号
        if (_tutorialIds.ContainsKey(key))
        {
            foreach (var item in _tutorialIds[key])
            {
                // Every matching id completes; no condition is checked here.
                item.TryComplete();
            }
        }
    }

    public void OnCutsceneFinished(CinemaDirector.Cutscene cutscene, CutsceneStartType startType)
    {
        UpdateTutorialIds(TutorialManagerTiggerEventType.CutsceneFinished, cutscene.name);
    }

    public void OnUIShowStart(string key)
    {
        UpdateTutorialIds(TutorialManagerTiggerEventType.UIViewShowStart, key);
    }

    public void OnUIShowFinished(string key)
    {
        UpdateTutorialIds(TutorialManagerTiggerEventType.UIViewShowDone, key);
    }

    public void OnHopEnvStatusChanged(HopEnvStatus status)
    {
        // The status enum's name becomes the key parameter.
        UpdateTutorialIds(TutorialManagerTiggerEventType.HopEvnControllerUpdated, status.ToString());
    }

    public void OnHopEnvControllerInitFinished()
    {
        UpdateTutorialIds(TutorialManagerTiggerEventType.HopEnvControllerInitFinish, string.Empty);
    }
}
