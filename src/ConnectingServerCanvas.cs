using UnityEngine;

/// <summary>
/// Overlay shown while waiting for a server or an ad.
/// </summary>
public class ConnectingServerCanvas : MonoBehaviour
{
    public static ConnectingServerCanvas instance { get; private set; }

    /// <summary>
    /// Hidden until a wait shows it.
    /// </summary>
    void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
