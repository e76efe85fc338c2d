extern alias game;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Cards = game::HCPlayerProfileCards;
using Money = game::Money;
using Profile = game::HCPlayerProfile;
using Wallet = game::HCPlayerProfileMoney;

namespace Tests.Game
{
    // What the boot scene and the package hold for the profile: the configs in the APK archive,
    // card prefabs, the analytics, social and achievement services and the profile with its parts.
    static class ProfileWorld
    {
        public const string Events = "<root>" +
            "<TimeEvents id='energy' interval='00:05:00' loop='true'/>" +
            "<TimeEvents id='ledder_attempt' interval='00:30:00' loop='true'/>" +
            "<TimeEvents id='daily_booster' interval='1.00:00:00' loop='false'/>" +
            "<TimeEvents id='freeLevelStart' interval='04:00:00' loop='false'/></root>";
        public const string Boosters = "<root>" +
            "<boosters id='standart_booster'><guaranteed_card card='Tank'/><guaranteed_card rarity='Veteran'/>" +
            "<card rarity='Novice' chance='100'/></boosters>" +
            "<boosters id='first_booster'><card rarity='Novice' chance='60'/><card rarity='Veteran' chance='40'/></boosters>" +
            "<boosters id='broken'><card rarity='Novice' chance='70'/><card rarity='Veteran' chance='20'/></boosters>" +
            "<boosters id='elite_only'><card rarity='Elite' chance='100'/></boosters></root>";
        // id → rarity, sale price in credits, hidden in the library.
        public static readonly (string id, game::CardDescription.Rarity rarity, int sale, bool hidden)[] CardSet =
        {
            ("Tank", game::CardDescription.Rarity.Novice, 10, false),
            ("Buggy", game::CardDescription.Rarity.Novice, 5, false),
            ("Arty", game::CardDescription.Rarity.Veteran, 20, false),
            ("Secret", game::CardDescription.Rarity.Novice, 1, true),
        };
        // HCPlayerProfileQualitySettings gets its profile from the QualityController (not here), so it stores none.
        static readonly string[] Parts =
        {
            "HCPlayerProfileTimeEvents", "HCPlayerProfileMoney", "HCPlayerProfileCards", "HCPlayerprofileBooster",
            "HCPlayerProfileCompain", "HCPlayerProfileLocalProperties", "HCPlayerProfileTutorialProgress",
            "HCPlayerProfileGameOptions", "HCPlayerProfileStatistics", "HCPlayerProfileShopStatus",
            "HCPlayerProfileRateStatus", "HCPlayerProfileAds", "HCPlayerProfileAchievements",
            "HCPlayerProfileTransactionsQueues", "HCPlayerProfileQualitySettings",
        };

        /// <summary>A fresh process on the data in dir (a new folder when null); returns the folder.</summary>
        public static string Start(string dir = null, string events = Events, string boosters = Boosters)
        {
            Host.Reset();
            dir ??= Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tests-bc", Guid.NewGuid().ToString("N"))).FullName;
            string apk = Path.Combine(dir, "game.apk");
            Host.SetPaths(apk, Path.Combine(dir, "persistent"), Path.Combine(dir, "StreamingAssets"));
            SceneData.Package(apk, ("assets/Configs/events.xml", events), ("assets/Configs/boosters.xml", boosters));
            foreach (var c in CardSet)
            {
                var prefab = new GameObject(c.id);
                Host.RegisterResource("CardDescriptions/" + c.id, prefab);
                var d = prefab.AddComponent<game::CardDescription>();
                d.rarity = c.rarity; d.hideInLibrary = c.hidden;
                d.costOfSales = new game::DictionaryOfMoneyAndInt { { Money.InternalType.Credits, c.sale } };
            }
            game::CardDescriptionsController.Init();
            new GameObject("Analytics").AddComponent<game::AnalyticsManager>();
            var holder = new GameObject("HCPlayerProfile");
            holder.SetActive(false);
            holder.AddComponent<Profile>().ProfileNameOfComponents = Parts.ToList();
            holder.SetActive(true);
            new GameObject("SocialNetworks").AddComponent<game::SocialNetworksManager>();
            new GameObject("Achievements").AddComponent<game::AchievementManager>();
            Host.Frame();
            return dir;
        }

