/*
 * Builds one choice item per unlocked skin of a skin id and previews the selected skin on every
 * map object that has the same skinId. On confirm it stores the choice in the user's skin status,
 * undoes the preview and reports the session to Tracker. Show must run first, because it sets the
 * id, entry and starting skin that MoveToSkin and OnClickConfirm rely on. _chooseCount counts
 * selection changes between Show and confirm.
 */
using System.Collections.Generic;
using QuabeRex;
using UnityEngine;

/// <summary>
/// Lets the player pick one of the unlocked skins of a skin id: the map objects of that skin show
/// the choice at once; confirming keeps it, and the editor goes back (UpdateEditerSkinEvent with
/// an empty id).
/// </summary>
public class SkinCustomizePanel : ContentUIBase<SkinCustomizePanel>
{
    public static string UpdateEditerSkinEvent = "SkinCustomizePanelUpdateEditerSkin";

    public SkinChoiceItem itemTemplate;
    public Transform itemHolder;

    private string _id;
    private bool _isEdit;
    private SkinCustomizePanelEntry _entry;
    private int _startSkin;
    private int _chooseCount;
    private readonly List<SkinItem> _skins = new List<SkinItem>();
    private readonly List<SkinChoiceItem> _items = new List<SkinChoiceItem>();

    public int SelectedIndex { get; private set; }

    public void Show(string id, bool isEdit, SkinCustomizePanelEntry entry)
    {
        _id = id;
        _isEdit = isEdit;
        _entry = entry;
        _chooseCount = 0;
        UserModel user = Singleton<GameManager>.Instance.User;
        _startSkin = user.GetSkinStatus(id).CurrSkin;

        // Items from an earlier Show are destroyed so that reopening never stacks duplicates. The
        // null check skips items that were already destroyed.
        foreach (SkinChoiceItem item in _items)
        {
            if (item != null)
                Destroy(item.gameObject);
        }
        _items.Clear();
        _skins.Clear();
        _skins.AddRange(user.GetUnlockSkins(id));
        // The template stays hidden; only its clones are shown.
        itemTemplate.gameObject.SetActive(false);
        // Stays 0 when the current skin is not among the unlocked ones. For example, with unlocked
        // indexes 2, 5 and 7 and a current skin of 4, the first item is selected.
        SelectedIndex = 0;
        for (int i = 0; i < _skins.Count; i++)
        {
            SkinChoiceItem item = Instantiate(itemTemplate, itemHolder);
            item.gameObject.SetActive(true);
            item.choiceIndex = i;
            item.skin = _skins[i];
            _items.Add(item);
            if (_skins[i].index == _startSkin)
                SelectedIndex = i;
        }
        Show();
        RefreshItems();
    }

    /// <summary>
    /// Selects the choice at skinIndex (its place in the panel) and shows it on the map.
    /// </summary>
    public void MoveToSkin(int skinIndex)
    {
        // Out-of-range indexes are ignored, and only real changes are counted. Starting from 1,
        // moving to 2, to 2 again and then to 0 adds 2.
        if (skinIndex < 0 || skinIndex >= _skins.Count)
            return;
        if (skinIndex != SelectedIndex)
            _chooseCount++;
        SelectedIndex = skinIndex;
        RefreshItems();
        foreach (MapObject obj in SkinObjects())
            obj.SetSkin(_skins[skinIndex].index);
    }

    public void OnClickConfirm()
    {
        UserModel user = Singleton<GameManager>.Instance.User;
        SkinStatus status = user.GetSkinStatus(_id);
        bool isNew = false;
        // With no unlocked skins nothing is stored and isNew stays false. isNew is read before
        // CurrSkin changes, so it describes the chosen skin as it was before this confirm.
        if (SelectedIndex < _skins.Count)
        {
            int skin = _skins[SelectedIndex].index;
            isNew = status.IsNewUnlockSkin(skin);
            status.CurrSkin = skin;
        }
        // The preview is undone on every matching map object after the choice has been stored.
        foreach (MapObject obj in SkinObjects())
            obj.RecoverSkin();
        // The unlocked skin indexes go to the tracker as one comma-joined text, e.g. "2,5,7".
        List<string> valid = new List<string>();
        foreach (SkinItem item in _skins)
            valid.Add(item.index.ToString());
        Tracker.Instance.TrackSkinCustomize(_id, _entry, _chooseCount, status.CurrSkin, isNew,
            status.CurrSkin != _startSkin, _isEdit, string.Join(",", valid.ToArray()));
        Hide();
        EventManager.ExecuteEvent<string, SkinCustomizePanelEntry>(UpdateEditerSkinEvent, string.Empty, _entry);
    }

    private void RefreshItems()
    {
        for (int i = 0; i < _items.Count; i++)
            _items[i].SetSelected(i == SelectedIndex);
    }

    private List<MapObject> SkinObjects()
    {
        List<MapObject> objects = new List<MapObject>();
        // With no map loaded the list is empty, so previews and confirms leave the map alone.
        if (MapManager.Current == null)
            return objects;
        foreach (MapObject obj in MapManager.Current.MapObjects.Values)
        {
            MapObjectItem item = obj.MapObjectItem;
            if (item != null && item.skinId == _id)
                objects.Add(obj);
        }
        return objects;
    }
}
