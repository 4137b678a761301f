using UnityEngine;

/// <summary>
/// A UI whose content object is shown and hidden; Current is the scene's instance of T.
/// </summary>
public class ContentUIBase<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _current;
    public static T Current
    {
        get
        {
            if (_current == null)
            {
                _current = FindObjectOfType<T>();
            }
            return _current;
        }
    }

    [SerializeField]
    protected GameObject _content;

    public bool IsShow { get; private set; }

    public virtual void Show()
    {
        IsShow = true;
        _content.SetActive(true);
    }

    public virtual void Hide()
    {
        IsShow = false;
        _content.SetActive(false);
    }
}
