using System;
using CinemaDirector;
using UnityEngine;

public class CutsceneManager : MonoBehaviour
{
    public static string CutsceneStartEvent = "CutsceneStartEvent";
    public static string CutsceneFinishEvent = "CutsceneFinishEvent";

    public static CutsceneManager Current { get; private set; }

    void Awake()
    {
        Current = this;
    }

    public static void AddTaskCutsceneNamePathMap(string cutsceneName, string areaId)
    {
        throw new NotImplementedException();
    }

    public static string GetPath(string cutsceneName)
    {
        throw new NotImplementedException();
    }

    public Cutscene Play(string cutsceneName, CutsceneStartType startType, bool hideUI = true)
    {
        throw new NotImplementedException();
    }

    public Cutscene Get(string cutsceneName)
    {
        throw new NotImplementedException();
    }

    public Cutscene Get(CutsceneStartType startType)
    {
        throw new NotImplementedException();
    }

    public bool Has(CutsceneStartType startType)
    {
        throw new NotImplementedException();
    }
}
