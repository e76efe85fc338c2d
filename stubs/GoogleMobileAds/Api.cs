// Stand-in for the mobile banner-ads plugin that AdMobAdNetwork.cs calls. It has no ads: LoadAd
// answers through AdFailedToLoad. The position enum (AdPosition) lives in the game's own
// assembly, so it is taken here as System.Enum.
#pragma warning disable CS0067 // events the stand-in never raises (it has no ads)
using System;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(), MediumRectangle = new AdSize(), IABBanner = new AdSize(),
            Leaderboard = new AdSize(), SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }
            public Builder AddKeyword(string keyword) { return this; }
            public Builder TagForChildDirectedTreatment(bool tag) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        public event Action AdLoaded;
        public event Action<string> AdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, Enum position) { }
        public void LoadAd(AdRequest request) { AdFailedToLoad?.Invoke("No fill"); }
        public void Show() { }
        public void Hide() { }
        public void Destroy() { }
    }
}
