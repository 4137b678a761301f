/*
 * Tracks the download of missing asset bundles. Awake subscribes to the status, failure, progress
 * and completion events, and OnDestroy unsubscribes from the same four. Each update shows either a
 * disconnected view or the progress bar, a size in MB and a start or pause button. The box closes
 * when nothing is missing, when the download completes, or when disk space runs out. OnStart and
 * OnPause toggle GameManager.CanDownloadAtCarrierData and then redraw.
 */
using QuabeRex.Actions;
using QuabeRex;
using UnityEngine;
using UnityEngine.UI;

public class ResourcesDownloadBox : PopupPanel
{
    public GameObject disconnectView;
    public GameObject downloadInfoView;
    public Text downloadSize;
    public ProgressBar downloadProgress;
    public GameObject downloadStartButton;
    public GameObject downloadPauseButton;

    protected override void Awake()
    {
        base.Awake();
        EventManager.RegisterEvent(GameManager.ResourceDownloadStatusChange, UpdateView);
        EventManager.RegisterEvent<AssetDownloader.ErrorType>("AssetBundleManager.DownloadMissingAssetsFailed", OnFailed);
        EventManager.RegisterEvent<float, int>("AssetBundleManager.DownloadMissingAssetsProgress", OnProgress);
        EventManager.RegisterEvent<bool>("AssetBundleManager.DownloadMissingAssetsComplete", OnComplete);
    }

    protected override void OnDestroy()
    {
        EventManager.UnregisterEvent(GameManager.ResourceDownloadStatusChange, UpdateView);
        EventManager.UnregisterEvent<AssetDownloader.ErrorType>("AssetBundleManager.DownloadMissingAssetsFailed", OnFailed);
        EventManager.UnregisterEvent<float, int>("AssetBundleManager.DownloadMissingAssetsProgress", OnProgress);
        EventManager.UnregisterEvent<bool>("AssetBundleManager.DownloadMissingAssetsComplete", OnComplete);
        base.OnDestroy();
    }

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();
        UpdateView();
    }

    private void OnProgress(float progress, int bytesTotal)
    {
        UpdateView(progress, bytesTotal);
    }

    private void OnComplete(bool value)
    {
        OnClose();
    }

    private void OnFailed(AssetDownloader.ErrorType error)
    {
        // The storage box is shown only for a disk error when the missing total is at least the
        // free space. Other failures just redraw, which may show the disconnected view.
        if (error == AssetDownloader.ErrorType.Disk && AssetBundleManager.Instance.GetMissingAssetsBytesTotal() >= NativeUtil.GetFreeDiskSpace())
        {
            PopupPanelManager.Current.ShowNotEnoughStorageBox();
            OnClose();
        }
        else
        {
            UpdateView();
        }
    }

    private void UpdateView()
    {
        int bytesTotal = AssetBundleManager.Instance.GetMissingAssetsBytesTotal();
        if (bytesTotal > 0)
        {
            int bytesDownLoaded = AssetBundleManager.Instance.GetMissingAssetsBytesDownloaded();
            // Casts to float to avoid integer division. For example, 5242880 of 10485760 bytes
            // gives 0.5.
            UpdateView((float)bytesDownLoaded / bytesTotal, bytesTotal);
        }
        else
        {
            // A total of zero or less means nothing is left to download.
            OnClose();
        }
    }

    private void UpdateView(float progress, int bytesTotal)
    {
        if (NetworkStatus.Instance.IsConnectivity)
        {
            this.downloadInfoView.SetActive(true);
            this.disconnectView.SetActive(false);
        }
        else
        {
            this.disconnectView.SetActive(true);
            this.downloadInfoView.SetActive(false);
            // Offline, the progress and the buttons are left untouched.
            return;
        }

        this.downloadProgress.CurrValue = progress;
        
        // For example, 10485760 bytes gives 10.0, so the text reads "5.0/10.0M" at 0.5 progress.
        float bytesTotalInMB = bytesTotal / 1024f / 1024f;

        // Both buttons are hidden first, so at completion neither shows.
        this.downloadStartButton.SetActive(false);
        this.downloadPauseButton.SetActive(false);
        if (progress >= 1)
        {
            // At or above 1, both numbers show the total, so an overshoot is not displayed.
            this.downloadSize.text = string.Format("{0}/{1}M", bytesTotalInMB.ToString("F1"), bytesTotalInMB.ToString("F1"));
        }
        else
        {
            float bytesDownLoadedInMB = bytesTotalInMB * progress;
            this.downloadSize.text = string.Format("{0}/{1}M", bytesDownLoadedInMB.ToString("F1"), bytesTotalInMB.ToString("F1"));
            if (AssetBundleManager.Instance.isDownloadingMissingAssets)
            {
                // Pause appears only while downloading off Wifi. Start appears only when no
                // download is running.
                if (NetworkStatus.Instance.ConnectType != NetworkStatusConnectType.Wifi)
                {
                    this.downloadPauseButton.SetActive(true);
                }
            }
            else
            {
                this.downloadStartButton.SetActive(true);
            }
        }
    }

    public override bool CanEscape()
    {
        if (!base.CanEscape())
        {
            return false;
        }

        OnClose();

        return true;
    }

    public void OnClose()
    {
        PopupPanelManager.Current.HideResourcesDownloadBox(this);
    }

    public void OnStart()
    {
        // Starts only if the missing bytes fit in free disk space. Otherwise, the storage box is
        // shown and the flag stays unchanged.
        if (AssetBundleManager.Instance.GetMissingAssetsBytesTotal() < NativeUtil.GetFreeDiskSpace())
        {
            GameManager.Instance.CanDownloadAtCarrierData = true;
            UpdateView();
        }
        else
        {
            PopupPanelManager.Current.ShowNotEnoughStorageBox();
        }
    }

    public void OnPause()
    {
        GameManager.Instance.CanDownloadAtCarrierData = false;
        UpdateView();
    }
}
