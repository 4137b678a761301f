/*
 * Describes one downloadable asset and its three file locations, and works out how many bytes are
 * already on disk so that a download can resume.
 */
using System.IO;

public class AssetInfo {
    public string name;
    public int size;
    public string hash;

    public bool exists;
    public string localFile;
    public string serverFile;
    public string downloadFile;

    public int bytesDownloaded;

    public float DownloadProgress {
        get { return (float)bytesDownloaded / (float)size; }
    }

    public AssetInfo() {
    }

    /// <summary>
    /// Example: a missing asset with a 1200-byte partial download file gets bytesDownloaded 1200,
    /// while an asset that already exists reports its full size.
    /// </summary>
    public void EnsureBytesDownloaded() {
        if (exists) {
            bytesDownloaded = size;
        } else if (File.Exists(downloadFile)) {
            FileInfo info = new FileInfo(downloadFile);
            bytesDownloaded = (int)info.Length;
        } else {
            bytesDownloaded = 0;
        }
    }
}
