/*
 * Map area icon that shows a spinning loading view until the area's resources are downloaded, then
 * a finished view. It re-checks on each download progress and completion event. A click opens the
 * download box while loading, or asks to reload the map scene once finished.
 */
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;

public class UIRotateLoading : MonoBehaviour
{
    private AreaItem _mapItem;
    public GameObject loadingView;
    public GameObject finishedView;
    public Vector3 loadingRotateSpeed = new Vector3(0, 0, 360);
    void Awake()
    {
        UpdateView();
        QuabeRex.EventManager.RegisterEvent<bool>("AssetBundleManager.DownloadMissingAssetsComplete", OnComplete);
        QuabeRex.EventManager.RegisterEvent<float,int>("AssetBundleManager.DownloadMissingAssetsProgress", OnProgress);
        EventTriggerListener.Get(gameObject).onClick += OnClick;
    }

    void OnDestroy()
    {
        QuabeRex.EventManager.UnregisterEvent<bool>("AssetBundleManager.DownloadMissingAssetsComplete", OnComplete);
        QuabeRex.EventManager.UnregisterEvent<float,int>("AssetBundleManager.DownloadMissingAssetsProgress", OnProgress);
    }

    public void InitAreaItem(AreaItem item)
    {
        _mapItem = item;
    }

    void OnComplete(bool value)
    {
        UpdateView();
    }

    void OnProgress(float progress,int bytesTotal)
    {
        UpdateView();
    }

    public void UpdateView()
    {
        // Does nothing until InitAreaItem has set an item; after that, the downloaded state alone
        // picks the view.
        if (_mapItem == null)
        {
            return;
        }

        if (!MapManager.Current.AreaResourceIsDownloaded())
        {
            loadingView.SetActive(true);
            finishedView.SetActive(false);
        }
        else
        {
            loadingView.SetActive(false);
            finishedView.SetActive(true);
        }
    }

    void OnClick(GameObject go)
    {
        if (loadingView.activeSelf)
        {
            PopupPanelManager.Current.ShowResourcesDownloadBox();
        }
        else
        {
            Singleton<GameManager>.Instance.ReloadingMapSceneWithAlert(
            PopupPanelType.Alert_DownloadFinishReloadMapScene, LangConfig.Current.GetLangByKey("ab.notice.reloadmap"));
        }
    }

	void Update()
	{
		if(loadingView.activeSelf)
		{
			// At the default speed the loading view makes one full turn per second about z, in the
			// negative direction.
			loadingView.transform.Rotate(-Time.deltaTime * loadingRotateSpeed);
		}
	}
}
