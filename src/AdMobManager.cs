using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Bottom banner and interstitial ads. Both are created in Awake, so they are ready before
/// GameManager.Start hides the banner.
/// </summary>
public class AdMobManager : MonoBehaviour
{
    public string bannerAdUnitId = "AD_UNIT_ID_BANNER";
    public string interstitialAdUnitId = "AD_UNIT_ID_INTERSTITIAL";

    private BannerView bannerView;
    private InterstitialAd interstitial;

    void Awake()
    {
        bannerView = new BannerView(bannerAdUnitId, AdSize.Banner, AdPosition.Bottom);
        bannerView.LoadAd(new AdRequest.Builder().Build());
        RequestInterstitial();
    }

    private void RequestInterstitial()
    {
        interstitial = new InterstitialAd(interstitialAdUnitId);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    // The ad-free purchase removes the banner too.
    public void ShowBannerAd()
    {
        if (!GameManager.instance.isNoAd)
            bannerView.Show();
    }

    public void HideBannerAd()
    {
        bannerView.Hide();
    }

    public void ShowInterstitialAd()
    {
        if (interstitial.IsLoaded())
            interstitial.Show();
        RequestInterstitial();
    }
}
