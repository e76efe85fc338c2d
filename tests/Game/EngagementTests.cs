/*
 * xUnit tests that build game objects in a hosted Unity scene and check achievements, rate-me
 * prompts, push reminders, tutorial steps, analytics marks and the help menu. Every test starts
 * with Fresh and most then call Profile with the profile parts it needs. Objects are usually built
 * under an inactive root, wired through the Child, Set and Add helpers, and then activated. Time
 * moves through Host.Frame and Run, and the assertions read game and profile state afterwards.
 * Tests that subscribe to EventManager remove that handler in a finally block, since the
 * subscription would otherwise reach into later tests.
 */
extern alias game;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Tests.Game.SceneData;
using static Tests.Game.Services;
using AchievementManager = game::AchievementManager;
using Descriptor = game::AchievementDescriptor;
using Ach = game::AchievementManager.AchievementEvent;
using HCPlayerProfile = game::HCPlayerProfile;
using SNM = game::SocialNetworksManager;
using Money = game::HCPlayerProfileMoney;
using Cur = game::Money.InternalType;
using Props = game::HCPlayerProfileLocalProperties;
using EventManager = game::EventManager;
using GlobalEvents = game::GlobalEvents;
using Push = game::Utils.PushNotification;
using Notifications = AndroidLocalNotification;

namespace Tests.Game
{
    public class EngagementTests
    {
        // A container with a two-win achievement paying 50 credits and a one-win achievement.
        static (AchievementManager, Descriptor wins, Descriptor once) Achievements(int firstIndex)
        {
            // The root stays inactive while the tree is built, so Awake does not run on any of
            // these components until the whole hierarchy exists.
            var root = new GameObject("AchievementManager");
            root.SetActive(false);
            var manager = root.AddComponent<AchievementManager>();
            // The tuples are field name and value pairs set on the added component, so both
            // descriptors sit under the container named "main".
            var container = Child<game::AchievementContainer>(root, "main", ("unicID", "main")).gameObject;
            // The sync dictionary is keyed by configIndex; with firstIndex 4101, wins reports
            // under 4101 and once under 4102.
            var wins = Child<Descriptor>(container, "wins", ("unicID", "wins"), ("configIndex", firstIndex));
            Set(wins.gameObject.AddComponent<game::RewardMoney>(), "amount", 50);
            Child<game::WinsCollectAchievement>(wins.gameObject, "task", ("unicID", "TASK1"), ("amountToCollect", 2));
            var once = Child<Descriptor>(container, "once", ("unicID", "once"), ("configIndex", firstIndex + 1));
            Child<game::WinsCollectAchievement>(once.gameObject, "task", ("unicID", "TASK1"), ("amountToCollect", 1));
            // Activating the root runs Awake on the manager, the container, both descriptors and
            // their tasks together.
            root.SetActive(true);
            // One frame lets the activated components run Start before the caller registers
            // events.
            Host.Frame();
            return (manager, wins, once);
        }

        [Fact]
        public void AchievementsCompleteFromGameEventsPayTheirRewardAndSyncToTheMainNetwork()
        {
            Fresh();
            Profile(typeof(game::HCPlayerProfileAchievements), typeof(Money));
            Social();
            var (manager, wins, once) = Achievements(4101);
            var synced = new List<Dictionary<int, int>>();
            // The delegate is held in a local and kept alive at the end of the test, so the
            // subscription's target stays reachable throughout.
            game::WeakDelegate<Dictionary<int, int>>._Delegate onSync = synced.Add;
            SNM.Instance.AchievementsSynchronizedObserver.Subscribe(onSync);
            SignedIn();
            Run(0.5f);
            // Exactly one sync happens within half a second of signing in, and it reports no
            // progress yet for the two-win achievement.
            Assert.Equal(0, Assert.Single(synced)[4101]); // the first sync waits for the sign-in

            manager.RegisterEvent(Ach.AchBattleWin);
            Assert.False(wins.IsComplete);
            // One of two wins counts as 0.5.
            Assert.Equal(0.5f, wins.PercentageProgress);
            // The one-win achievement completes on the same event that brings the other to half.
            Assert.True(once.IsComplete);
            // A loss between the two wins does not reset the count.
            manager.RegisterEvent(Ach.AchBattleLose); // wins need not be in a row
            manager.RegisterEvent(Ach.AchBattleWin);
            Assert.True(wins.IsComplete);
            Run(0.5f);
            // Completed achievements are reported as 100 in the next sync.
            Assert.Equal(100, synced.Last()[4101]);
            Assert.Equal(100, synced.Last()[4102]);

            // Credits are read before the reward so the check holds whatever the profile starts
            // with: 50 more after ApplyRewards.
            int credits = ProfileWorld.Part<Money>().GetMoney(Cur.Credits);
            wins.ApplyRewards();
            Assert.True(wins.RewardTaken);
            Assert.Equal(credits + 50, ProfileWorld.Part<Money>().GetMoney(Cur.Credits));
            GC.KeepAlive(onSync);
        }

