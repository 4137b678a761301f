using Helpshift;
using UnityEngine;

/// <summary>
/// Client of the Helpshift support SDK: the conversation with support and the FAQs. Support's
/// unread replies are counted at start; reading the conversation clears the unread flag.
/// </summary>
public class HopHelpshift : MonoBehaviour
{
    public static HopHelpshift Instance { get; private set; }

    public bool hasNewMessage { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        hasNewMessage = HelpshiftSdk.getInstance().getNotificationCount(false) > 0;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void ShowConversation()
    {
        hasNewMessage = false;
        HelpshiftSdk.getInstance().showConversation();
    }

    public void ShowFAQs()
    {
        HelpshiftSdk.getInstance().showFAQs();
    }
}
