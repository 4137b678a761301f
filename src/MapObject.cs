/*
 * Base behaviour for map objects. The id is derived from the GameObject name, config is looked up
 * by that id, and pointer down, up and click are wired in Awake. A held press is reported through
 * OnHoldPress while Step is called. Subclasses override the skin, animation, click and hold hooks.
 */
using UnityEngine;
using QuabeRex.Utils;

public class MapObject : MonoBehaviour
{

	//MapObject的id就是GameObject的名称
	public string id {
		// Computed only while _id is empty; it also renames the GameObject. Example:
		// "Tree_01(Clone)" becomes "Tree_01".
		get {
			if (this.gameObject != null && _id == string.Empty) {
				_id = this.gameObject.name.Replace("(Clone)", string.Empty);
				this.gameObject.name = _id;
			}
			return _id;
		}
	}
	public string _id = string.Empty;
	protected bool _pause;
	/// <summary>
	/// Zero means no press is in progress, and IsPress relies on that.
	/// </summary>
	private float _startPressTime;

	public virtual void SetSkin(int index) { }
	public virtual GameObject GetSkin(int index) { return null; }
	public virtual void PlayAnim(string animName, bool loop = false, float startTime = 0f) { }

	public virtual bool CanClick() {
		return !MapManager.Current.IsPause();
	}
	public virtual void OnClick() {
		MapManager.Current.ClickObject(id);
	}

	public virtual bool CanPress() {
		return !MapManager.Current.IsPause() && !MapManager.Current.mapCamera.IsOperating;
	}
	public bool IsPress() {
		return _startPressTime > 0f;
	}
	public virtual void OnHoldPress(float holdTime) { }


	public bool IsPuase() {
		return _pause;
	}
	/// <summary>
	/// Returns true only when the pause state actually changes.
	/// </summary>
	public virtual bool PauseOrResume(bool pause) {
		if (_pause != pause) {
			_pause = pause;
			return true;
		}
		return false;
	}


	protected virtual void Awake()
	{
		// Without a config entry the object disables itself, and no pointer handlers are attached.
		if (this.MapObjectItem == null) {
			MTDebug.LogError(string.Format("Could not find \"{0}\" mapObject config.", id));
			this.gameObject.SetActive(false);
			return ;
		}

		EventTriggerListener triggerListener = EventTriggerListener.Get(this.gameObject);
		triggerListener.onDown += OnPointerDown;
		triggerListener.onUp += OnPointerUp;
		triggerListener.onClick += OnPointerClick;
	}

	protected virtual void OnDestroy()
	{

	}

    /// <summary>
    /// Step must be called externally. Example: a press starting at 10.0 and a Step at 10.3 give
    /// OnHoldPress(0.3). If CanPress turns false, the press is cancelled.
    /// </summary>
    public virtual void Step()
    {
		if (IsPress()) {
			if (CanPress()) {
				float times = Time.unscaledTime - _startPressTime;
				if (times > 0.2f) {
					OnHoldPress(times);
				}
			} else {
				CancelPress();
			}
		}
    }

	public virtual void RecoverSkin()
	{
		SetSkin(Skin);
	}

    /// <summary>
    /// Looked up on every access, so it returns null for ids that are not in MapObjectConfig.
    /// </summary>
    public MapObjectItem MapObjectItem { get { return MapObjectConfig.Current.GetItem(id); } }

    public int Skin { get { return MapObjectItem.Skin(MapManager.Current.User); } }

    public bool IsActive() { 
        return MapObjectItem != null && MapObjectItem.IsActive(MapManager.Current.User); 
    }

	protected virtual void OnPointerDown(GameObject obj)
	{
		if (CanPress()) {
			// The start time is recorded only when pressing is allowed, so a press that starts
			// during a pause never begins.
			_startPressTime = Time.unscaledTime;
		}
	}

	protected virtual void OnPointerUp(GameObject obj)
	{
		CancelPress();
	}

	protected virtual void OnPointerClick(GameObject obj)
	{
		if (CanClick()) {
			OnClick();
		}
	}

	/// <summary>
	/// OnHoldPress(-1) signals the end of the hold before the start time is cleared. It does
	/// nothing when no press is active.
	/// </summary>
	private void CancelPress()
	{
		if (IsPress()) {
			OnHoldPress(-1);
			_startPressTime = 0.0f;
		}
	}
}
