// Stand-in for the interstitial / more-apps / rewarded-video ads SDK that CharboostAdNetwork.cs and
// the ChartBoostPlugin cores call. It has no ads: every cache or show request answers at once
// through the matching didFailToLoad* event; tracking calls do nothing. The level-type enum
// (CBLevelType) lives in the game's own assembly, so it is taken here as System.Enum.
#pragma warning disable CS0067 // events the stand-in never raises (it has no ads)
using System;

namespace ChartboostSDK
{
    public enum CBImpressionError { NoAdFound }

    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        readonly string name;
        CBLocation(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public static class Chartboost
    {
        public static event Action<CBLocation> didCacheInterstitial, didDismissInterstitial, didCloseInterstitial,
            didClickInterstitial, didDisplayInterstitial, didDisplayMoreApps, didDisplayRewardedVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial, didFailToLoadMoreApps,
            didFailToLoadRewardedVideo;

        public static void cacheInterstitial(CBLocation location) { didFailToLoadInterstitial?.Invoke(location, CBImpressionError.NoAdFound); }
        public static bool hasInterstitial(CBLocation location) { return false; }
        public static void showInterstitial(CBLocation location) { didFailToLoadInterstitial?.Invoke(location, CBImpressionError.NoAdFound); }
        public static void showMoreApps(CBLocation location) { didFailToLoadMoreApps?.Invoke(location, CBImpressionError.NoAdFound); }
        public static void showRewardedVideo(CBLocation location) { didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound); }

        public static void setShouldPauseClickForConfirmation(bool pause) { }
        public static void setAutoCacheAds(bool autoCache) { }
        public static void trackLevelInfo(string eventName, Enum type, int minLevel, string description) { }
        public static void trackInAppGooglePlayPurchaseEvent(string title, string description, string price, string currency,
            string productId, string purchaseData, string purchaseSignature) { }
        public static void trackInAppAmazonStorePurchaseEvent(string title, string description, string price, string currency,
            string productId, string purchaseData, string purchaseSignature) { }
    }
}
