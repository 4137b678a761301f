using UnityEngine;

/// <summary>
/// The close-up view of the map HUD: shows a Closeup config item (its objects play their
/// animations, its cutscene plays); hiding it goes on to the item's next one.
/// </summary>
public class Closeup : MonoBehaviour
{
    public static Closeup Current { get; private set; }

    [SerializeField]
    private GameObject _content;

    private CloseupItem _item;

    void Awake()
    {
        Current = this;
        _content.SetActive(false);
    }

    void OnDestroy()
    {
        if (Current == this)
            Current = null;
    }

    public void ShowById(string id)
    {
        CloseupItem item = CloseupConfig.Current.GetItem(id);
        if (item == null)
        {
            MTDebug.LogError("[Closeup] no closeup " + id);
            return;
        }
        _item = item;
        _content.SetActive(true);
        for (int i = 0; i < item.objectId.Count && i < item.anim.Count; i++)
        {
            MapObject obj;
            if (string.IsNullOrEmpty(item.anim[i]) || MapManager.Current == null
                || !MapManager.Current.MapObjects.TryGetValue(item.objectId[i], out obj))
                continue;
            obj.PlayAnim(item.anim[i], true);
        }
        CutsceneManager.Current.Play(item.cutsceneName, CutsceneStartType.Event, false);
    }

    public void Hide(bool withAnim)
    {
        if (_item == null)
            return;
        string next = _item.next;
        _item = null;
        _content.SetActive(false);
        if (!string.IsNullOrEmpty(next))
            ShowById(next);
    }
}
