using UnityEngine;

/// <summary>
/// The mail box window that MailManager opens in the scene UI's box holder.
/// </summary>
public class MailBoxUI : MonoBehaviour
{
    public static MailBoxUI current { get; private set; }

    void Awake()
    {
        current = this;
    }

    void OnDestroy()
    {
        if (current == this)
            current = null;
    }

    public void OnClose()
    {
        if (current == this)
            current = null;
        Destroy(gameObject);
    }
}
