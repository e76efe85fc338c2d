/*
 * Tests campaign progression by building campaign prefabs out of plain GameObjects, handing them
 * to a CampaignsController and stepping host frames. Each test then checks the profile parts
 * (wallet, campaign progress, local properties) and the controller's active copy. Every test calls
 * ProfileWorld.Start first, and Dispose quits it, so no profile state carries from one test into
 * the next. The energy and attempt numbers rely on a fresh profile: one cost-10 start leaves 190
 * energy, and removing 10 attempts empties the ladder wallet, so the profile starts at 200 energy
 * and 10 attempts.
 */
extern alias game;

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Tests.Game.SceneData;
using Campaign = game::CampaignSequenceDescriptor;
using Compain = game::HCPlayerProfileCompain;
using Controller = game::CampaignsController;
using Ladder = game::ChallengeLedderDescriptor;
using Location = game::LocationType;
using Money = game::Money;
using Sequence = game::LevelSequenceDescriptor;
using Wallet = game::HCPlayerProfileMoney;

namespace Tests.Game
{
    /// <summary>
    /// xUnit creates a new instance for each test and disposes it afterwards, which makes Dispose
    /// the per-test teardown.
    /// </summary>
    public class CampaignTests : IDisposable
    {
        /// <summary>
        /// Quitting here lets the next test's ProfileWorld.Start begin from an empty profile.
        /// </summary>
        public void Dispose() => ProfileWorld.Quit();

        // A campaign prefab: levels Level1..n (only the first open, scene map_<n>), each with matches
        // Match0..m-1 costing 10 energy.
        static T Prefab<T>(string name, int levels, int matches) where T : Sequence
        {
            // The root is registered with the host under Campaigns/ plus the plain name, which is
            // also the name the tests use for progress keys and active.name; campaignName gets an
            // ID_ prefix instead.
            var root = new GameObject(name);
            Host.RegisterResource("Campaigns/" + name, root);
            T campaign = root.AddComponent<T>();
            campaign.campaignName = "ID_" + name;
            for (int l = 1; l <= levels; l++)
            {
                var level = new GameObject("Level" + l);
                level.transform.SetParent(root.transform);
                var d = level.AddComponent<game::LevelDescriptor>();
                d.SceneName = "map_" + l;
                // For example, Prefab("Campaign_A", 3, 1) gives Level1 Normal with scene map_1,
                // and Level2 and Level3 Locked with map_2 and map_3.
                d.locationType = l == 1 ? Location.Normal : Location.Locked;
                for (int m = 0; m < matches; m++)
                {
                    var match = new GameObject("Match" + m);
                    match.transform.SetParent(level.transform);
                    var lm = match.AddComponent<game::LevelMatch>();
                    // Each match's ID equals its child index m, and Reward relies on this when it
                    // looks a match up with GetChild(match).
                    lm.ID = m;
                    // The cost is written through the Set helper by field name; every start in
                    // these tests is checked against this 10.
                    Set(lm, "cost", 10);
                }
            }
            return campaign;
        }

        static T Reward<T>(Sequence prefab, string level, int match, string section = "Rewards win") where T : game::RewardBase
        {
            // The level is found by name and the match by child index; a level name that doesn't
            // exist makes Find return null and GetChild throw.
            Transform m = prefab.transform.Find(level).GetChild(match);
            Transform s = m.Find(section);
            // A missing section is created on first use, so later rewards for the same match and
            // section land under one shared child, as the six rewards in
            // MatchRewardsGoIntoTheProfile do.
            if (s == null)
            {
                s = new GameObject(section).transform;
                s.SetParent(m);
            }
            return s.gameObject.AddComponent<T>();
        }

        static Controller Campaigns(params Sequence[] campaigns)
        {
            var controller = new GameObject("CampaignsController").AddComponent<Controller>();
            // The list must be in place before the frame below, because the controller's per-frame
            // setup runs with whatever list it holds then.
            Set(controller, "campaigns", campaigns.ToList());
            // One frame is stepped before returning, and callers ask for the active campaign right
            // away.
            Host.Frame();
            return controller;
        }

        /// <summary>
        /// Both properties fetch the part again on each access, so they always read the profile of
        /// the test that is running.
        /// </summary>
        static Wallet W => ProfileWorld.Part<Wallet>();
        static Compain Progress => ProfileWorld.Part<Compain>();

