using UnityEngine.UI;

/// <summary>
/// Box where the user names a map object.
/// </summary>
public class InputNameBox : PopupPanel
{
    public InputField input;

    /// <summary>
    /// The key of the object being named: "P0" (the player), a character or a pet.
    /// </summary>
    public string Key
    {
        get { return _popupPanelAnimInfo.data as string; }
    }

    protected override void OnShowEffectStart()
    {
        input.text = GameManager.Instance.User.GetObjectName(Key);
        base.OnShowEffectStart();
    }

    /// <summary>
    /// A blank name keeps the box open; any other name is saved under the key and closes the box.
    /// </summary>
    public void OnClick()
    {
        string name = input.text.Trim();
        if (name.Length == 0)
            return;
        GameManager.Instance.User.SetObjectName(Key, name);
        GameManager.Instance.MarkUserDataSyncIsDirty();
        PopupPanelManager.Current.HideBox(this);
    }
}