        public static T Part<T>() where T : game::HCPlayerProfileBase => Profile.Instance.GetProfileComponent<T>();

        /// <summary>The controllers and game options of the Game scene; the server connection of its NetworkController stays off.</summary>
        public static game::LevelLoadController Loader()
        {
            new GameObject("GameOptions").AddComponent<game::GameOptions>();
            network = new GameObject("Game").AddComponent<game::NetworkController>();
            network.enabled = false;
            new GameObject("ProductsManager").AddComponent<game::ProductsManager>();
            Host.Frame();
            return game::GlobalControllers.Instance.LevelLoadController;
        }
        static game::NetworkController network;

        /// <summary>After a test: the process-wide battle command table that Loader's NetworkController filled is emptied again.</summary>
        public static void Quit()
        {
            network?.DeInit();
            network = null;
        }
    }

    public class ProfileTests : IDisposable
    {
        public void Dispose() => ProfileWorld.Quit();

        static Wallet W => ProfileWorld.Part<Wallet>();
        static int Energy => W.GetMoney(Money.InternalType.Energy);

        // The local copy goes to PlayerPrefs and comes back in the next run; the cloud copy
        // is skipped because the cipher refuses, so nothing goes to the networks and no "net" key appears.
        [Fact]
        public void ProfileStoresLocallyAndSkipsTheRefusedCloudCopy()
        {
            string dir = ProfileWorld.Start();
            ProfileWorld.Part<game::HCPlayerProfileLocalProperties>().SetProperty("CurrentCampaignName", "Campaign_2");
            ProfileWorld.Part<game::HCPlayerProfileShopStatus>().SetProperty("IsFirstPurchase", false);
            ProfileWorld.Part<game::HCPlayerProfileRateStatus>().SetProperty("rated", 3);
            W.ChangeMoney(Money.InternalType.Credits, 500);

            Profile.Instance.Store();

            Assert.True(PlayerPrefs.HasKey("LocalPlayer_v1_01local"));
            Assert.False(PlayerPrefs.HasKey("LocalPlayer_v1_01net"));
            ProfileWorld.Start(dir);
            Assert.Equal("Campaign_2", ProfileWorld.Part<game::HCPlayerProfileLocalProperties>().GetProperty("CurrentCampaignName"));
            Assert.False(ProfileWorld.Part<game::HCPlayerProfileShopStatus>().GetProperty("IsFirstPurchase", true));
            Assert.Equal(3, ProfileWorld.Part<game::HCPlayerProfileRateStatus>().GetProperty("rated", 0));
            // The wallet lives only in the cloud copy: the next run starts from the start money.
            Assert.Equal(0, W.GetMoney(Money.InternalType.Credits));
            Assert.Equal(200, Energy);
        }

        // Safe changes refuse an overdraft, the energy cap clamps, credits have no cap, a bill
        // with any negative entry is not paid out, and a cloud copy keeps the default caps it lacks.
        [Fact]
        public void WalletRefusesOverdraftsAndClampsToTheCap()
        {
            ProfileWorld.Start();

            Assert.False(W.ChangeMoney(Money.InternalType.Energy, -201));
            Assert.Equal(200, Energy);
            Assert.True(W.ChangeMoney(Money.InternalType.Energy, -150));
            Assert.True(W.ChangeMoney(Money.InternalType.Energy, 500));
            Assert.Equal(200, Energy);
            W.ChangeMoney(Money.InternalType.Credits, 100000);
            Assert.Equal(100000, W.GetMoney(Money.InternalType.Credits));
            Assert.False(W.IsCanPay(Money.InternalType.Skulls, 1));

            var bill = new game::Pay();
            bill.Add(Money.InternalType.Skulls, 7);
            bill.Add(Money.InternalType.Credits, -1);
            W.ChangeMoney(bill);
            Assert.Equal(0, W.GetMoney(Money.InternalType.Skulls));
            bill.Add(Money.InternalType.Credits, 1);
            W.ChangeMoney(bill);
            Assert.Equal(7, W.GetMoney(Money.InternalType.Skulls));

            // A cloud copy that holds a cap for energy alone keeps the default caps of the others.
            var save = new System.Xml.XmlDocument();
            save.LoadXml("<xml><money currency='Energy' value='5' maxValue='200'/></xml>");
            W.LoadNet(save, save.DocumentElement, 0, 0);
            Assert.Equal(10, W.GetMaxValue(Money.InternalType.LedderAttempt));
            W.ChangeMoney(Money.InternalType.LedderAttempt, 1);
            var stored = new System.Xml.XmlDocument();
            W.StoreNet(stored, stored.AppendChild(stored.CreateElement("xml")) as System.Xml.XmlElement, 0);
        }

