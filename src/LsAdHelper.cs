using System;
using UnityEngine;
using Ads;

/// <summary>
/// Banner, interstitial and rewarded video ads. Interstitial and video are loaded at start and
/// loaded again after each show.
/// </summary>
public class LsAdHelper : MonoBehaviour
{
    private const string adUnitBanner = "banner-main";
    private const string adUnitInterstitial = "interstitial-main";
    private const string adUnitRewardedVideo = "rewarded-video-main";

    private BannerView bannerView;
    private InterstitialAd interstitialAd;
    private RewardedVideoAd rewardedVideoAd;

    static public LsAdHelper Static = null;
    void Awake()
    {
        Static = this;

        bannerView = new BannerView(adUnitBanner);
        interstitialAd = new InterstitialAd(adUnitInterstitial);
        interstitialAd.LoadAd();
        rewardedVideoAd = new RewardedVideoAd(adUnitRewardedVideo);
        rewardedVideoAd.LoadAd();
    }

    void OnDestroy()
    {
        Static = null;
    }

    /// <summary>
    /// A loaded banner shows at once.
    /// </summary>
    public void LoadBanner()
    {
        bannerView.LoadAd();
    }

    public void ShowBanner()
    {
        bannerView.Show();
    }

    public void HideBanner()
    {
        bannerView.Hide();
    }

    public void DestroyBanner()
    {
        bannerView.Destroy();
    }

    public bool IsThereAds()
    {
        return rewardedVideoAd.IsLoaded();
    }

    /// <summary>
    /// Shows the rewarded video. inCallback(true) means it was watched to the end.
    /// </summary>
    public void PlayAds(Action<bool> inCallback)
    {
        rewardedVideoAd.Show((bool isComplete) =>
        {
            rewardedVideoAd.LoadAd();
            inCallback(isComplete);
        });
    }

    /// <summary>
    /// Shows the interstitial. inCallback runs when it is closed.
    /// </summary>
    public void ShowAdmob(Action<bool> inCallback)
    {
        interstitialAd.Show(() =>
        {
            interstitialAd.LoadAd();
            inCallback(true);
        });
    }
}