        [Fact]
        public void AchievementProgressSurvivesTheSaveAndOldSavesForgetTakenRewards()
        {
            Fresh();
            Profile(typeof(game::HCPlayerProfileAchievements), typeof(Money));
            // A plain SocialNetworksManager with no sign-in, unlike the first test.
            new GameObject("SocialNetworksManager").AddComponent<SNM>();
            var (manager, wins, once) = Achievements(4201);
            manager.RegisterEvent(Ach.AchBattleWin);
            once.ApplyRewards();
            var saves = ProfileWorld.Part<game::HCPlayerProfileAchievements>();
            var doc = new XmlDocument();
            doc.LoadXml("<xml/>");
            // Saves once as version 258; the loop reads the same document back as if it had been
            // written by 258 and then by 257.
            saves.StoreNet(doc, doc.DocumentElement, 258);

            foreach (int version in new[] { 258, 257 })
            {
                // Destroy takes effect at the end of the frame, so Host.Frame runs before the load
                // and the rebuild create fresh achievements.
                UnityEngine.Object.Destroy(manager.gameObject);
                Host.Frame();
                saves.LoadNet(doc, doc.DocumentElement, 258, version);
                (manager, wins, once) = Achievements(4201);
                // The single stored win is restored into the task's collected amount.
                Assert.Equal(1, wins.subAchievements.OfType<game::BaseCollectAchievement>().Single().CurrentAmount);
                Assert.False(wins.IsComplete);
                Assert.True(once.IsComplete);
                // A taken reward survives only when the save is treated as version 258; under 257
                // it reads as not taken, while completion still holds.
                Assert.Equal(version >= 258, once.RewardTaken);
            }
            // The manager here is the one rebuilt in the last round, so one more win takes the
            // restored count from 1 to 2.
            manager.RegisterEvent(Ach.AchBattleWin);
            Assert.True(wins.IsComplete); // the restored count goes on
        }

        /// <summary>
        /// Turns the list's Add into an Action&lt;object&gt;; the result is kept in a local so the
        /// same instance goes to both Subsribe and Unsubsribe.
        /// </summary>
        static Action<object> Count(List<object> seen) { return seen.Add; }

