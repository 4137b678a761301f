// Stand-in for AppLovin's Unity plugin (AppLovin), the rewarded video ad network: no ad is ever available, so a show
// request answers at once that the ad was not watched.
using System;

public static class AppLovin
{
    public static bool IsIncentInterstitialReady()
    {
        return false;
    }

    public static void ShowRewardedInterstitial(string placement, Action<bool> onClosed)
    {
        // No ad to show: closed at once, not watched.
        if (onClosed != null)
            onClosed(false);
    }
}