        // A reached energy interval adds one energy and is consumed; the free daily booster is
        // due right after a reset; events without loop are never counted.
        [Fact]
        public void ReachedIntervalsRefillEnergyOnce()
        {
            ProfileWorld.Start();
            var events = ProfileWorld.Part<game::HCPlayerProfileTimeEvents>();
            W.ChangeMoney(Money.InternalType.Energy, -10);

            events.ForceReach("energy");
            events.ForceReach("freeLevelStart");
            events.Update(0.02f);
            events.Update(0.02f);

            Assert.Equal(191, Energy);
            Assert.Equal(0, events.GetReachCount("energy"));
            Assert.Equal(0, events.GetReachCount("freeLevelStart"));
            Assert.True(events.IsOver("freeLevelStart"));
            Assert.True(events.IsOver("daily_booster"));
            Assert.False(events.IsOver("ledder_attempt"));
        }

        // Missed intervals are counted in one step and the part of an interval already
        // waited is kept for the next one.
        [Fact]
        public void MissedIntervalsCountTogetherAndKeepTheRemainder()
        {
            ProfileWorld.Start(events: "<root><TimeEvents id='ledder_attempt' interval='00:00:00.3' loop='true'/></root>");
            var events = ProfileWorld.Part<game::HCPlayerProfileTimeEvents>();
            W.ChangeMoney(Money.InternalType.LedderAttempt, -10);
            events.ResetTimer("ledder_attempt");

            System.Threading.Thread.Sleep(750);
            events.Update(0.02f);

            Assert.Equal(2, W.GetMoney(Money.InternalType.LedderAttempt));
            Assert.InRange(events.GetTimeLeft("ledder_attempt").TotalMilliseconds, 1, 200);
        }

        // Without the refill price the dialog sends the player to the currency shop and opens
        // again afterwards; with it, the price is paid, energy is filled to the cap and saved.
        [Fact]
        public void RechargeDialogFillsEnergyForItsPriceOrOpensTheShop()
        {
            ProfileWorld.Start();
            var options = new GameObject("GameOptions").AddComponent<game::GameOptions>();
            options.refillEnergyMoneyType = Money.InternalType.Skulls;
            options.refillEnergyConst = 30;
            var dialog = new GameObject("Recharge").AddComponent<game::UIRechargeDialog>();
            var sent = new List<game::GlobalEvents>();
            Action<object> shop = _ => sent.Add(game::GlobalEvents.UIShowBuyCurrencyDialog), done = _ => sent.Add(game::GlobalEvents.RechargeFinished);
            game::EventManager.Subsribe(game::GlobalEvents.UIShowBuyCurrencyDialog, shop);
            game::EventManager.Subsribe(game::GlobalEvents.RechargeFinished, done);
            try
            {
                W.ChangeMoney(Money.InternalType.Energy, -120);
                dialog.OnBuyButton();
                Assert.Equal(new[] { game::GlobalEvents.UIShowBuyCurrencyDialog }, sent);
                Assert.False(dialog.gameObject.activeSelf);
                game::EventManager.SendEvent(game::GlobalEvents.BuyCurrencyPackFinished);
                Assert.True(dialog.gameObject.activeSelf);
                Assert.Equal(80, Energy);

                W.ChangeMoney(Money.InternalType.Skulls, 50);
                dialog.OnBuyButton();

                Assert.Equal(game::GlobalEvents.RechargeFinished, sent.Last());
                Assert.Equal(200, Energy);
                Assert.Equal(20, W.GetMoney(Money.InternalType.Skulls));
                Assert.True(PlayerPrefs.HasKey("LocalPlayer_v1_01local"));
            }
            finally
            {
                game::EventManager.Unsubsribe(game::GlobalEvents.UIShowBuyCurrencyDialog, shop);
                game::EventManager.Unsubsribe(game::GlobalEvents.RechargeFinished, done);
            }
        }