        [Fact]
        public void RateMePromptShowsFirstThenOncePerTimeLimitAndNeverAfterNever()
        {
            Fresh();
            Profile();
            var shown = new List<object>();
            Action<object> onShow = Count(shown);
            EventManager.Subsribe(GlobalEvents.UIShowRateDialog, onShow);
            try
            {
                // A 60-second limit, which the 61-second runs below step past.
                var rule = Add<game::Utils.Rate.TimeLimitRule>("rule", ("timeLimit", 60f));
                var rate = Add<game::Utils.Rate.SimpleRateController>("SimpleRateController", ("rules", new game::Utils.Rate.RateRuleBase[] { rule }));
                Host.Frame();
                // Before any prompt the controller reports its first show as pending.
                Assert.True(rate.IsFirstShown);

                // The first prompt shows at once, with no time elapsed; the immediate second call
                // is held back by the 60-second rule.
                rate.ShowRateMe();
                Assert.Single(shown);
                Assert.False(rate.IsFirstShown);
                rate.ShowRateMe();
                Assert.Single(shown);
                Run(61f);
                rate.ShowRateMe();
                Assert.Equal(2, shown.Count);

                // Pressing Never on the dialog sets the controller's NeverShow, and from then on a
                // passed time limit no longer brings the prompt back.
                Add<game::UI.UIRateDialog>("UIRateDialog").OnNeverClicked();
                Assert.True(rate.NeverShow);
                Run(61f);
                rate.ShowRateMe();
                Assert.Equal(2, shown.Count);
                // The first-start flag is already in the local save right after the Never press,
                // with no extra save step.
                Assert.Contains("IsRateMeFirstStart", LocalSave()); // stored at once
            }
            finally { EventManager.Unsubsribe(GlobalEvents.UIShowRateDialog, onShow); }
        }

        [Fact]
        public void RateControllerAsksAfterItsDelayUntilTheAnswerIsNotLater()
        {
            Fresh();
            Profile(typeof(game::HCPlayerProfileRateStatus));
            var shown = new List<object>();
            Action<object> onShow = Count(shown);
            EventManager.Subsribe(GlobalEvents.UIShowRateDialog, onShow);
            try
            {
                // An empty rule list, so only the built-in delay and the answer decide whether the
                // dialog shows.
                var rate = Add<game::Utils.Rate.RateController>("RateController", ("aviabilityRules", new game::Utils.Rate.RateRuleBase[0]));
                Host.Frame();
                EventManager.SendEvent(GlobalEvents.OnRateAfterPurchase);
                // The prompt comes between one and two seconds after the trigger.
                Run(1f);
                Assert.Empty(shown);
                Run(1f);
                Assert.Single(shown);

                // Later keeps the controller available, so another trigger shows the dialog again.
                EventManager.SendEvent(GlobalEvents.OnRateClicked, (int)game::Utils.Rate.RateState.Later);
                Assert.True(rate.Available);
                EventManager.SendEvent(GlobalEvents.OnRateAfterRareCard);
                Run(2f);
                Assert.Equal(2, shown.Count);
                // Never turns it off: the show count stays at 2 and the later purchase trigger
                // shows nothing.
                EventManager.SendEvent(GlobalEvents.OnRateClicked, (int)game::Utils.Rate.RateState.Never);
                Assert.False(rate.Available);
                Assert.Equal(2, rate.ShowCount);

                EventManager.SendEvent(GlobalEvents.OnRateAfterPurchase);
                Run(2f);
                Assert.Equal(2, shown.Count);
            }
            finally { EventManager.Unsubsribe(GlobalEvents.UIShowRateDialog, onShow); }
        }

        /// <summary>
        /// Three time events: energy loops every ten minutes, ledder_attempt loops hourly, and
        /// daily_booster runs once over one day.
        /// </summary>
        internal const string Events = "<root><TimeEvents id=\"energy\" interval=\"00:10:00\" loop=\"true\"/>" +
            "<TimeEvents id=\"ledder_attempt\" interval=\"01:00:00\" loop=\"true\"/><TimeEvents id=\"daily_booster\" interval=\"1.00:00:00\"/></root>";

