extern alias game;

using System;
using System.Collections.Generic;
using System.Linq;
using HeroCraftSDK.API;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Ev = game::GlobalEvents;
using EventManager = game::EventManager;
using Money = game::Money;
using Offer = game::Offer;
using Product = game::Product;
using Products = game::ProductsManager;
using Sdk = game::HCSDKWrapper;
using Wallet = game::HCPlayerProfileMoney;

namespace Tests.Game
{
    /// <summary>The boot scene's shop services: profile, SDK wrapper, rate controller and the products
    /// manager with its catalogue (child objects named by product id).</summary>
    internal static class ShopWorld
    {
        public static Wallet W => ProfileWorld.Part<Wallet>();
        public static int Balance(Money.InternalType t) => W.GetMoney(t);

        /// <summary>A fresh process (the purchase manager and SDK wrapper are process-wide singletons);
        /// runs until the SDK is ready unless sdk is false.</summary>
        public static Products Start(bool sdk = true)
        {
            ProfileWorld.Start();
            SceneData.ResetGameStatics();
            Kit.Localization();
            Kit.Describe(("Tank", 1, game::CardDescription.Type.Command), ("Arty", 2, game::CardDescription.Type.Strike));
            var wrapper = new GameObject("HCSDKWrapper").AddComponent<Sdk>();
            Kit.Live<game::Utils.Rate.SimpleRateController>(null, "Rate", ("rules", new game::Utils.Rate.RateRuleBase[0]));
            var shop = new GameObject("ProductsManager");
            Internal("Credits100", 50, Money.InternalType.Skulls).AddComponent<game::ProductPurchaseProcessorMoney>()
                .Also(("amount", 100), ("internalMoneyType", Money.InternalType.Credits));
            External("Skulls30", 7).AddComponent<game::ProductPurchaseProcessorMoney>()
                .Also(("amount", 30), ("internalMoneyType", Money.InternalType.Skulls));
            var starter = Internal("Starter", 10, Money.InternalType.Credits);
            starter.GetComponent<Product>().isConsumable = false;
            SceneData.Set(starter.GetComponent<Product>(), ("isMostPopular", true));
            starter.AddComponent<game::ProductPurchaseProcessorCardsAndSkulls>().Also(("skullsAmount", 5),
                ("cards", new[] { new game::ProductPurchaseProcessorCardsAndSkulls.CardAmount { id = "Tank", amount = 2 } }));
            Internal("MaxEnergy", 20, Money.InternalType.Credits).AddComponent<game::ProductPurchaseProcessorMaxValueIncrement>()
                .Also(("amount", 50), ("internalMoneyType", Money.InternalType.Energy));
            Internal("Booster", 30, Money.InternalType.Credits).AddComponent<game::ProductPurchaseProcessorBooster>()
                .Also(("boosterId", new game::HCString { internalString = "standart_booster" }));
            // A daily offer (one 24-hour active phase) of Tank or Arty by activation index, with 7 skulls.
            var offer = Child("Offer1").AddComponent<Offer>();
            SceneData.Set(offer.gameObject.AddComponent<game::PriceDescriptorInternal>(), ("price", 15), ("internalMoneyType", Money.InternalType.Skulls));
            var day = new game::OfferActivationRules.Rule { phase = game::OfferActivationRules.Rule.Phase.Active };
            day.SetDurationInHours(24);
            offer.GetComponent<game::OfferActivationRules>().Also(("phaseSequence", new[] { day }));
            offer.GetComponent<game::OfferContentsGenerator>().Also(("cardIndicesSequence", new[] { 0, 1 }), ("skullsCount", 7),
                ("cardsIds", new[] { "Tank", "Arty" }.Select(id => new game::HCString { internalString = id }).ToArray()));
            shop.AddComponent<Products>();
            Host.Frame();
            if (sdk)
            {
                for (int i = 0; i < 100 && !Sdk.IsReady(); i++) Host.Frame(0.1f);
                // Ready: its connection watch (a NetDialogController these tests do without) stays off.
                wrapper.enabled = false;
                Host.Frame();
            }
            Assert.Equal(sdk, Sdk.IsReady());
            return Products.Instance;

            GameObject Child(string id) => Kit.Child(shop, id);
            GameObject Lot(string id)
            {
                var go = Child(id);
                var p = go.AddComponent<Product>();
                p.captionTID = "ID_" + id; p.descTID = "ID_" + id + "_DESC"; p.shopLotImage = new game::HCString { internalString = "lot_" + id };
                return go;
            }
            GameObject Internal(string id, int price, Money.InternalType payWith)
            {
                var go = Lot(id);
                SceneData.Set(go.AddComponent<game::PriceDescriptorInternal>(), ("price", price), ("internalMoneyType", payWith));
                return go;
            }
            GameObject External(string id, int index)
            {
                var go = Lot(id);
                SceneData.Set(go.AddComponent<game::PriceDescriptorExternal>(), ("externalIndex", index));
                return go;
            }
        }