        // The deck is clamped to the owned copies and loses unowned cards; the library lists
        // only visible cards with copies left over after the deck.
        [Fact]
        public void DeckAndLibraryFollowTheOwnedCopies()
        {
            ProfileWorld.Start();
            var cards = ProfileWorld.Part<Cards>();
            cards.TakeCard("Tank", 2);
            cards.TakeCard("Buggy", 1);
            cards.TakeCard("Secret", 3);
            cards.SavePlayerDeck(new List<string> { "Tank", "Tank", "Tank", "Buggy", "Arty" });

            Assert.Equal(new[] { "Tank", "Tank", "Buggy" }, cards.GetFilteredDeck());
            Assert.Empty(cards.GetFilteredCardLibraryAboveZero());
            Assert.Equal(new[] { "Tank", "Buggy" }, cards.GetFilteredCardLibrary());

            cards.TakeCard("Buggy", 1);
            Assert.True(cards.RemoveCard("Tank", 5));
            Assert.Equal(0, cards.GetCardCount("Tank"));
            Assert.Equal(new[] { "Buggy" }, cards.GetFilteredDeck());
            Assert.Equal(new[] { "Buggy" }, cards.GetFilteredCardLibraryAboveZero());
            Assert.False(cards.RemoveCard("Arty", 1));
        }

        // The daily free booster is the first_booster the first time, is taken once per
        // timer and leads to the booster screen.
        [Fact]
        public void DailyFreeBoosterIsTakenOncePerTimer()
        {
            ProfileWorld.Start();
            var loader = ProfileWorld.Loader();
            var free = new GameObject("FreeBooster").AddComponent<game::UIFreeBooster>();
            var boosters = ProfileWorld.Part<game::HCPlayerprofileBooster>();

            free.TakeBoosterPress();
            free.TakeBoosterPress();

            Assert.Equal(1, boosters.GetUnopenedBoostersCnt());
            Assert.True(boosters.IsUnopenedBoosterExist("first_booster"));
            Assert.Equal("BoosterScreen", loader.SceneName);
            Assert.Equal("MainScreen", loader.Parameters);
            ProfileWorld.Part<game::HCPlayerProfileTimeEvents>().ForceReach("daily_booster");
            free.TakeBoosterPress();
            Assert.True(boosters.IsUnopenedBoosterExist("standart_booster"));
        }

        // Opening takes the oldest booster: its guaranteed card, one card of the guaranteed
        // rarity, then weighted picks, never a hidden card; a recipe whose weights do not make 100, or
        // fall on a rarity with no cards, gives no weighted cards, and the booster is used up either way.
        [Fact]
        public void BoosterOpensIntoThreeCardsOfItsRecipe()
        {
            ProfileWorld.Start();
            var boosters = ProfileWorld.Part<game::HCPlayerprofileBooster>();
            var cards = ProfileWorld.Part<Cards>();
            boosters.TakeBooster("standart_booster", 1);
            boosters.TakeBooster("broken", 1);

            List<string> pack = boosters.UnpackNextBooster();

            Assert.Equal(3, pack.Count);
            Assert.Equal(new[] { "Tank", "Arty" }, pack.Take(2));
            Assert.Contains(pack[2], new[] { "Tank", "Buggy" });
            Assert.Equal(3, cards.GetAllCardsCountInLibrary());
            Assert.Equal(1, cards.GetCardCount("Arty"));
            Assert.Empty(boosters.UnpackNextBooster());
            Assert.Equal(0, boosters.GetUnopenedBoostersCnt());

            // Weights on a rarity with no cards give no weighted cards instead of drawing forever.
            boosters.TakeBooster("elite_only", 1);
            Assert.True(System.Threading.Tasks.Task.Run(() => boosters.UnpackNextBooster()).Wait(5000));
        }