        // The active campaign is a copy of the prefab under its name; its progress comes from
        // the profile (defaults are stored when there is none) and the last open level is selected;
        // moving on skips ladders.
        [Fact]
        public void ActiveCampaignIsACopyTakingItsProgressFromTheProfile()
        {
            ProfileWorld.Start();
            var prefab = Prefab<Campaign>("Campaign_A", 3, 1);
            // The ladder sits between the two campaigns so that moving on from Campaign_A can show
            // it being skipped.
            var controller = Campaigns(prefab, Prefab<Ladder>("Ladder", 1, 1), Prefab<Campaign>("Campaign_B", 1, 1));

            Sequence active = controller.getActiveCampaign();
            Assert.NotSame(prefab, active);
            Assert.Equal("Campaign_A", active.name);
            // No progress was saved before, so these states are the defaults taken from the
            // prefab's location types.
            Assert.Equal(Location.Normal, Progress.getLevels("Campaign_A")["Level1"].state);
            Assert.Equal(Location.Locked, Progress.getLevels("Campaign_A")["Level2"].state);

            // These changes go straight into the profile; the active copy only shows them after
            // setActiveCampaign(0) and a frame rebuild it.
            Progress.UnlockLevel("Campaign_A", "Level2");
            Progress.CompleteMatch("Campaign_A", "Level1", 0);
            controller.setActiveCampaign(0);
            Host.Frame();
            active = controller.getActiveCampaign();
            Assert.True(active.getLevel("Level1").avaliableMatches[0].completed);
            Assert.Equal(Location.Normal, active.getLevel("Level2").locationType);
            // Level2 is now the last open level, so the rebuilt copy selects it.
            Assert.Equal("Level2", active.SelectedLevel.name);
            // Only one copy exists after the rebuild: the previous copy was replaced, not kept
            // next to the new one.
            Assert.Single(controller.GetComponentsInChildren<Sequence>());

            // NextCampaign lands on Campaign_B even though it returns false here, and Campaign_B
            // is then the last campaign.
            Assert.False(controller.NextCampaign());
            Assert.Equal("Campaign_B", controller.getActiveCampaign().name);
            Assert.True(controller.IsActiveCampaignLast());
        }

        // A level button shows the level's state; passed and locked levels cannot be pressed.
        [Fact]
        public void LevelButtonsShowTheLevelState()
        {
            ProfileWorld.Start();
            Campaigns(Prefab<Campaign>("Campaign_A", 2, 1));
            // The null-texture sprites only serve as two distinct instances that the asserts
            // compare.
            Sprite locked = Sprite.Create(null, new Rect(), Vector2.zero), open = Sprite.Create(null, new Rect(), Vector2.zero);
            var buttons = new List<game::WorldMapLevelSelected>();
            foreach (string level in new[] { "Level1", "Level2" })
            {
                // Each marker's GameObject name matches a level name; Level1 is Normal and Level2
                // Locked in the prefab.
                var marker = new GameObject(level).AddComponent<game::WorldMapLevelSelected>();
                marker.imageLocked = locked;
                marker.buttonObject = new GameObject("Button");
                marker.buttonObject.AddComponent<UnityEngine.UI.Image>().sprite = open;
                marker.buttonObject.AddComponent<UnityEngine.UI.Button>();
                buttons.Add(marker);
            }

            // The markers read the level states during this frame. Level1 keeps the open sprite
            // and an enabled button, and Level2 gets imageLocked and a disabled button.
            Host.Frame();

            Assert.Equal(new[] { open, locked }, buttons.Select(b => b.buttonObject.GetComponent<UnityEngine.UI.Image>().sprite));
            Assert.Equal(new[] { true, false }, buttons.Select(b => b.buttonObject.GetComponent<UnityEngine.UI.Button>().enabled));
        }

