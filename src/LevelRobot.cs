using System;
using UnityEngine;

/// <summary>
/// Cheat robot that plays levels by itself.
/// </summary>
public class LevelRobot : MonoBehaviour
{
    public static LevelRobot Instance { get; private set; }

    public bool simNextLevel;

    void Awake()
    {
        Instance = this;
    }

    public static bool IsSimulating()
    {
        return Instance != null && Instance.isActiveAndEnabled;
    }

    public void PlayNextLevel()
    {
        throw new NotImplementedException();
    }

    public void SwitchVisibleState()
    {
        throw new NotImplementedException();
    }
}
