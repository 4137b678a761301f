using UnityEngine;

/// <summary>
/// The settings bar of the level scene.
/// </summary>
public class SettingsBar : MonoBehaviour
{
    public static SettingsBar Current { get; private set; }

    void Awake()
    {
        Current = this;
    }

    void OnDestroy()
    {
        if (Current == this)
            Current = null;
    }
}
