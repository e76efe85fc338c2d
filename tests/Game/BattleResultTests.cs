/*
 * Runs an offline battle from BattleKit whose goal is to destroy one enemy turret, with a win
 * reward of 40 money. It then adds the boot scene's ad, rate and localization services and a
 * hand-built result dialog whose serialized fields point at blank UI parts. The test steps frames
 * until the game is over and checks the dialog's state and where its Ok leads. Ui and Panel build
 * the RectTransform objects that the dialog's fields need.
 */
extern alias game;

using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Game.SceneData;
using BC = game::BattleControllers;

namespace Tests.Game
{
    public class BattleResultTests
    {
        /// <summary>
        /// Passing typeof(RectTransform) to the GameObject constructor gives the object a
        /// RectTransform in place of a Transform, which makes the cast on return valid; SetParent
        /// with false keeps local values, and a null parent leaves the object at the scene root.
        /// </summary>
        static RectTransform Ui(GameObject parent, string name, params Type[] parts)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent == null ? null : parent.transform, false);
            foreach (var t in parts) go.AddComponent(t);
            return (RectTransform)go.transform;
        }

        // A panel with a text (animated, as the reward panels' texts are) that SetTextOnChild fills.
        static RectTransform Panel(GameObject parent, string name)
        {
            var panel = Ui(parent, name);
            Ui(panel.gameObject, "text", typeof(Text), typeof(Animation));
            return panel;
        }

        // The result dialog of the battle HUD hides itself at its start and waits for the battle's end;
        // a won battle shows it with the match's win money, hides the rest of the HUD, offers no x2 video (the
        // ad stand-ins have none) nor a next level (the campaign has one), and its Ok goes to the world map.
        [Fact]
        public void WonBattleShowsItsRewardsAndOkGoesToTheWorldMap()
        {
            // The turret is set inside the scene callback, which runs while the battle scene loads
            // and before GameWorld is added, so the building is there when the battle starts.
            game::TurretBuildingObject turret = null;
            BattleKit.Start(goals =>
            {
                // goals.transform.parent is the match object, so "Rewards win" becomes a sibling
                // of "Game conditions" under the match.
                Set(goals.AddComponent<game::GCDestroyEnemyTurrets>(), "count", 1);
                Set(Child(goals.transform.parent.gameObject, "Rewards win").AddComponent<game::RewardMoney>(), "amount", 40);
            }, () =>
            {
                turret = BattleKit.Building<game::TurretBuildingObject>(0, new Vector3(10, 0, 10));
                BattleKit.Building<game::TurretBuildingObject>(1, new Vector3(20, 0, 10));
            });
            // Raises my turret's damage for a while, so the enemy turret can fall well within the
            // 10 s loop below.
            turret.TemporarilyChangeAttribute(game::AttrType.Damage, 100, 2f, "rage", game::ModificatorSpecies.Positive);

            // The boot scene's ad services: the timers and the ads manager with a video network.
            new GameObject("AdShowingTimersController").AddComponent<game::AdShowingTimersController>();
            var ads = new GameObject("AdsManager");
            // Fields are set while the object is inactive, because Unity defers Awake until the
            // object is activated at the end of this block.
            ads.SetActive(false);
            Set(ads.AddComponent<game::FyberAdNetwork>(), ("adPriotiry", -1), ("videoPriority", 0), ("bannerAdPriority", -1));
            Set(ads.AddComponent<game::AdsManager>(), "requestTimeout", 1f);
            ads.SetActive(true);
            Add<game::Utils.Rate.SimpleRateController>(new GameObject("RateMe"), "rules", new game::Utils.Rate.RateRuleBase[0]);
            Add<game::TextUtils.LocalizationManager>(new GameObject("Localization"), "localizationFile", ShippedLocalization());
            // The HUD canvas: a battle panel and the result dialog with its serialized parts.
            var canvas = Ui(null, "HudCanvas", typeof(Canvas)).gameObject;
            var hudPanel = Ui(canvas, "Panel", typeof(Image));
            var go = Ui(canvas, "BattleResult", typeof(Animation), typeof(CanvasGroup)).gameObject;
            var big = new GameObject("BigCard");
            Host.RegisterResource("BigCard", big);
            Child(big, "root");
            // The big-card dialog prefab gets its card prefab and, as cardRoot, the "root" child
            // created just above.
            Add<game::UILibraryShowBigCard>(big, "cardPrefab", new GameObject("card"), "cardRoot", big.transform.GetChild(0).gameObject);
            var progress = Ui(go, "progress");
            Add<game::UILevelMatchProgress>(progress.gameObject, "levelNumProgressBar", Ui(progress.gameObject, "bar", typeof(Slider)).GetComponent<Slider>(),
                "levelNumber", Ui(progress.gameObject, "num").gameObject.AddComponent<game::TextUtils.TextTokenManager>());
            var silver = Panel(go, "silver");
            var video = Ui(go, "x2", typeof(Button));
            var next = Ui(go, "next");
            // Add takes name/value pairs; mainPanel is the dialog's own CanvasGroup, and
            // tutoialCampaignID is -1.
            Add<game::UIHUDBattleResultDialog>(go,
                "m_levelName", Ui(go, "name", typeof(Text)).gameObject.AddComponent<game::TextUtils.TextLocalization>(),
                "m_victoryImage", Ui(go, "win", typeof(Image)).GetComponent<Image>(), "m_defaetImage", Ui(go, "lose", typeof(Image)).GetComponent<Image>(),
                "mainImagesPanel", Ui(go, "images"), "m_levelProgress", progress.GetComponent<game::UILevelMatchProgress>(),
                "m_cardListRoot", Ui(go, "cardList"), "m_cardsPanel", Ui(go, "cards"), "m_cardsDummyPanel", Ui(go, "dummy"),
                "m_awardsPanel", Ui(go, "awards"), "m_awardPanelSilverMoney", silver, "m_awardPanelGoldenMoney", Panel(go, "gold"),
                "m_awardPanelBooster", Panel(go, "booster"), "m_enregyRootAgain", Panel(go, "againCost"), "m_enregyRootNext", Panel(go, "nextCost"),
                "m_nextButton", next, "m_againButton", Ui(go, "again"), "m_videoButton", video,
                "bigCardRoot", Ui(go, "bigRoot"), "bigCardDialogPrefab", big, "mainPanel", go.GetComponent<CanvasGroup>(), "tutoialCampaignID", -1);
            // One frame lets the dialog's start run, which hides it until the battle ends.
            BattleKit.Run(0.02f);
            Assert.False(go.activeSelf);

            // This caps the wait at 10 s of battle time in 0.02 s steps; the extra 0.5 s gives the
            // loop time to finish the end before the dialog is checked.
            for (float t = 0; t < 10 && !BC.IsGameOver(); t += 0.02f) BattleKit.Run(0.02f);
            BattleKit.Run(0.5f);
            Assert.True(BattleKit.Match.completed);
            Assert.True(go.activeSelf);
            // The silver panel's text shows the 40 set on RewardMoney.
            Assert.Equal("40", silver.GetComponentInChildren<Text>().text);
            Assert.False(hudPanel.gameObject.activeSelf);
            Assert.False(video.gameObject.activeSelf);
            Assert.False(next.gameObject.activeSelf);

            // Ok is a global event; the check reads the scene name that the load controller was
            // given.
            game::EventManager.SendEvent(game::GlobalEvents.BattleResultOk);
            Assert.Equal("WorldMap", game::GlobalControllers.Instance.LevelLoadController.SceneName);
            // Destroy takes effect only at the end of a frame, so Host.Frame runs one more frame
            // to complete it.
            UnityEngine.Object.Destroy(go);
            Host.Frame();
        }
    }
}
