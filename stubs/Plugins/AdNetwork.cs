// A plain stand-in for the mobile ad network behind AdMobMgr: prints each ad and reports rewarded ads watched.
using System;

public static class AdNetwork
{
    public static void ShowBanner() => Console.WriteLine("[Ad] banner shown");

    public static void HideBanner() => Console.WriteLine("[Ad] banner hidden");

    public static void ShowInterstitial() => Console.WriteLine("[Ad] interstitial shown");

    public static void ShowRewarded(Action<bool> onClosed)
    {
        Console.WriteLine("[Ad] rewarded ad shown");
        onClosed?.Invoke(true);
    }
}