        // The world map shows the saved campaign; a campaign named in its parameters replaces it for
        // the visit, a name that matches none, or an empty one, keeps the saved one.
        [Fact]
        public void WorldMapShowsTheSavedCampaignUnlessItsParametersNameAnother()
        {
            ProfileWorld.Start();
            Kit.Localization();
            var loader = ProfileWorld.Loader();
            var controller = Campaigns(Prefab<Campaign>("Campaign_A", 1, 1), Prefab<Campaign>("Campaign_B", 1, 1));
            // The saved campaign is kept in the CurrentCampaignName local property.
            ProfileWorld.Part<game::HCPlayerProfileLocalProperties>().SetProperty("CurrentCampaignName", "Campaign_B");
            // Only the text after the semicolon changes between cases: an existing name, an
            // unknown one and an empty one.
            foreach (var (parameters, expected) in new[] { ("0;Campaign_A", "Campaign_A"), ("0;Missing", "Campaign_B"), ("0;", "Campaign_B") })
            {
                Set(loader, "parameters", parameters);
                var map = new GameObject("WorldMap", typeof(RectTransform), typeof(UnityEngine.UI.Image));
                // The CampaignChanger is present but disabled, so its own Unity callbacks don't
                // run during the frame.
                map.AddComponent<game::CampaignChanger>().enabled = false;
                var title = new GameObject("Title");
                title.AddComponent<UnityEngine.UI.Text>();
                // The UIWorldMap is given the point prefab, title text, minimap and marker it
                // references before the frame runs it.
                Add<game::UIWorldMap>(map, ("m_mapPointPrefab", new GameObject("Point").AddComponent<RectTransform>()),
                    ("m_levelNameText", title.AddComponent<game::TextUtils.TextLocalization>()),
                    ("minimap", new GameObject("Minimap").AddComponent<RectTransform>()), ("MinimapMarker", new GameObject("Marker", typeof(RectTransform))));
                Host.Frame();
                Assert.Equal(expected, controller.getActiveCampaign().name);
                // Unity's Destroy takes effect at the end of a frame, so a frame is stepped to
                // remove this map before the next case builds a new one.
                UnityEngine.Object.Destroy(map);
                Host.Frame();
            }
        }

        // Starting charges the current match's energy cost and loads its scene through the
        // loading screen; without the energy nothing starts, a free start costs nothing.
        [Fact]
        public void StartingALevelChargesItsMatchCostAndLoadsItsScene()
        {
            ProfileWorld.Start();
            var loader = ProfileWorld.Loader();
            Sequence campaign = Campaigns(Prefab<Campaign>("Campaign_A", 2, 2)).getActiveCampaign();
            campaign.selectLevel("Level1");

            // The first start charges Level1's Match0 cost of 10 from the profile's 200 energy.
            Assert.True(campaign.StartSelectedLevel());

            Assert.Equal(190, W.GetMoney(Money.InternalType.Energy));
            // The loader's scene and the game options' level both come from the level's SceneName,
            // and the game world is loaded as GameWorld.
            Assert.Equal(("map_1", "GameWorld", "map_1"), (loader.SceneName, loader.GameWorldName, game::GameOptions.GetInstance().levelToLoad));
            // The selection is saved under the property name built as the campaign name followed
            // by _SelectedLevel.
            Assert.Equal("Level1", ProfileWorld.Part<game::HCPlayerProfileLocalProperties>().GetProperty("Campaign_A_SelectedLevel"));
            // 190 minus 185 leaves 5, which is below the match cost of 10.
            W.ChangeMoney(Money.InternalType.Energy, -185);
            Assert.False(campaign.StartSelectedLevel());
            // With true the start succeeds anyway and charges nothing, so the energy stays at 5.
            Assert.True(campaign.StartSelectedLevel(true));
            Assert.Equal(5, W.GetMoney(Money.InternalType.Energy));
        }

