using System;

/// <summary>
/// Rewarded video ads, from the AppLovin network: an ad is cached when the network has one ready;
/// a show request answers whether the ad was watched to its end.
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
        return AppLovin.IsIncentInterstitialReady();
    }

    public void Show(Action<bool> onFinished, string placement)
    {
        AppLovin.ShowRewardedInterstitial(placement, onFinished);
    }
}
