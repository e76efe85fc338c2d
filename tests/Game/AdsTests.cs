extern alias game;

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Ads = game::AdsManager;
using Money = game::Money;
using Net = game::BaseAdNetwork;
using Status = game::AdRequestStatus;
using Timers = game::AdShowingTimersController;

namespace Tests.Game
{
    // Area F: ad mediation, ad pacing, rewarded-video rewards, exit prompt. The ad stand-ins have no
    // ads: every request is answered "not available".
    public class AdsTests : IDisposable
    {
        public void Dispose() { game::RemoteConfigurationCore.Deinit(); }

        static game::HCPlayerProfileTimeEvents Clock => ProfileWorld.Part<game::HCPlayerProfileTimeEvents>();

        /// <summary>The boot scene's ad services: the timers controller (a looping 5-minute
        /// "free_skulls" timer granting 10 skulls, the banner's two timers, an "interstitial" counter
        /// showing every third time) and the ads manager with its networks; ads switched on or off.</summary>
        static Ads Start(bool adsOn, params (Type type, int ad, int video, int banner)[] networks)
        {
            ProfileWorld.Start();
            var timers = new GameObject("AdShowingTimersController");
            timers.SetActive(false);
            foreach (var (id, minutes) in new[] { ("free_skulls", 5), ("AdmobBannerHidden", 1), ("AdmobBannerShowed", 1) })
            {
                var t = Kit.Child(timers, id);
                SceneData.Set(t.AddComponent<game::AdTimer>(), ("timerId", id), ("loop", true), ("minutes", minutes));
                if (id == "free_skulls") SceneData.Set(Kit.Child(t, "reward").AddComponent<game::RewardAdsGoldenMoney>(), ("amount", 10));
            }
            SceneData.Set(Kit.Child(timers, "counter").AddComponent<game::AdCounter>(), ("id", "interstitial"), ("showEvery", 3));
            timers.AddComponent<Timers>();
            timers.SetActive(true);
            var ads = new GameObject("AdsManager");
            ads.SetActive(false);
            foreach (var (type, ad, video, banner) in networks)
            {
                var n = (Net)ads.AddComponent(type);
                n.id = type.Name; n.adPriotiry = ad; n.videoPriority = video; n.bannerAdPriority = banner;
                if (n is game::AdMobAdNetwork)
                {
                    // Its serialized banner settings: no per-platform unit ids.
                    var field = SceneData.Field(typeof(game::AdMobAdNetwork), "data");
                    var data = Activator.CreateInstance(field.FieldType, true);
                    var units = SceneData.Field(field.FieldType, "platformsData");
                    units.SetValue(data, Array.CreateInstance(units.FieldType.GetElementType(), 0));
                    field.SetValue(n, data);
                }
            }
            var manager = SceneData.Set(ads.AddComponent<Ads>(), ("requestTimeout", 1f));
            ads.SetActive(true);
            Host.Frame();
            Timers.Instance.adsEnabled = adsOn;
            return manager;
        }

        static readonly (Type, int, int, int)[] Mediation =
        {
            (typeof(game::OguryAdNetwork), 2, 1, -1), (typeof(game::CharboostAdNetwork), 0, -1, -1), (typeof(game::FyberAdNetwork), 1, 0, -1),
        };

        static T Network<T>(Ads ads) where T : Net => ads.GetComponent<T>();

        // A request goes to the networks in priority order, falling back while each reports no
        // ad, one request at a time; the caller hears false once all have failed, and nothing is shown.
        // Rewarded videos go through their own list the same way.
        [Fact]
        public void RequestsFallBackThroughTheNetworksByPriority()
        {
            var ads = Start(true, Mediation);
            var results = new List<bool>();

            Assert.True(ads.RequestAd(results.Add));
            Assert.Equal(Status.Error, Network<game::CharboostAdNetwork>(ads).adStatus);
            Assert.False(ads.RequestAd(results.Add));
            Host.Frame();
            Assert.Empty(results);
            Host.RunFrames(2);

            Assert.Equal(new[] { false }, results);
            Assert.Equal(Status.Nothing, Network<game::FyberAdNetwork>(ads).adStatus);
            ads.ShowAd(results.Add);
            Assert.Single(results);

            Assert.True(ads.RequestRewardedVideo(results.Add));
            Host.RunFrames(2);
            Assert.Equal(new[] { false, false }, results);
        }

        // A paying player or switched-off ads get false at once with no network asked (rewarded
        // videos stay available); a network that never answers times out.
        [Fact]
        public void AdsAreRefusedToPayersAndWhenOffAndTimeOut()
        {
            var ads = Start(false, Mediation);
            var results = new List<bool>();

            Assert.False(ads.RequestAd(results.Add));
            Assert.False(ads.RequestBannerAd(results.Add));
            Timers.Instance.adsEnabled = true;
            game::TransactionManager.IsFirstPurchase = true;
            Assert.False(ads.RequestAd(results.Add));
            Assert.Equal(new[] { false, false, false }, results);
            Assert.Equal(Status.Nothing, Network<game::CharboostAdNetwork>(ads).adStatus);
            Assert.True(ads.RequestRewardedVideo(results.Add));

            ads = Start(true, (typeof(Net), 0, -1, -1));
            results.Clear();
            Assert.True(ads.RequestAd(results.Add));
            Host.Frame(0.5f);
            Assert.Empty(results);
            Host.Frame(0.6f);
            Assert.Equal(new[] { false }, results);
        }

