using UnityEngine;

/// <summary>
/// Client of the Helpshift support SDK. No support SDK is linked in this build: the requests are
/// logged, and reading the conversation clears the unread flag.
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
        hasNewMessage = false;
        MTDebug.Log("HopHelpshift: ShowConversation (no support SDK)");
    }

    public void ShowFAQs()
    {
        MTDebug.Log("HopHelpshift: ShowFAQs (no support SDK)");
    }
}
