// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): ads are a service not rebuilt, so
// nothing is shown. Each call is logged; BannerView.isShown keeps whether the (single) banner is on
// screen and InterstitialAd.shownCount counts interstitials shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class BannerView
    {
        // There is one banner on screen: Show sets this, Hide and Destroy clear it.
        public static bool isShown;

        private readonly string adUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            isShown = false;
            Debug.Log("[Ads stand-in] banner created: " + adUnitId + " at " + position);
        }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("[Ads stand-in] banner loaded: " + adUnitId);
        }

        public void Show()
        {
            isShown = true;
            Debug.Log("[Ads stand-in] banner shown: " + adUnitId);
        }

        public void Hide()
        {
            isShown = false;
            Debug.Log("[Ads stand-in] banner hidden: " + adUnitId);
        }

        public void Destroy()
        {
            isShown = false;
            Debug.Log("[Ads stand-in] banner destroyed: " + adUnitId);
        }
    }

    public class InterstitialAd
    {
        // Interstitials shown (each needs its own LoadAd first).
        public static int shownCount;

        private readonly string adUnitId;
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
            Debug.Log("[Ads stand-in] interstitial created: " + adUnitId);
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Debug.Log("[Ads stand-in] interstitial loaded: " + adUnitId);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("[Ads stand-in] interstitial not loaded, nothing shown: " + adUnitId);
                return;
            }
            loaded = false;
            shownCount++;
            Debug.Log("[Ads stand-in] interstitial shown: " + adUnitId);
        }

        public void Destroy()
        {
            loaded = false;
            Debug.Log("[Ads stand-in] interstitial destroyed: " + adUnitId);
        }
    }
}