        [Fact]
        public void RemindersAreScheduledOnPauseFromProfileTimersAndCancelledOnResume()
        {
            Fresh(("assets/Configs/events.xml", Events));
            Profile(typeof(game::HCPlayerProfileTimeEvents), typeof(Money));
            // The Android build's plugin core (this build defines no platform, so the wrapper would pick the silent one).
            var wrapper = Push.PluginWrapper.PushNotificationPluginWrapper.Instance;
            var wrapperType = wrapper.GetType().BaseType;
            wrapperType.GetProperty("Core", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(wrapper, new Push.PluginWrapper.AndroidPushNotificationPluginCore());
            wrapperType.GetProperty("IsInit").SetValue(null, true);
            var go = new GameObject("push");
            // The object stays inactive so the notification settings are in place before the
            // controller wakes.
            go.SetActive(false);
            var push = go.AddComponent<Push.PushNotificationController>();
            // GetComponent finds the notification components that adding the controller brought
            // along; each is enabled and given its id.
            Push.PushNotificationBase Enable<T>(int id) where T : Push.PushNotificationBase { return Set(Set(go.GetComponent<T>(), "_enabled", true), "id", id); }
            Set(Set(Enable<Push.EnergyRestoredPushNotification>(1), "_textStringId", "ID_PUSH_ENERGY"), "_actionNameStringId", "ID_GAME");
            Enable<Push.LedderAttemptsRestoredPushNotification>(2);
            Enable<Push.FreeBoosterReadyPushNotification>(3);
            var comeback = Enable<Push.UserComebackPushNotification>(10);
            var timers = (List<Push.TimeStringActionData>)Get(comeback, "_timers");
            // TimeData is in seconds: 86400 is one day and 259200 three days, scheduled as ids 10
            // and 11.
            timers.Add(new Push.TimeStringActionData { TimeData = 86400, TextStringId = "ID_COME_BACK", ActionNameStringId = "ID_GAME" });
            timers.Add(new Push.TimeStringActionData { TimeData = 259200, TextStringId = "ID_MISS_YOU", ActionNameStringId = "ID_GAME" });
            go.SetActive(true);
            new GameObject("ProductsManager").AddComponent<game::ProductsManager>(); // no offers
            Host.Frame();
            // A notification left over from an earlier session; Init clears it, so nothing is
            // scheduled afterwards.
            Notifications.SendNotification(99, 5, "left from the last session", "", default(Color32));

            push.Init();
            Assert.Empty(Notifications.Scheduled);
            // Spending 3 energy starts the energy restore timer, so pausing now schedules its
            // reminder.
            ProfileWorld.Part<Money>().ChangeMoney(Cur.Energy, -3);
            Host.Pause(true);

            // Ids 2 and 3 are not among the scheduled reminders; the energy reminder and the two
            // comeback timers are.
            Assert.Equal(new[] { 1, 10, 11 }, Notifications.Scheduled.Select(n => n.id).OrderBy(i => i));
            var energy = Notifications.Scheduled.Single(n => n.id == 1);
            Assert.Equal("ID_PUSH_ENERGY", energy.message); // (200 - 197) x 10 min
            // Thirty minutes is 1800 seconds; the lower bound allows for time passing between
            // scheduling and this check.
            Assert.InRange((energy.fireTime - DateTime.Now).TotalSeconds, 1790, 1800);
            // 259200 seconds is 72 hours.
            Assert.InRange((Notifications.Scheduled.Single(n => n.id == 11).fireTime - DateTime.Now).TotalHours, 71.9, 72);

            Host.Pause(false);
            Assert.Empty(Notifications.Scheduled);
            // Deinit on quit schedules three reminders, after resuming had cancelled the pause
            // set.
            push.Deinit(); // on quit
            Assert.Equal(3, Notifications.Scheduled.Count);
        }

        /// <summary>
        /// Registers a TutorialCanvas resource holding the tip, a screen shield and a dialog whose
        /// text and OK button are wired by field name.
        /// </summary>
        static void TipPrefab()
        {
            var canvas = new GameObject("TutorialCanvas");
            Host.RegisterResource("TutorialCanvas", canvas);
            canvas.AddComponent<GraphicRaycaster>();
            canvas.AddComponent<game::UITutorialTip>();
            var shield = Child(canvas, "Shield");
            shield.AddComponent<game::UITutorialScreenShield>();
            shield.AddComponent<EventTrigger>();
            var dialog = Child(canvas, "Dialog");
            dialog.AddComponent<RectTransform>();
            var text = Child(dialog, "Text");
            text.AddComponent<Text>();
            var ok = Child(dialog, "Ok").AddComponent<Button>();
            var d = dialog.AddComponent<game::UITutorialDialog>();
            Set(d, "text", text.AddComponent<game::TextUtils.TextLocalization>());
            Set(d, "okButton", ok);
        }

        [Fact]
        public void TutorialStepShowsItsTipAfterItsDelayEndsWhenTheTipClosesAndStartsTheNextStep()
        {
            Fresh(("assets/Configs/events.xml", Events));
            Profile(typeof(game::HCPlayerProfileTimeEvents), typeof(game::HCPlayerProfileTutorialProgress));
            new GameObject("AnalyticsManager").AddComponent<game::AnalyticsManager>();
            TipPrefab();
            var root = new GameObject("Tutorial");
            root.SetActive(false);
            var tutorial = root.AddComponent<game::TutorialManager>();
            // Step 1 starts once a second has passed since scene start and its local property is
            // not "done", since the property check is inverted.
            var step1 = Child<game::TutorialEntry>(root, "step1").gameObject;
            var start = Child<game::AIActivatorAggregator>(step1, "StartConditions").gameObject;
            Child<game::TActivatorTimeFromSceneStart>(start, "1 s", ("useMinValue", true), ("delayAfterSceneStartMin", 1f));
            Child<game::TActivatorLocalProperty>(start, "not done", ("key", "TUTORIAL_STEP1"), ("value", "done"), ("invertValue", true));
            // The inverted tip check stops step 1 once its tip is no longer shown.
            Child<game::TActivatorTipIsShown>(Child<game::AIActivatorAggregator>(step1, "StopConditions").gameObject, "tip closed", ("invertValue", true));
            var start1 = Child(step1, "OnStartActions");
            // Starting step 1 shows the tip and marks the property "started"; stopping marks it
            // "done", which keeps the step from starting again.
            Set(start1.AddComponent<game::TActionShowTip>(), "tipTextId", "ID_TIP_FIRST");
            Set(Set(start1.AddComponent<game::TActionSetLocalProperty>(), "key", "TUTORIAL_STEP1"), "value", "started");
            Set(Set(Child(step1, "OnStopActions").AddComponent<game::TActionSetLocalProperty>(), "key", "TUTORIAL_STEP1"), "value", "done");
            var step2 = Child<game::TutorialEntry>(root, "step2").gameObject;
            // Step 2 starts only after the entry with id step1 has stopped.
            Child<game::TActivatorEntryWasStopped>(Child<game::AIActivatorAggregator>(step2, "StartConditions").gameObject, "after step1", ("entryId", new game::HCString { internalString = "step1" }));
            Set(Set(Child(step2, "OnStartActions").AddComponent<game::TActionSetLocalProperty>(), "key", "TUTORIAL_STEP2"), "value", "started");
            root.SetActive(true);
            var progress = ProfileWorld.Part<game::HCPlayerProfileTutorialProgress>();

            // At half a second the one-second delay has not passed, so nothing has run yet.
            Run(0.5f);
            Assert.False(tutorial.IsTipVisible());
            Assert.Null(progress.GetProperty("TUTORIAL_STEP1"));
            // At 1.5 seconds the tip shows its text id, which appears as the label text.
            Run(1f);
            Assert.True(tutorial.IsTipVisible());
            Assert.Equal("ID_TIP_FIRST", root.GetComponentInChildren<Text>().text);
            Assert.Equal("started", progress.GetProperty("TUTORIAL_STEP1"));
            // While the tip stays open, step 1 keeps running and step 2 does not start.
            Run(1f);
            Assert.Null(progress.GetProperty("TUTORIAL_STEP2"));

            root.GetComponentInChildren<game::UITutorialTip>().OnOkPressed();
            // A short run lets the stop condition see the closed tip; step 1 then stops and step 2
            // starts.
            Run(0.2f);
            Assert.Equal("done", progress.GetProperty("TUTORIAL_STEP1"));
            Assert.Equal("started", progress.GetProperty("TUTORIAL_STEP2"));
            Assert.Equal(game::TutorialEntry.PublicState.Inactive, tutorial.GetEntryById("step1").EntryPublicState);
            Assert.True(tutorial.HasActiveEntries());
        }

        [Fact]
        public void AnalyticsKeepsOnceOnlyAndHighestBandMarksInTheLocalProfile()
        {
            Fresh(("assets/Configs/events.xml", Events));
            Profile(typeof(game::HCPlayerProfileTimeEvents), typeof(Money));
            new GameObject("AnalyticsManager").AddComponent<game::AnalyticsManager>();
            new GameObject("SocialNetworksManager").AddComponent<SNM>();
            new GameObject("AchievementManager").AddComponent<AchievementManager>(); // the wallet reports to it
            // The object name "shop button" leads to the profile key TAP_SHOP_BUTTON_EVENT checked
            // below.
            var button = Add<game::UIAnalyticsEventSender>("shop button");
            Host.Frame();
            var props = ProfileWorld.Part<Props>();

            button.SendEvent();
            Assert.False(props.GetProperty("TAP_SHOP_BUTTON_EVENT", false)); // sent on the next fixed step
            Run(0.1f);
            Assert.True(props.GetProperty("TAP_SHOP_BUTTON_EVENT", false));

            const string band = "SOFT_CURRENCY_RESERVE_INTERVAL";
            var money = ProfileWorld.Part<Money>();
            // Sets credits to exactly 700 whatever the starting balance.
            money.ChangeMoney(Cur.Credits, 700 - money.GetMoney(Cur.Credits));
            Assert.Equal(-1, props.GetProperty(band, -1)); // below every band
            // 700 + 500 = 1200 credits reaches band 1.
            money.ChangeMoney(Cur.Credits, 500);
            Assert.Equal(1, props.GetProperty(band, -1));
            // 1200 - 400 = 800 credits; the mark stays at 1.
            money.ChangeMoney(Cur.Credits, -400);
            Assert.Equal(1, props.GetProperty(band, -1)); // only ever rises
            // 800 + 5000 = 5800 credits raises the mark to 4.
            money.ChangeMoney(Cur.Credits, 5000);
            Assert.Equal(4, props.GetProperty(band, -1));

            // A restore of ladder attempts that reaches a count band reports its spend once.
            var sinks = new System.Collections.Generic.List<string>();
            // Collects only the log lines for this event so the check does not depend on other
            // logging.
            Application.LogCallback log = (message, trace, type) => { if (message.Contains("LedderAttemptsAdded")) sinks.Add(message); };
            Application.logMessageReceived += log;
            // A spend of 30 credits, reported on the next step.
            game::AnalyticsManager.Instance.GetEvent<game::RestoredLadderAttemptsAnalyticsEvent>().Activate("Credits", 30);
            Run(0.1f);
            Application.logMessageReceived -= log;
            // Exactly one sink line is written for the restore.
            Assert.Equal(new[] { "GameAnalytics: resource Sink 30 Credits LedderAttemptsAdded:Full" }, sinks);
        }
        /// <summary>
        /// Registers a resource object with a RectTransform and returns the added component T,
        /// standing in for a UI prefab.
        /// </summary>
        static T Asset<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            Host.RegisterResource(name, go);
            go.AddComponent<RectTransform>();
            return go.AddComponent<T>();
        }