        // The interstitial counter fires every third tick, its count kept in the profile; a timer
        // is ready until used and again once its time event is reached; the banner is requested on its
        // hidden-time timer only while ads are on; the remove-ads button hides once ads are off.
        [Fact]
        public void PacingCountsTimesAndSwitchesAds()
        {
            var ads = Start(true, (typeof(game::AdMobAdNetwork), -1, -1, 0));
            var timers = Timers.Instance;
            var admob = Network<game::AdMobAdNetwork>(ads);

            Assert.Equal(new[] { false, false, true, false }, new[] { 1, 2, 3, 4 }.Select(_ => timers.CounterTick("interstitial")));
            Assert.Equal(1, ProfileWorld.Part<game::HCPlayerProfileAds>().GetCounterTicks("interstitial"));
            Assert.False(timers.CounterTick("unknown"));

            Assert.True(timers.isTimerReady("free_skulls"));
            timers.UseTimer("free_skulls");
            Assert.False(timers.isTimerReady("free_skulls"));
            Clock.ForceReach("free_skulls");
            Clock.Update(0);
            Assert.True(timers.isTimerReady("free_skulls"));

            var banner = new GameObject("Banner").AddComponent<game::BannerAdShowController>();
            timers.adsEnabled = false;
            Clock.ForceReach("AdmobBannerHidden");
            Clock.Update(0);
            Assert.Equal(Status.Ready, admob.bannerAdStatus);
            timers.adsEnabled = true;
            Clock.ForceReach("AdmobBannerHidden");
            Clock.Update(0);
            // Asked (the stand-in's failure comes back before the network marks the request as sent).
            Assert.NotEqual(Status.Ready, admob.bannerAdStatus);

            var button = new GameObject("RemoveAds").AddComponent<game::UIRemoveAdsButton>();
            Host.Frame();
            Assert.True(button.gameObject.activeSelf);
            game::EventManager.SendEvent(game::GlobalEvents.AnyProductPurchased);
            Assert.False(button.gameObject.activeSelf);
            timers.adsEnabled = false;
            button = new GameObject("RemoveAds").AddComponent<game::UIRemoveAdsButton>();
            Host.Frame();
            Assert.False(button.gameObject.activeSelf);
        }

        // The free-skulls widget is live only once its timer is up; a press asks for a rewarded
        // video and, as none is available, grants the timer's reward when the player confirms the
        // "no video" message, and the timer starts again.
        [Fact]
        public void FreeSkullsAreGrantedWhenNoVideoIsAvailable()
        {
            Start(true, Mediation);
            var box = Kit.Globals();
            var ui = new GameObject("MainScreen");
            GameObject loading = Kit.Child(ui, "Loading"), live = Kit.Child(ui, "Live");
            var free = Kit.Live<game::UIFreeSculls>(ui, "FreeSkulls", ("TimeSeparator", Kit.Child(ui, "Separator")),
                ("TimeFirstDigits", Kit.Text(ui, "First")), ("TimeSecondDigits", Kit.Text(ui, "Second")), ("TimeReadyText", Kit.Text(ui, "Ready")),
                ("timerId", "free_skulls"), ("LoadingScreen", loading), ("ManagedObjects", new[] { live }));
            int Skulls() => ProfileWorld.Part<game::HCPlayerProfileMoney>().GetMoney(Money.InternalType.Skulls);
            Clock.ResetTimer("free_skulls");
            Host.Frame();

            Assert.False(live.activeSelf);
            free.TakeScullsPress();
            Host.RunFrames(3);
            Assert.False(box.IsBoxVisible());

            Clock.ForceReach("free_skulls");
            Host.Frame();
            Assert.True(live.activeSelf);
            free.TakeScullsPress();
            Assert.True(loading.activeSelf);
            Host.RunFrames(3);

            Assert.False(loading.activeSelf);
            Assert.True(box.IsBoxVisible());
            Assert.Equal("ID_NO_REWARDED_VIDEO", box.Label);
            Assert.Equal(0, Skulls());
            box.OnClick(game::UIMessageBox.BtnOk);
            Assert.Equal(10, Skulls());
            Host.Frame();
            Assert.False(live.activeSelf); // the timer starts again, so the next press grants nothing
        }

        // Confirming the exit prompt disables its button and asks for an interstitial; the game
        // quits once that request fails (no ad), or at once when ads are off.
        [Fact]
        public void ExitPromptQuitsAfterTheAdAttempt()
        {
            foreach (bool adsOn in new[] { true, false })
            {
                Start(adsOn, Mediation);
                var ok = new GameObject("Ok").AddComponent<Button>();
                var exit = Kit.Live<game::UIExitDialog>(null, "ExitDialog", ("backObject", new GameObject("Back")),
                    ("dialogObject", new GameObject("Dialog")), ("okButton", ok));
                exit.gameObject.AddComponent<Animation>();
                Host.Frame();

                exit.OnOkButton();

                Assert.False(ok.interactable);
                Assert.Equal(!adsOn, Host.QuitRequested);
                Host.RunFrames(3);
                Assert.True(Host.QuitRequested);
            }
        }
    }
}