        static T Also<T>(this T c, params (string, object)[] fields) where T : Component => SceneData.Set(c, fields);

        public static bool FirstPurchase => game::TransactionManager.IsFirstPurchase;
    }

    // Area E: product catalogue, purchase pipeline and fulfilment, special offers, promo banner.
    public class ShopTests : IDisposable
    {
        readonly List<(Ev, Action<object>)> watched = new List<(Ev, Action<object>)>();

        List<object> Watch(Ev e)
        {
            var seen = new List<object>();
            Action<object> h = p => seen.Add(p);
            EventManager.Subsribe(e, h);
            watched.Add((e, h));
            return seen;
        }

        public void Dispose()
        {
            Purchases.TestPurchaseState = Purchases.PurchaseStates.UNKNOWN;
            foreach (var (e, h) in watched) EventManager.Unsubsribe(e, h);
            game::RemoteConfigurationCore.Deinit();
        }

        static int Skulls => ShopWorld.Balance(Money.InternalType.Skulls);
        static int Credits => ShopWorld.Balance(Money.InternalType.Credits);

        // The manager keys its child products by id and external index, reads the flags and
        // prices each one holds; store prices (keyed by SKU) are cleaned up for display.
        [Fact]
        public void CatalogueKeysProductsAndTakesStorePrices()
        {
            var shop = ShopWorld.Start();

            Assert.Equal(new[] { "Booster", "Credits100", "MaxEnergy", "Offer1", "Skulls30", "Starter" }, shop.ProductsIds.OrderBy(i => i));
            Assert.Same(shop.GetProductById("Skulls30"), shop.GetProductByExternalIndex(7));
            Assert.Null(shop.GetProductByExternalIndex(-1));
            Assert.Equal(new[] { "Offer1" }, shop.GetAllOffers().Select(p => p.InternalProductId));
            Assert.Equal("50", shop.GetProductById("Credits100").GetPriceDescriptor().GetPriceString());
            Assert.Equal(Money.Type.External, shop.GetProductById("Skulls30").MoneyType);
            Assert.True(shop.GetProductById("Starter").IsMostPopular);
            Assert.False(shop.GetProductById("Credits100").IsMostPopular);
            // The store stand-in sells nothing, so the SKU asked for index 7 is empty.
            var store = (game::PriceDescriptorExternal)shop.GetProductById("Skulls30").GetPriceDescriptor();
            Assert.Equal(string.Empty, store.GetSKU());

            store.SKU = "skulls_30";
            Sdk.Instance.ProductInfoReceivedObserver.RaiseEvent(new Dictionary<string, Sdk.SDKProductInfo>
                { { "skulls_30", new Sdk.SDKProductInfo(7, "US$ 1.99\u2122", "1.99", "USD") }, { "unknown", new Sdk.SDKProductInfo(8, "x", "2", "USD") } });

            Assert.Equal("US$ 1.99", store.GetPriceString());
            Assert.Equal(1.99, store.GetPriceF());
            Assert.Equal("USD", store.GetCurrency());
        }