        // Each win completes the current match and pays its rewards; the last one passes the
        // level, whose reward opens the next; winning the configured level switches ads on.
        [Fact]
        public void WinningTheLastMatchPassesTheLevel()
        {
            ProfileWorld.Start();
            ProfileWorld.Loader();
            var prefab = Prefab<Campaign>("Campaign_A", 2, 2);
            // The 100 credits are paid on a win of Match0; the RewardLevel on Match1 points at the
            // prefab's Level2 descriptor.
            Set(Reward<game::RewardMoney>(prefab, "Level1", 0), "amount", 100);
            Reward<game::RewardLevel>(prefab, "Level1", 1).level = prefab.transform.Find("Level2").GetComponent<game::LevelDescriptor>();
            var ads = new GameObject("AdShowingTimers").AddComponent<game::AdShowingTimersController>();
            // The ads controller is configured for Level1 of Campaign_A.
            Set(ads, "enableAdsCampaignName", "Campaign_A");
            Set(ads, "enableAdsLevelName", "Level1");
            Sequence campaign = Campaigns(prefab).getActiveCampaign();
            campaign.selectLevel("Level1");

            campaign.StartSelectedLevel(true);
            // After the first win only Match0 is marked done and Level1 stays Normal. Ads are
            // already on after this first win of the configured level.
            campaign.WinActiveMatch();
            Assert.Equal(100, W.GetMoney(Money.InternalType.Credits));
            Assert.Equal(new[] { true, false }, Progress.getMatches("Campaign_A", "Level1"));
            Assert.Equal(Location.Normal, campaign.getLevel("Level1").locationType);
            Assert.True(ProfileWorld.Part<game::HCPlayerProfileAds>().isAdsEnabled());

            campaign.StartSelectedLevel(true);
            // The second win completes the last match, so Level1 is saved as Passed with
            // completedOnce, and the Match1 RewardLevel opens Level2 in the profile.
            campaign.WinActiveMatch();
            var saved = Progress.getLevels("Campaign_A");
            Assert.Equal((Location.Passed, true), (saved["Level1"].state, saved["Level1"].completedOnce));
            Assert.Equal(Location.Passed, campaign.getLevel("Level1").locationType);
            Assert.Equal(Location.Normal, saved["Level2"].state);
            Assert.Equal("Level2", campaign.getNextLevel().name);
        }

        // A replayable level starts over after its last match and stays open; a loss pays
        // the lose rewards and completes nothing.
        [Fact]
        public void ReplayableLevelStartsOverAndALossPaysTheLoseRewards()
        {
            ProfileWorld.Start();
            ProfileWorld.Loader();
            var prefab = Prefab<Campaign>("Campaign_A", 1, 1);
            // Replay is set on the prefab's descriptor, so the active copy inherits it.
            Set(prefab.transform.Find("Level1").GetComponent<game::LevelDescriptor>(), "replay", true);
            // The lose reward goes under the "Rewards lose" section, so a win doesn't pay it.
            Set(Reward<game::RewardMoney>(prefab, "Level1", 0, "Rewards lose"), "amount", 3);
            Sequence campaign = Campaigns(prefab).getActiveCampaign();
            campaign.selectLevel("Level1");

            campaign.StartSelectedLevel(true);
            campaign.WinActiveMatch();
            var saved = Progress.getLevels("Campaign_A")["Level1"];
            // After winning its only match the level is completed once, yet it stays Normal and
            // its match flag is saved as false again.
            Assert.Equal((Location.Normal, true, false), (saved.state, saved.completedOnce, saved.matches[0]));
            Assert.False(campaign.getLevel("Level1").avaliableMatches[0].completed);

            campaign.StartSelectedLevel(true);
            // A loss pays the 3 credits from the lose section and leaves the match incomplete.
            campaign.LoseActiveMatch();
            Assert.Equal(3, W.GetMoney(Money.InternalType.Credits));
            Assert.False(campaign.getLevel("Level1").avaliableMatches[0].completed);
        }

