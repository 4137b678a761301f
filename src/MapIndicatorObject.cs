/*
 * Drives a clickable map indicator that shows one of several child views. In Awake it indexes its
 * direct children by name, moves them under a new "Content" child, adds fade-in and fade-out
 * effect components and subscribes to UI, skin and camera events. OnActiveChanged picks the view
 * for the current mode, and IsActive decides whether the indicator shows at all. OnClick then acts
 * on whichever view is active: it raises an edit event, reports a found unlock, or shows a notice
 * bubble. The object's scale follows the camera's orthographic size, and every subscription made
 * in Awake is removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using QuabeRex;
using QuabeRex.Actions;
using QuabeRex.Utils;

public class MapIndicatorObject : MonoBehaviour {

	/// <summary>
	/// OnOrthographicUpdate maps the camera's orthographic size percent linearly onto the range
	/// from minScale to maxScale.
	/// </summary>
	public static float minScale = 1.0f;
	public static float maxScale = 2.0f;

	/// <summary>
	/// EditorView names a direct child, and EditorIconView and EditorNoticeView name children under
	/// that EditorView child.
	/// </summary>
	public static string EditorView = "EditorView";
	public static string EditorIconView = "icon";
	public static string EditorNoticeView = "notice";

	public static string NoticeView = "NoticeView";
	public static string UnlockNoticeView = "UnlockNoticeView";

	/// <summary>
	/// Set from the GameObject name in Awake. It is the key for SkinConfig lookups, user skin
	/// status and the event payloads compared in UpdateEditerSkin.
	/// </summary>
	public string id;
	private MapCameraViewPoint _cameraViewPoint;
	private UIElementEffect _UIElementEffect;
	private NoticeBubble _noticeBubble;
	/// <summary>
	/// Stays empty until the first OnActiveChanged. OnClick sends any value other than EditorView
	/// or NoticeView, including UnlockNoticeView, to its final bubble branch.
	/// </summary>
	private string _activeView = string.Empty;
	/// <summary>
	/// Maps child name to child object. Only direct children present at Awake are added, and
	/// Dictionary.Add throws if two children share a name.
	/// </summary>
	private Dictionary<string, GameObject> _view = new Dictionary<string, GameObject>();
	void Awake()
	{
		id = this.gameObject.name;
		EventTriggerListener triggerListener = EventTriggerListener.Get(this.gameObject);
		triggerListener.onClick += OnClick;

		// Children are collected before "Content" is created, so Content never lands in _view and
		// is never reparented under itself.
		for (int i = 0, count = transform.childCount; i < count; ++i)
		{
			Transform child = transform.GetChild(i);
			_view.Add(child.name, child.gameObject);
		}

		// 实现 无论有几层子view，都能整体缩放的结构。
		GameObject contentObj = new GameObject("Content");
		Transform contentTrans = contentObj.transform;
		contentTrans.SetParent(transform);
		contentTrans.localScale = Vector3.one;
		contentTrans.localPosition = Vector3.zero;
		contentTrans.localRotation = Quaternion.Euler(Vector3.zero);
		foreach (var item in _view)
		{
			// With worldPositionStays true, each view keeps its world placement while moving under
			// Content, which then scales as one unit.
			item.Value.transform.SetParent(contentTrans, true);
		}

		// Can be null if the component is absent. It is passed to the camera in UpdateEditerSkin.
		_cameraViewPoint = gameObject.GetComponent<MapCameraViewPoint>();

		_UIElementEffect = gameObject.AddComponent<UIElementEffect>();
		_UIElementEffect.activeChange = true;
		UIElementEffectFadeInAction fadeInAction = gameObject.AddComponent<UIElementEffectFadeInAction>();
		// The fade-in waits 0.4 seconds before it starts.
		fadeInAction.delayTime = 0.4f;
		_UIElementEffect.showAction = fadeInAction;
		_UIElementEffect.hideAction = gameObject.AddComponent<UIElementEffectFadeOutAction>();
		_UIElementEffect.TryDefaultSelectedAction();
		// The effect view starts hidden, and ShowAnim reveals it later.
		_UIElementEffect.effectView.gameObject.SetActive(false);

		EventManager.RegisterEvent<bool>(MapUIVisit.ActiveUpdateEvent, OnActiveChanged);
		EventManager.RegisterEvent<bool>(MapUIEditer.ActiveUpdateEvent, OnActiveChanged);
		EventManager.RegisterEvent<string, SkinCustomizePanelEntry>(SkinCustomizePanel.UpdateEditerSkinEvent, UpdateEditerSkin);
		EventManager.RegisterEvent(MapCamera.OrthographicUpdateEvent, OnOrthographicUpdate);

		// Must run after _view is filled, because SetEditorIcon looks up EditorView in it.
		SetEditorIcon();
	}

	/// <summary>
	/// Gives the EditorView child the editor bubble sprite, and gives each of its children named
	/// EditorIconView the editor icon of the first skin item for id. It returns early if EditorView
	/// is missing or if the skin item list is empty.
	/// </summary>
	void SetEditorIcon()
	{
		if (!_view.ContainsKey(EditorView))
		{
			MTDebug.LogError("[MapIndicatorEditorIcon] id : " + this.id + ", EditorView is not exist!");
			return;
		}

		SpriteRenderer spriteRenderer = _view[EditorView].GetComponent<SpriteRenderer>();
		
		if (spriteRenderer != null)
		{
			spriteRenderer.sprite = AssetUtility.CreateEditorBubble(false);
		}

		for (int i = 0, count = _view[EditorView].transform.childCount; i < count; ++i)
		{
			var childTrans = _view[EditorView].transform.GetChild(i);
			var child = childTrans.gameObject;
			if (EditorIconView == child.name)
			{
				SpriteRenderer childSpriteRenderer = child.GetComponent<SpriteRenderer>();
				if (childSpriteRenderer == null)
				{
					MTDebug.LogError("[MapIndicatorEditorIcon] id : " + this.id + ", icon's SpriteRenderer is not exist!");
					continue;
				}
				else
				{
					// Only items[0] supplies the icon, so any further items are ignored here.
					List<SkinItem> items = SkinConfig.Current.GetItems(id);
					if (items.Count == 0)
					{
						MTDebug.LogError("The skinGroupId is not exist! id : " + id);
						return;
					}
					childSpriteRenderer.sprite = AssetUtility.CreateEditorViewIcon(items[0].editorIcon);
				}
			}
		}
	}

	void OnDestroy()
	{
		EventManager.UnregisterEvent<bool>(MapUIVisit.ActiveUpdateEvent, OnActiveChanged);
		EventManager.UnregisterEvent<bool>(MapUIEditer.ActiveUpdateEvent, OnActiveChanged);
		EventManager.UnregisterEvent<string, SkinCustomizePanelEntry>(SkinCustomizePanel.UpdateEditerSkinEvent, UpdateEditerSkin);
		EventManager.UnregisterEvent(MapCamera.OrthographicUpdateEvent, OnOrthographicUpdate);
	}

	public void Reset()
	{
		if (_UIElementEffect != null && _UIElementEffect.effectView != null) {
			_UIElementEffect.effectView.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// OnClick raises this same event with this id when the editor view is active, so clicking the
	/// editor icon also moves the camera to this indicator's view point.
	/// </summary>
	public void UpdateEditerSkin(string value, SkinCustomizePanelEntry entry)
	{
		if (value == id)
		{
			MapManager.Current.mapCamera.ViewViewPoint(_cameraViewPoint);
		}
	}

	public void OnOrthographicUpdate()
	{
		// Worked example: a percent of 0 gives 1.0, 0.5 gives (2 - 1) * 0.5 + 1 = 1.5, and 1 gives
		// 2.0, applied uniformly on all axes.
		transform.localScale = Vector3.one * ((maxScale - minScale) * MapManager.Current.mapCamera.CurrOrthographicSizePercent() + minScale);
	}

	public void OnActiveChanged(bool active)
	{
		// _activeView must be chosen before IsActive runs, because IsActive branches on it.
		_activeView = EditorView;

		if (HopEnvController.Current.Status == HopEnvStatus.Visit) {
			SkinItem item = SkinConfig.Current.GetItem(id, MapManager.Current.User.GetSkinStatus(id).CurrSkin);
			// In Visit status, a missing skin item or one that CanUnlockByVisit gets NoticeView;
			// otherwise UnlockNoticeView is used.
			if (item == null || item.CanUnlockByVisit()) {
				_activeView = NoticeView;
			} else {
				_activeView = UnlockNoticeView;
			}
		}

		// A bubble is stopped only if it still targets this indicator's effect view. The reference
		// is dropped in either case.
		if (_noticeBubble != null && _noticeBubble.target == _UIElementEffect.effectView.gameObject) {
			_noticeBubble.Stop();
		}
		_noticeBubble = null;

		// When inactive, this returns before views are toggled or any animation plays, leaving the
		// previous visual state in place.
		if (!IsActive()) {
			return;
		}

		// Exactly the child whose name matches _activeView is enabled, and every other indexed
		// child is disabled.
		foreach(var item in _view) {
			item.Value.SetActive(item.Key == _activeView);
		}

		if (active) {
			_UIElementEffect.ShowAnim();
		} else {
			_UIElementEffect.HideAnim();
		}
	}

	/// <summary>
	/// Besides returning the result, this enables the editor's notice or icon child when it answers
	/// true. Notice views require IsNoticeSkin. The editor view requires CanEdit plus at least one
	/// object of the current skin item that is a noumenon object, has a CurrSkin and IsShow for the
	/// user. A null skin item makes the editor view inactive.
	/// </summary>
	public bool IsActive()
	{
		bool active = SkinConfig.Current.IsActive(id, MapManager.Current.User);
		if (active) {
			if (_activeView == NoticeView || _activeView == UnlockNoticeView) {
				active = MapManager.Current.User.IsNoticeSkin(id);
			} else if (_activeView == EditorView) {
				active = SkinConfig.Current.CanEdit(id);
				if (active) {
					SkinItem item = SkinConfig.Current.GetItem(id, MapManager.Current.User.GetSkinStatus(id).CurrSkin);
					bool hasCatch = false;
					if (item != null)
					foreach (var skin in item.objs)
					{
						MapEnviromentObject obj = MapManager.Current.GetMapEnviromentObject(skin);

						if (!obj.MapObjectItem.isNoumenonObj) {
							continue;
						}

						if (obj.CurrSkin != null && obj.MapObjectItem.IsShow(MapManager.Current.User)) {
							hasCatch = true;
							break;
						}	
					}
					active = hasCatch;
				}

				if (active) {
					// If the skin status HasNewSkins, the notice child is shown; otherwise the
					// icon child is shown.
					string mView = MapManager.Current.User.GetSkinStatus(id).HasNewSkins ? EditorNoticeView : EditorIconView;
					for (int i = 0, count = _view[EditorView].transform.childCount; i < count; ++i) {
						GameObject child = _view[EditorView].transform.GetChild(i).gameObject;
						child.SetActive(mView == child.name);
					}
				}
			}
		}

		return active;
	}

	void OnClick(GameObject obj)
	{
		if (_activeView == EditorView)
		{
			EventManager.ExecuteEvent<string, SkinCustomizePanelEntry>(SkinCustomizePanel.UpdateEditerSkinEvent, id, SkinCustomizePanelEntry.Edit);
		} else if (_activeView == NoticeView) {
			EventManager.ExecuteEvent<string>(MapUIVisit.FoundUnlockSkinEvent, id);
			_UIElementEffect.HideAnim();
		} else {
			_noticeBubble = _UIElementEffect.effectView.gameObject.Bubble<NoticeBubble>();
			// The language key is "skin.got.failed.visit." followed by the current skin item's
			// unlockByVisit value.
			_noticeBubble.Speak(0.0f, LangConfig.Current.GetLangByKey("skin.got.failed.visit." + SkinConfig.Current.GetItem(id, MapManager.Current.User.GetSkinStatus(id).CurrSkin).unlockByVisit), true, false);
			_UIElementEffect.HideAnim();
		}
	}
}