        // The shop's buttons (the screen itself, its cell prefabs and banners are not built): a lot
        // opens the buy dialog with its price and currency; buying checks the wallet first, and when short
        // shows the not-enough-money dialog, whose buy button opens the premium currency window; the
        // booster lot opens the booster screen only when there is a booster to open.
        [Fact]
        public void ShopButtonsRouteToDialogsAndCheckTheWallet()
        {
            ShopWorld.Start();
            Kit.Globals();
            var ui = new GameObject("ShopCanvas");
            var screen = Kit.Child(ui, "ShopScreen");
            screen.SetActive(false);
            var shop = screen.AddComponent<game::ShopScreen>();
            game::TextUtils.TextLocalization Label(string n)
            {
                var l = Kit.Child(ui, n);
                l.AddComponent<Text>(); l.AddComponent<game::TextUtils.TextTokenManager>();
                return l.AddComponent<game::TextUtils.TextLocalization>();
            }
            Image Img(string n) => Kit.Child(ui, n).AddComponent<Image>();
            var buy = Kit.Live<game::BuyDialog>(ui, "BuyDialog", ("shop", shop), ("headText", Label("Head")), ("descText", Label("Desc")),
                ("LotImage", Img("Lot")), ("externalCost", Kit.Text(ui, "External")), ("internalCost", Kit.Text(ui, "Internal")),
                ("creditsImg", Img("Credits")), ("skullsImg", Img("Skulls")));
            var premium = Kit.Live<game::BuyMoneyDialog>(ui, "BuyMoney", ("shop", shop), ("LotAnchors", new GameObject[0]));
            var poor = Kit.Live<game::NotEnoughMoney>(ui, "NotEnoughMoney", ("shop", shop));
            SceneData.Set(shop, ("buyDialog", buy), ("premiumMoneyDialog", premium), ("notEnoughMoney", poor));
            Host.Frame();
            var loader = game::GlobalControllers.Instance.LevelLoadController;

            shop.LotAction("open_booster");
            Assert.Null(loader.SceneName);
            shop.LotAction("Credits100");
            Assert.True(buy.gameObject.activeSelf);
            Assert.Equal("50", buy.internalCost.text);
            Assert.True(buy.skullsImg.gameObject.activeSelf && !buy.creditsImg.gameObject.activeSelf && !buy.externalCost.gameObject.activeSelf);
            buy.OnBuyButtonPress();
            Assert.False(buy.gameObject.activeSelf);
            Assert.True(poor.gameObject.activeSelf);
            Assert.Equal(0, Credits);
            poor.OnBuyButton();
            Assert.True(premium.gameObject.activeSelf && !poor.gameObject.activeSelf);

            ShopWorld.W.ChangeMoney(Money.InternalType.Skulls, 50);
            shop.LotAction("Credits100");
            buy.OnBuyButtonPress();
            Assert.Equal(100, Credits);
            ProfileWorld.Part<game::HCPlayerprofileBooster>().TakeBooster("standart_booster", 1);
            shop.LotAction("open_booster");
            Assert.Equal("BoosterScreen", loader.SceneName);
        }

        // An in-game currency purchase goes through the wallet: refused when the balance is
        // short (nothing granted), else paid, granted, stored, and the player counted as a payer.
        [Fact]
        public void WalletPurchaseGrantsOnlyWhatIsPaidFor()
        {
            var shop = ShopWorld.Start();
            var bought = Watch(Ev.AnyProductPurchased);
            ShopWorld.W.ChangeMoney(Money.InternalType.Skulls, 40);
            int credits = Credits;

            shop.PurchaseProduct("Credits100");

            Assert.Equal(40, Skulls);
            Assert.Equal(credits, Credits);
            Assert.False(ShopWorld.FirstPurchase);
            Assert.Empty(bought);
            Assert.False(PlayerPrefs.HasKey("LocalPlayer_v1_01local"));

            ShopWorld.W.ChangeMoney(Money.InternalType.Skulls, 20);
            shop.PurchaseProduct("Credits100");

            Assert.Equal(10, Skulls);
            Assert.Equal(credits + 100, Credits);
            Assert.True(ShopWorld.FirstPurchase);
            Assert.Single(bought);
            Assert.True(PlayerPrefs.HasKey("LocalPlayer_v1_01local"));
        }