        // Selling pays the card's sale price per copy and removes the copies; selling more
        // copies than owned changes nothing.
        [Fact]
        public void SellingCardsPaysTheirSalePrice()
        {
            ProfileWorld.Start();
            var cards = ProfileWorld.Part<Cards>();
            cards.TakeCard("Arty", 3);

            Assert.Equal(40, cards.GetSellSumm("Arty", 2).GetCurrencyValue(Money.InternalType.Credits));
            Assert.True(cards.SellCard("Arty", 2, 40, "Credits"));
            Assert.False(cards.SellCard("Arty", 2, 40, "Credits"));

            Assert.Equal(1, cards.GetCardCount("Arty"));
            Assert.Equal(40, W.GetMoney(Money.InternalType.Credits));
            Assert.Equal(0, cards.GetSellSumm("Arty", 2).GetCurrencyCount());
        }

        // Scores are kept in the local copy; a score entry that cannot be read sets both to 0.
        [Fact]
        public void ScoresSurviveARestartAndABrokenEntryClearsBoth()
        {
            string dir = ProfileWorld.Start();
            var stats = ProfileWorld.Part<game::HCPlayerProfileStatistics>();
            stats.ScoresForKills = 40;
            stats.ScoresForWins = 15;
            Profile.Instance.Store();

            ProfileWorld.Start(dir);
            stats = ProfileWorld.Part<game::HCPlayerProfileStatistics>();
            Assert.Equal((40, 15), (stats.ScoresForKills, stats.ScoresForWins));

            string xml = "<xml version=\"258\"><PlayerStatistics><Scores Kills=\"7\"/></PlayerStatistics></xml>";
            byte[] utf16 = new byte[xml.Length * 2];
            Buffer.BlockCopy(xml.ToCharArray(), 0, utf16, 0, utf16.Length);
            PlayerPrefs.SetString("LocalPlayer_v1_01local", Convert.ToBase64String(utf16));
            ProfileWorld.Start(dir);
            stats = ProfileWorld.Part<game::HCPlayerProfileStatistics>();
            Assert.Equal((0, 0), (stats.ScoresForKills, stats.ScoresForWins));
        }

        // Typed reads fall back to the default for missing or unreadable values, bools are
        // "1"/"0", options go through the local properties, and tutorial progress is only in the
        // cloud copy, so it does not come back locally.
        [Fact]
        public void PropertyStoresReadTypedValuesAndKeepTheirOwnCopy()
        {
            string dir = ProfileWorld.Start();
            var props = ProfileWorld.Part<game::HCPlayerProfileLocalProperties>();
            props.SetProperty("flag", true);
            props.SetProperty("count", "many");
            props.SetProperty("two", 2);
            ProfileWorld.Part<game::HCPlayerProfileGameOptions>().setMusicVolume(0.25f);
            ProfileWorld.Part<game::HCPlayerProfileTutorialProgress>().SetProperty("TUTORIAL_LEVEL_IS_DONE", 1);

            Assert.True(props.GetProperty("flag", false));
            Assert.False(props.GetProperty("two", true));
            Assert.Equal(5, props.GetProperty("count", 5));
            Assert.Equal(7, props.GetProperty("missing", 7));
            Assert.Null(props.GetProperty("TUTORIAL_LEVEL_IS_DONE"));
            Profile.Instance.Store();

            ProfileWorld.Start(dir);
            Assert.Equal("1", ProfileWorld.Part<game::HCPlayerProfileLocalProperties>().GetProperty("flag"));
            Assert.Equal(0.25f, ProfileWorld.Part<game::HCPlayerProfileGameOptions>().getMusicVolume());
            Assert.Equal(0, ProfileWorld.Part<game::HCPlayerProfileTutorialProgress>().GetProperty("TUTORIAL_LEVEL_IS_DONE", 0));
        }
    }
}