        // The level dialog's start button charges and starts the selected level when the
        // energy is there, otherwise it hands over to the energy dialog; a ladder with no attempts
        // left hands over to the attempts dialog.
        [Fact]
        public void LevelDialogStartsTheLevelOrAsksForEnergyOrAttempts()
        {
            ProfileWorld.Start();
            var loader = ProfileWorld.Loader();
            new GameObject("AdShowingTimers").AddComponent<game::AdShowingTimersController>();
            var controller = Campaigns(Prefab<Campaign>("Campaign_A", 1, 1), Prefab<Ladder>("Ladder", 1, 1));
            var dialogObject = new GameObject("LevelInfo");
            // The object stays inactive while the fields are set, so Unity doesn't run the
            // dialog's Awake or OnEnable until the SetActive(true) below.
            dialogObject.SetActive(false);
            var dialog = dialogObject.AddComponent<game::UILevelInfo>();
            var avatar = new GameObject("Avatar");
            Host.RegisterResource("Avatar", avatar);
            Set(dialog, "avatarPrefab", avatar);
            Set(dialog, "avatarPlaceObject", new GameObject("AvatarPlace"));
            var rewardsDialog = new GameObject("CardRewards");
            rewardsDialog.SetActive(false);
            Set(dialog, "m_cardRewardListDialog", rewardsDialog.AddComponent<game::UILevelInfoCardReward>());
            var progress = new GameObject("Progress").AddComponent<game::UILevelMatchProgress>();
            Set(progress, "levelNumProgressBar", new GameObject("Bar").AddComponent<UnityEngine.UI.Slider>());
            Set(progress, "levelNumber", new GameObject("Number").AddComponent<game::TextUtils.TextTokenManager>());
            Set(dialog, "m_levelNumProgress", progress);
            dialogObject.SetActive(true);
            Host.Frame();
            var asked = new List<game::GlobalEvents>();
            // These handlers only record which hand-over event arrived, in order.
            Action<object> energy = _ => asked.Add(game::GlobalEvents.UIShowEnergyStartDialog), attempts = _ => asked.Add(game::GlobalEvents.UIShowAttempsStartDialog);
            game::EventManager.Subsribe(game::GlobalEvents.UIShowEnergyStartDialog, energy);
            game::EventManager.Subsribe(game::GlobalEvents.UIShowAttempsStartDialog, attempts);
            // EventManager is reached through its type, so these subscriptions would outlive the
            // test unless the finally block removes them.
            try
            {
                controller.getActiveCampaign().selectLevel("Level1");
                // With 200 energy the start goes ahead: 10 is charged and map_1 is loaded.
                game::EventManager.SendEvent(game::GlobalEvents.LevelInfoOnStart);
                Assert.Equal((190, "map_1"), (W.GetMoney(Money.InternalType.Energy), loader.SceneName));

                W.ChangeMoney(Money.InternalType.Energy, -185);
                // With 5 energy left the start should raise the energy dialog instead of charging.
                game::EventManager.SendEvent(game::GlobalEvents.LevelInfoOnStart);
                controller.setActiveCampaign(1);
                controller.getActiveCampaign().selectLevel("Level1");
                // Taking away the full 10 attempts leaves the ladder with none, so this start
                // should raise the attempts dialog.
                W.ChangeMoney(Money.InternalType.LedderAttempt, -10);
                game::EventManager.SendEvent(game::GlobalEvents.LevelInfoOnStart);

                Assert.Equal(new[] { game::GlobalEvents.UIShowEnergyStartDialog, game::GlobalEvents.UIShowAttempsStartDialog }, asked);
                // Energy is still 5 because neither hand-over charged anything.
                Assert.Equal(5, W.GetMoney(Money.InternalType.Energy));
            }
            finally
            {
                game::EventManager.Unsubsribe(game::GlobalEvents.UIShowEnergyStartDialog, energy);
                game::EventManager.Unsubsribe(game::GlobalEvents.UIShowAttempsStartDialog, attempts);
                // Each hand-over waits for the other dialog to report back; this test does not.
                var reopen = (Action<object>)Delegate.CreateDelegate(typeof(Action<object>), dialog, "OnShowAttempsFinished");
                game::EventManager.Unsubsribe(game::GlobalEvents.ShowAttempsFinished, reopen);
                game::EventManager.Unsubsribe(game::GlobalEvents.ShowAttempsFinished, reopen);
            }
        }