        // A store purchase grants nothing while the store does not report it paid (the
        // stand-in's default, a cancel, or a pending state); once paid it is fulfilled once and the
        // rate prompt follows. Without a ready SDK it fails at once.
        [Fact]
        public void StorePurchaseStaysUnpaidUnlessTheStoreReportsSuccess()
        {
            var shop = ShopWorld.Start();
            var rate = Watch(Ev.UIShowRateDialog);

            foreach (var state in new[] { Purchases.PurchaseStates.UNKNOWN, Purchases.PurchaseStates.USER_CANCEL, Purchases.PurchaseStates.NEW })
            {
                if (state != Purchases.PurchaseStates.UNKNOWN) Purchases.TestPurchaseState = state;
                shop.PurchaseProduct("Skulls30");
            }
            Assert.Equal(0, Skulls);
            Assert.False(ShopWorld.FirstPurchase);
            Assert.Empty(rate);

            Purchases.TestPurchaseState = Purchases.PurchaseStates.SUCCESS;
            shop.PurchaseProduct("Skulls30");

            Assert.Equal(30, Skulls);
            Assert.True(ShopWorld.FirstPurchase);
            Assert.Single(rate);

            shop = ShopWorld.Start(sdk: false);
            Purchases.TestPurchaseState = Purchases.PurchaseStates.SUCCESS;
            shop.PurchaseProduct("Skulls30");
            Assert.Equal(0, Skulls);
            Assert.False(ShopWorld.FirstPurchase);
        }

        // What each processor grants: cards and skulls (a one-time pack, marked bought in the
        // shop status), a raised energy cap, a booster (then the booster screen is loaded).
        [Fact]
        public void ProcessorsGrantCardsCapsAndBoosters()
        {
            var shop = ShopWorld.Start();
            Kit.Globals();
            var cards = ProfileWorld.Part<game::HCPlayerProfileCards>();
            var boosters = ProfileWorld.Part<game::HCPlayerprofileBooster>();
            ShopWorld.W.ChangeMoney(Money.InternalType.Credits, 60);

            shop.PurchaseProduct("Starter");
            Assert.Equal(2, cards.GetCardCount("Tank"));
            Assert.Equal(5, Skulls);
            Assert.True(shop.GetProductById("Starter").IsPurchased);
            Assert.True(ProfileWorld.Part<game::HCPlayerProfileShopStatus>().GetProperty("Starter_PURCHASED", false));

            shop.PurchaseProduct("MaxEnergy");
            Assert.Equal(250, ShopWorld.W.GetMaxValue(Money.InternalType.Energy));
            Assert.False(shop.GetProductById("MaxEnergy").IsPurchased);

            int unopened = boosters.GetUnopenedBoostersCnt();
            shop.PurchaseProduct("Booster");
            Assert.Equal(unopened + 1, boosters.GetUnopenedBoostersCnt());
            var loader = game::GlobalControllers.Instance.LevelLoadController;
            Assert.Equal(("BoosterScreen", "MainScreen,OpenShop"), (loader.SceneName, loader.Parameters));
            Assert.Equal(0, Credits);
        }

        // A daily offer is available in its active phase with contents picked by activation
        // index; bought, it grants its card and skulls, is saved as bought for this activation and
        // stays unavailable for the rest of it.
        [Fact]
        public void OfferIsBoughtOncePerActivation()
        {
            var shop = ShopWorld.Start();
            var offer = (Offer)shop.GetProductById("Offer1");

            Assert.True(offer.IsAvailable);
            int index = offer.OfferActivationIndex;
            Assert.Equal(game::TimeUtils.GetTimeFromLocalZero() / 86400, index);
            string card = new[] { "Tank", "Arty" }[index % 2];
            Assert.Equal((card, 7), (offer.OfferContents.cardId, offer.OfferContents.skullsCount));
            Assert.Equal(3, offer.GetRemainingTime().Length);

            ShopWorld.W.ChangeMoney(Money.InternalType.Skulls, 15);
            shop.PurchaseProduct("Offer1");
            Host.RunFrames(3);

            Assert.Equal(1, ProfileWorld.Part<game::HCPlayerProfileCards>().GetCardCount(card));
            Assert.Equal(7, Skulls);
            Assert.Equal(index, ProfileWorld.Part<game::HCPlayerProfileShopStatus>().GetProperty("Offer1_LBI", -1));
            Assert.False(offer.IsAvailable);
            Assert.Empty(offer.GetRemainingTime());
        }

