/*
 * Drives one area's view on the map. It shows the unlocked prefab when the area is active and
 * every earlier area has its assets; otherwise it shows the lock prefab with its loading
 * indicator. Both views are parented under the MapManager's transform. Init stores the item and
 * manager and calls LoadResource, which can be called again later to swap the lock view for the
 * unlocked one.
 */
using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;

public class MapArea : MonoBehaviour
{
	AreaItem _item;
	GameObject _lockView;
	UIRotateLoading _lockUIRotateLoading;

	GameObject _unlockView;
	public GameObject UnLockView {
		get {
			return _unlockView;
		}
	}

	MapManager _mapManager;

	public void Init (AreaItem item, MapManager mapManager) {
		_item = item;
		_mapManager = mapManager;

		LoadResource();
	}
	/// <summary>
	/// Hands the unlocked view to the GameManager's object cache under its prefab path so
	/// LoadResource can reuse it. A lock view is destroyed instead.
	/// </summary>
	public void CashGameObject() {
		if (IsUnlock) {
			Singleton<GameManager>.Instance.AddCashObject(_item.UnlockResourcePath(), _unlockView);
		}
		else {
			RemoveLockView();
		}

	}

	public bool IsActive {
		get {
			return _item.IsActive(_mapManager.User);
		}
	}
	public bool IsUnlock {
		get {
			// Unlocked here means an unlocked view instance exists, not that the area's tasks are
			// done.
			return _unlockView != null;
		}
	}
	public string[] UnLockCharactors() {
		if (_item == null) {
			return new string[0];
		}
		return _item.charactors.ToArray ();
	}

    public void LoadResource()
	{

        // Once unlocked, the view never reverts to locked here, so repeat calls return at once.
        if (_unlockView != null)
		{
			return;
		}
        
		if (IsActive && !AreaConfig.Current.IsFrontAssetsMissing(_item)) {
			string resPath = _item.UnlockResourcePath();
			// A cached instance is taken first. A fresh instance is created only when none of the
			// area's assets are missing.
			_unlockView = Singleton<GameManager>.Instance.GetCashObject(resPath);
			if (_unlockView == null && !_item.HasUnlockMissingAsset()) {
				_unlockView = AssetUtility.InstantiatePrefab(resPath);
			}
			if (_unlockView != null) {
				_unlockView.name = _item.UnlockResourceName();
				TransformUtil.AddChild(_mapManager.transform, _unlockView.transform, false);
			}

		}
        // The lock view is created once and kept across calls for as long as the area stays
        // locked.
        if (_unlockView == null)
        {
            if (_lockView == null)
            {
                _lockView = AssetUtility.InstantiatePrefab(_item.LockResourcePath());
                _lockView.name = _item.LockResourceName();
                _lockUIRotateLoading = _lockView.GetComponentInChildren<UIRotateLoading>();
                if (null != _lockUIRotateLoading)
                {
                    _lockUIRotateLoading.InitAreaItem(_item);
                }
                TransformUtil.AddChild(_mapManager.transform, _lockView.transform, false);
            }
        }

		else {
            // On unlocking, the lock view and its bundle are released before the manager loads the
            // area's characters, data and animals.
            RemoveLockView();
			_mapManager.LoadCharactorModel(this);
			_mapManager.LoadDataOfGameObject(_unlockView);
			_mapManager.LoadAnimalArea(gameObject);
		}

        if (_lockUIRotateLoading != null)
        {
            _lockUIRotateLoading.gameObject.SetActive(IsActive);
            // The loading indicator follows IsActive, but it is hidden when the map is not the
            // current user's, unless the visit type is FacebookFriend.
            if ((HopEnvController.Current.VisitFriendType != VisitFriendType.FacebookFriend) && (!MapManager.Current.User.CurrUser))
            {
                _lockUIRotateLoading.gameObject.SetActive(false);
            }
            _lockUIRotateLoading.UpdateView();
        }
	}

    private void RemoveLockView()
    {
        if (_lockView != null)
        {
            _lockView.SetActive(false);
            GameObject.Destroy(_lockView);
            // Unloads by the lock prefab path after the instance is destroyed. Clearing both
            // fields lets LoadResource create a new lock view later.
            Singleton<AssetBundleManager>.Instance.UnloadAssetsByTag(_item.LockResourcePath(), false);
            _lockView = null;
            _lockUIRotateLoading = null;
        }


    }
}
