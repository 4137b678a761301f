using System;
using UnityEngine;

/// <summary>
/// The level's top bar: moves, targets, score and coins.
/// </summary>
public class LevelTopBar : MonoBehaviour
{
    public const string LEVEL_MOVES_VIEW_UPDATE_INSTANT = "LevelTopBar_LEVEL_MOVES_VIEW_UPDATE_INSTANT";
    public const string MOVES_START_UPDATE = "LevelTopBar_MOVES_START_UPDATE";

    public static LevelTopBar Current { get; private set; }

    public GameObject CoinGraphic;

    public int CoinReward { get; private set; }

    void Awake()
    {
        Current = this;
    }

    void OnDestroy()
    {
        if (Current == this)
            Current = null;
    }

    public void AddCash(int value)
    {
        CoinReward += value;
    }

    public void AddScore(int score)
    {
        throw new NotImplementedException();
    }

    public void ShowCashReward(int value)
    {
        throw new NotImplementedException();
    }

    public Vector2 GetMovesPanelPos()
    {
        throw new NotImplementedException();
    }

    public Vector3 GetRequireTargetPos(int targetIndex)
    {
        throw new NotImplementedException();
    }
}