        // Once per run the promo banner picks, when its rules pass, the starter pack not yet
        // bought, else the newest visible offer, else the fallback product, and announces it once.
        [Fact]
        public void BannerPicksStarterPackThenOfferThenFallback()
        {
            var shop = ShopWorld.Start();
            var shown = Watch(Ev.UIShowFullscreenBanner);
            Product Banner()
            {
                typeof(game::Utils.Banners.FullscreenBanner.FullscreenBannerController).GetProperty("IsDone").SetValue(null, false);
                var rule = new GameObject("rule").AddComponent<game::Utils.Banners.FullscreenBanner.BannerRule>();
                var c = Kit.Live<game::Utils.Banners.FullscreenBanner.FullscreenBannerController>(null, "Banner", ("_rules", new[] { rule }),
                    ("starterPackProductId", "Starter"), ("fallbackProductId", "Credits100"), ("_offerVisabilityDuration", 2 * 86400));
                shown.Clear();
                Host.RunFrames(3);
                UnityEngine.Object.Destroy(c.gameObject);
                Host.Frame();
                return (Product)shown.Single();
            }

            Assert.Equal("Starter", Banner().InternalProductId);
            ShopWorld.W.ChangeMoney(Money.InternalType.Credits, 10);
            shop.PurchaseProduct("Starter");
            Assert.Equal("Offer1", Banner().InternalProductId);
            ShopWorld.W.ChangeMoney(Money.InternalType.Skulls, 15);
            shop.PurchaseProduct("Offer1");
            Host.Frame();
            Assert.Equal("Credits100", Banner().InternalProductId);
        }

        // When the battle's time limit is hit, the buy-time dialog locks the battle and offers
        // extra seconds for the campaign's price; short of currency it sends the player to the currency
        // shop and comes back; paid, it winds the limit's counter back and resumes the battle.
        [Fact]
        public void BuyingBattleTimeChargesTheWalletAndResumesTheBattle()
        {
            BattleKit.Start(goals => SceneData.Set(goals.AddComponent<game::GCTimeLimitLose>(), ("timeLimit", 60f)));
            // The campaigns controller starts on the first frame, taking a fresh copy of the active
            // campaign; the battle's conditions are read again from it, as BattleControllers.Init does.
            Host.Frame();
            game::BattleControllers.GetGameConditionsController().Init(BattleKit.Level);
            var wallet = game::HCPlayerProfile.Instance.GetProfileComponent<Wallet>();
            SceneData.Set(game::CampaignsController.Instance.getActiveCampaign(), ("canBuyTime", true), ("costTime", 30), ("timeInSeconds", 20),
                ("moneyType", Money.InternalType.Credits));
            var hud = new GameObject("HUD");
            var price = Kit.Live<game::UICurrency>(hud, "Price", ("SkullCurrency", Kit.Child(hud, "S")), ("CreditCurrency", Kit.Child(hud, "C")),
                ("EnergyCurrency", Kit.Child(hud, "E")), ("TextField", Kit.Text(hud, "Cost")));
            var dialog = Kit.Live<game::HUDBuyTimeSingleDialog>(hud, "BuyTime", ("currencyField", price));
            Host.Frame();
            var goals = game::BattleControllers.GetGameConditionsController();
            var shopAsked = Watch(Ev.UIShowBuyCurrencyDialog);

            goals.ModifyConditionRT<game::GCTimeLimitLose>("timeCounter", 60);
            game::BattleControllers.GameLoseAlert.RaiseEvent();
            Assert.True(dialog.gameObject.activeSelf);
            Assert.True(game::BattleControllers.IsLocked());
            Assert.Equal("30", price.TextField.text);

            dialog.BuyPress();
            Assert.Single(shopAsked);
            Assert.False(dialog.gameObject.activeSelf);
            Assert.True(game::BattleControllers.IsLocked());
            EventManager.SendEvent(Ev.BuyCurrencyPackFinished);
            Assert.True(dialog.gameObject.activeSelf);

            wallet.ChangeMoney(Money.InternalType.Credits, 50);
            dialog.BuyPress();
            Assert.Equal(20, wallet.GetMoney(Money.InternalType.Credits));
            Assert.InRange(goals.GetConditionRT<game::GCTimeLimitLose>("timeCounter"), 40f, 41f);
            Assert.False(game::BattleControllers.IsLocked());
            Assert.False(goals.IsGameEnd());
        }
    }
}