        // Match rewards go into the profile: credits, skulls, each listed card, standard
        // boosters, a locked campaign opened once with its notice flag; a passed level is not reopened.
        [Fact]
        public void MatchRewardsGoIntoTheProfile()
        {
            ProfileWorld.Start();
            var prefab = Prefab<Campaign>("Campaign_A", 2, 1);
            // Level2 is already Passed in the prefab, so the RewardLevel below meets a passed
            // level.
            prefab.transform.Find("Level2").GetComponent<game::LevelDescriptor>().locationType = Location.Passed;
            var next = Prefab<Campaign>("Campaign_B", 1, 1);
            next.isLocked = true;
            Set(Reward<game::RewardMoney>(prefab, "Level1", 0), "amount", 100);
            Set(Reward<game::RewardGoldenMoney>(prefab, "Level1", 0), "amount", 5);
            // Tank is listed twice, so each application adds two Tanks and one Arty.
            Set(Reward<game::RewardCard>(prefab, "Level1", 0), "cardIDs", new List<string> { "Tank", "Tank", "Arty" });
            Set(Reward<game::RewardBooster>(prefab, "Level1", 0), "count", 2);
            Reward<game::RewardCampaign>(prefab, "Level1", 0).campaign = next;
            Reward<game::RewardLevel>(prefab, "Level1", 0).level = prefab.transform.Find("Level2").GetComponent<game::LevelDescriptor>();
            var match = Campaigns(prefab, next).getActiveCampaign().getLevel("Level1").avaliableMatches[0];
            var props = ProfileWorld.Part<game::HCPlayerProfileLocalProperties>();

            match.ApplyRewards();
            Assert.True(props.GetProperty("NewCampaignUnlocked", false));
            // The flag is cleared so the second application can show whether it would be set
            // again.
            props.SetProperty("NewCampaignUnlocked", false);
            match.ApplyRewards();

            // The rewards were applied twice: 2 × 100 credits, 2 × 5 skulls, 2 × 2 Tanks, 2 × 1
            // Arty and 2 × 2 boosters.
            Assert.Equal((200, 10), (W.GetMoney(Money.InternalType.Credits), W.GetMoney(Money.InternalType.Skulls)));
            var cards = ProfileWorld.Part<game::HCPlayerProfileCards>();
            Assert.Equal((4, 2), (cards.GetCardCount("Tank"), cards.GetCardCount("Arty")));
            Assert.Equal(4, ProfileWorld.Part<game::HCPlayerprofileBooster>().GetUnopenedBoostersCnt());
            // The campaign check returns a number, and 0 here means Campaign_B is open. The flag
            // stays false because it was already opened by the first application.
            Assert.Equal(0, Progress.IsCampaignLocked("Campaign_B"));
            Assert.False(props.GetProperty("NewCampaignUnlocked", false));
            Assert.Equal(Location.Passed, Progress.getLevels("Campaign_A")["Level2"].state);
        }

        // A ladder match costs one attempt (none left: no start); a loss starts the level
        // over; the last win passes it and starts it over, and replays of a passed level pay no boosters.
        [Fact]
        public void LadderMatchesCostAnAttemptAndALossStartsOver()
        {
            ProfileWorld.Start();
            ProfileWorld.Loader();
            var prefab = Prefab<Ladder>("Ladder", 1, 2);
            // Both rewards sit on Match1, the ladder's last match, so each pass of Level1 pays
            // them.
            Set(Reward<game::RewardBooster>(prefab, "Level1", 1), "count", 1);
            Set(Reward<game::RewardMoney>(prefab, "Level1", 1), "amount", 50);
            var ladder = (Ladder)Campaigns(prefab).getActiveCampaign();
            ladder.selectLevel("Level1");
            int Attempts() => W.GetMoney(Money.InternalType.LedderAttempt);
            void Win() { Assert.True(ladder.StartSelectedLevel()); ladder.WinActiveMatch(); }

            Win();
            // Win used one attempt (10 to 9) and this start uses another, leaving 8. Energy stays
            // at 200 because ladder starts cost attempts, not energy.
            Assert.True(ladder.StartSelectedLevel());
            ladder.LoseActiveMatch();
            Assert.Equal((8, 200), (Attempts(), W.GetMoney(Money.InternalType.Energy)));
            // The loss resets both match flags, so the ladder level starts over from Match0.
            Assert.Equal(new[] { false, false }, Progress.getMatches("Ladder", "Level1"));

            Win();
            // These two wins pass the level, paying 50 credits and one booster, and the match
            // flags reset right away.
            Win();
            Assert.Equal(Location.Passed, Progress.getLevels("Ladder")["Level1"].state);
            Assert.Equal(new[] { false, false }, Progress.getMatches("Ladder", "Level1"));
            Win();
            // This replay of the passed level pays the 50 credits again but no booster, and sets
            // hideSpesialRewards.
            Win();
            Assert.Equal((50 + 50, 1), (W.GetMoney(Money.InternalType.Credits), ProfileWorld.Part<game::HCPlayerprofileBooster>().GetUnopenedBoostersCnt()));
            Assert.True(ladder.hideSpesialRewards);

            // Removing exactly the remaining attempts brings them to 0, so the start is refused.
            W.ChangeMoney(Money.InternalType.LedderAttempt, -Attempts());
            Assert.False(ladder.StartSelectedLevel());
        }
    }
}