        /// <summary>
        /// A child object with a Text component, used as a readable label.
        /// </summary>
        static Text Label(GameObject parent, string name) { return Child(parent, name).AddComponent<Text>(); }

        [Fact]
        public void HelpListsItsChaptersAndPagesThroughThemWithinBounds()
        {
            Fresh();
            // A 1x1 sprite registered as "help/tank", the sprite name every page refers to.
            var tank = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            Host.RegisterResource("help/tank", tank);
            var book = Asset<game::HelpDescriptor>("HelpDescriptor").gameObject;
            // Two chapters with 2 and 1 pages; each page's text id is the chapter id plus "_" and
            // its number, such as ID_CH_UNITS_1.
            foreach (var (chapter, pages) in new[] { ("ID_CH_UNITS", 2), ("ID_CH_BASES", 1) })
            {
                var c = Child(book, chapter);
                Set(c.AddComponent<game::NormalHelpChapter>(), "chapterTitleID", chapter);
                for (int i = 1; i <= pages; i++)
                    Set(Set(Child(c, "page").AddComponent<game::HelpPageDescriptor>(), "helpSpriteName", new game::HCString { internalString = "help/tank" }), "textID", chapter + "_" + i);
            }
            // The chapter button prefab; its title label is localized, so the button shows the
            // chapter's title id.
            var chapterButton = Asset<game::HelpChapterButton>("HelpChapterButton");
            chapterButton.gameObject.AddComponent<Image>();
            chapterButton.gameObject.AddComponent<Button>();
            var title = Label(chapterButton.gameObject, "title");
            Set(chapterButton, "text", title.gameObject.AddComponent<game::TextUtils.TextLocalization>());

            var root = new GameObject("HelpMenu");
            // The menu stays inactive until every layout and menu field is set.
            root.SetActive(false);
            var panel = Child(root, "chapters").AddComponent<RectTransform>();
            var layout = Child(root, "normal").AddComponent<game::NormalHelpChapterLayout>();
            Text page = Label(root, "page"), count = Label(root, "count"), pageText = Label(root, "text");
            Button prev = Child(root, "prev").AddComponent<Button>(), next = Child(root, "next").AddComponent<Button>();
            var image = Child(root, "image").AddComponent<Image>();
            Child(image.gameObject, "selector");
            // Wires the normal layout's labels, buttons, image, text, scrollbar and panels by
            // field name.
            foreach (var (field, value) in new (string, object)[] { ("curPageText", page), ("PageCountText", count), ("prevPageButton", prev), ("nextPageButton", next),
                ("pageImage", image), ("pageText", pageText.gameObject.AddComponent<game::TextUtils.TextLocalization>()), ("scrollbar", Child(root, "bar").AddComponent<Scrollbar>()),
                ("textPanel", Child(root, "tp").AddComponent<RectTransform>()), ("ScrollTextPanel", Child(root, "stp").AddComponent<RectTransform>()) })
                Set(layout, field, value);
            var menu = root.AddComponent<game::HelpMenu>();
            Set(Set(Set(Set(Set(menu, "helpDescriptorPrefab", book.GetComponent<game::HelpDescriptor>()), "chapterButtonPrefab", chapterButton), "chapterButtonsPanel", panel),
                "NormalPagePanel", layout), "GalleryPagePanel", Child(root, "gallery").AddComponent<game::HelpChapterLayout>());
            // With hide-on-start off, activation opens the menu on the first chapter's first page.
            Set(menu, "m_hideOnStart", false);
            root.SetActive(true);

            // One button per chapter, in descriptor order.
            var buttons = panel.GetComponentsInChildren<game::HelpChapterButton>();
            Assert.Equal(new[] { "ID_CH_UNITS", "ID_CH_BASES" }, buttons.Select(b => b.GetComponentInChildren<Text>().text));
            Assert.Equal(("1", "2", "ID_CH_UNITS_1"), (page.text, count.text, pageText.text));
            Assert.Same(tank, image.sprite);
            // On the first page the back button is off, and the current chapter's button is not
            // clickable.
            Assert.False(prev.interactable || buttons[0].GetComponent<Button>().interactable);
            // Moving to page 2 of 2 turns off next and turns on back.
            menu.NextPage();
            Assert.Equal(("2", "ID_CH_UNITS_2"), (page.text, pageText.text));
            Assert.False(next.interactable);
            Assert.True(prev.interactable);
            menu.NextPage(); // past the last page: stays
            Assert.Equal("2", page.text);

            // Picking the second chapter resets to page 1 of its single page and re-enables the
            // first chapter's button.
            buttons[1].Click();
            Assert.Equal(("1", "1", "ID_CH_BASES_1"), (page.text, count.text, pageText.text));
            Assert.True(buttons[0].GetComponent<Button>().interactable);
            var chapters = ((game::HelpDescriptor)Get(menu, "helpDescriptor")).chapters;
            Assert.Null(((game::HelpPageDescriptor)chapters[0].pages[0]).HelpImage); // the left chapter's sprites are unloaded
        }
    }
}
