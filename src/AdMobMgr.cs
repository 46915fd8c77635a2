using System;
using UnityEngine;

/// <summary>
/// Shows ads through the ad network. Interstitials are paced by AdHelper's timer.
/// </summary>
public class AdMobMgr : MonoSingleton<AdMobMgr>
{
    private void Awake()
    {
        InstanceCheck();
    }

    private void Start()
    {
        // The first interstitial waits a full period from the start of the game.
        if (Instance == this)
        {
            MonoSingleton<AdHelper>.Instance.StartTimer();
        }
    }

    public void ShowBannerAd()
    {
        AdNetwork.ShowBanner();
    }

    public void HideBannerAd()
    {
        AdNetwork.HideBanner();
    }

    public void ShowDelayInterstitialAd()
    {
        if (MonoSingleton<AdHelper>.Instance.IsInterstitialAdReadyShow())
        {
            AdNetwork.ShowInterstitial();
            MonoSingleton<AdHelper>.Instance.StartTimer();
        }
    }

    /// <summary>
    /// onReward runs only when the ad was watched to its end.
    /// </summary>
    public void ShowRewardAd(Action onReward)
    {
        AdNetwork.ShowRewarded(watched =>
        {
            if (watched)
            {
                onReward?.Invoke();
            }
        });
    }
}
