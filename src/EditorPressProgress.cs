/*
 * Show puts the ring at a screen position and empties it, UpdatePrograss fills it, and Hide only
 * deactivates it, leaving Progress as it was. The most recently awakened instance is Current.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ring that fills while a map object is held down to enter skin editing.
/// </summary>
public class EditorPressProgress : MonoBehaviour
{
    public static EditorPressProgress Current { get; private set; }

    [SerializeField]
    private GameObject _content;
    [SerializeField]
    private Image _progressImage;

    public float Progress { get; private set; }

    void Awake()
    {
        Current = this;
        _content.SetActive(false);
    }

    void OnDestroy()
    {
        // An older instance being destroyed does not clear a newer one's registration.
        if (Current == this)
            Current = null;
    }

    public void Show(Vector2 screenPos)
    {
        _content.transform.position = new Vector3(screenPos.x, screenPos.y, 0);
        _content.SetActive(true);
        UpdatePrograss(0);
    }

    public void UpdatePrograss(float progress)
    {
        // Clamped to 0..1, e.g. 1.3 fills the ring fully and reads back as 1.
        Progress = Mathf.Clamp01(progress);
        _progressImage.fillAmount = Progress;
    }

    public void Hide()
    {
        _content.SetActive(false);
    }
}
