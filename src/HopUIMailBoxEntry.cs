using UnityEngine;

/// <summary>
/// The mail box button of the map UI. Cutscenes hide it and show it again.
/// </summary>
public class HopUIMailBoxEntry : MonoBehaviour
{
    public static HopUIMailBoxEntry Current { get; private set; }

    void Awake()
    {
        Current = this;
    }

    void OnDestroy()
    {
        if (Current == this)
            Current = null;
    }

    public bool IsShown
    {
        get { return gameObject.activeInHierarchy; }
    }

    public void Show(bool withAnim)
    {
        gameObject.SetActive(true);
    }

    public void Hide(bool withAnim)
    {
        gameObject.SetActive(false);
    }
}
