using System;

/// <summary>
/// Rewarded video ads. No ad network is joined yet, so no ad is ever cached and a show request
/// answers unwatched.
/// </summary>
public class HopVideoAds
{
    private static HopVideoAds _instance;
    public static HopVideoAds instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HopVideoAds();
            }
            return _instance;
        }
    }

    public bool isLowMemoryDevice { get; private set; }

    public bool IsCached()
    {
        return false;
    }

    public void Show(Action<bool> onFinished, string placement)
    {
        if (onFinished != null)
            onFinished(false);
    }
}
