using System;
using UnityEngine;

/// <summary>
/// Client of the Helpshift support SDK.
/// </summary>
public class HopHelpshift : MonoBehaviour
{
    public static HopHelpshift Instance { get; private set; }

    public bool hasNewMessage { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void ShowConversation()
    {
        throw new NotImplementedException();
    }

    public void ShowFAQs()
    {
        throw new NotImplementedException();
    }
}
