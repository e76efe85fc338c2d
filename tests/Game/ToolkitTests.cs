extern alias game;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Tests.Game.SceneData;
using EventManager = game::EventManager;
using GlobalEvents = game::GlobalEvents;
using Visibility = game::UI.UIVisibilityElementType;

namespace Tests.Game
{
    // Dialog and scroll widgets, events/weak references/pools, parsing and serialization helpers.
    public class ToolkitTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder and
        /// package.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "tests-klm", Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Each raised event and its payload, in the order they arrived, for tests to compare
        /// against.
        /// </summary>
        readonly List<(GlobalEvents e, object p)> seen = new List<(GlobalEvents, object)>();
        /// <summary>
        /// The exact delegate instances that were subscribed; unsubscribing needs the same
        /// instances, so a freshly written lambda would not remove them.
        /// </summary>
        readonly List<(GlobalEvents, Action<object>)> watched = new List<(GlobalEvents, Action<object>)>();

        public ToolkitTests()
        {
            // Reset runs before SetPaths so state and paths left by an earlier test do not survive
            // into this one.
            Host.Reset();
            Host.SetPaths(Path.Combine(dir, "game.apk"), Path.Combine(dir, "persistent"), Path.Combine(dir, "StreamingAssets"));
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // EventManager is shared by all tests; a handler left subscribed would keep adding to
            // this disposed test's list whenever a later test raises the event.
            foreach (var (e, h) in watched) EventManager.Unsubsribe(e, h);
            Host.Reset();
        }

        void Watch(params GlobalEvents[] events)
        {
            // Each iteration's lambda captures its own e, so every recorded payload is tagged with
            // the event that delivered it.
            foreach (var e in events) { Action<object> h = p => seen.Add((e, p)); watched.Add((e, h)); EventManager.Subsribe(e, h); }
        }

        /// <summary>
        /// Writes to dir/game.apk, the path the constructor gave Host as the package, so parsers
        /// reading package assets find these entries.
        /// </summary>
        void Apk(params (string name, string text)[] entries) { Package(Path.Combine(dir, "game.apk"), entries); }

        // ---- dialog and scroll widgets ----

        [Fact]
        public void DialogShownByItsEventBeforeStartStaysOpenAndHidesBackElementsUntilClosed()
        {
            Watch(GlobalEvents.OnHideUIElements, GlobalEvents.OnShowUIElements);
            var types = new[] { Visibility.CardsPanel };
            var dialog = Add<game::UIDialogBase>(new GameObject("dialog"), "m_showEventToTrack", GlobalEvents.UIShowRateDialog,
                "m_hideBackElements", true, "hideElementTypes", types);

            // The event is sent before the first frame, so before the dialog has started; the
            // assertions check it is still acted on.
            EventManager.SendEvent(GlobalEvents.UIShowRateDialog, "from-test");
            Host.Frame();

            Assert.True(dialog.gameObject.activeSelf);
            // Exactly one event so far, whose payload is the same hideElementTypes array given to
            // the dialog.
            Assert.Equal(new[] { (GlobalEvents.OnHideUIElements, (object)types) }, seen);

            dialog.CloseWindow();
            Assert.False(dialog.gameObject.activeSelf);
            Assert.Equal((GlobalEvents.OnShowUIElements, (object)types), seen.Last());
            // Closing an already closed dialog raises nothing more: the count stays at the hide
            // plus the show.
            dialog.CloseWindow();
            Assert.Equal(2, seen.Count);
        }

        [Fact]
        public void ToggleDialogSlidesInFromBelowTheCanvasAndShrinksAwayOnTheNextEvent()
        {
            var canvas = new GameObject("canvas", typeof(RectTransform), typeof(Canvas));
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(800, 600);
            var go = new GameObject("dialog", typeof(RectTransform));
            go.transform.SetParent(canvas.transform, false);
            Add<game::UIDialogBase>(go, "m_showEventToTrack", GlobalEvents.UIShowShop, "m_showEventAsToggle", true,
                "m_effectTargetType", game::UIDialogBase.EffectTargetType.Self);
            Host.Frame();
            Assert.False(go.activeSelf);

            EventManager.SendEvent(GlobalEvents.UIShowShop);
            Assert.True(go.activeSelf);
            // The canvas is 600 high, so the slide begins one full canvas height below, at y =
            // -600, and reaches 0 within 40 frames.
            Assert.Equal(-600f, go.transform.localPosition.y, 2);
            for (int i = 0; i < 40; i++) Host.Frame();
            Assert.Equal(0f, go.transform.localPosition.y, 2);

            // Because the event is a toggle, the second send closes the dialog: it stays active
            // while shrinking, turns inactive within 20 frames, and its scale is back at one
            // afterwards.
            EventManager.SendEvent(GlobalEvents.UIShowShop);
            Assert.True(go.activeSelf);
            for (int i = 0; i < 20; i++) Host.Frame();
            Assert.False(go.activeSelf);
            Assert.Equal(Vector3.one, go.transform.localScale);
        }

        [Fact]
        public void ScrollSnapsToTheNearestPageAndFlicksAndStepsOnePage()
        {
            var list = new GameObject("list", typeof(RectTransform), typeof(ScrollRect));
            var content = new GameObject("content", typeof(RectTransform));
            content.transform.SetParent(list.transform, false);
            ((RectTransform)content.transform).sizeDelta = new Vector2(100, 300);
            for (int i = 0; i < 8; i++)
            {
                var item = new GameObject("item" + i, typeof(RectTransform)).AddComponent<LayoutElement>();
                item.preferredHeight = 100;
                item.transform.SetParent(content.transform, false);
            }
            // snapInH false makes snapping vertical; a release speed above 50 counts as a flick.
            var snap = Add<game::ScrollRectSnap>(list, "contentPanel", (RectTransform)content.transform, "snapInH", false, "inertiaCutoffMagnitude", 50f);
            var scroll = list.GetComponent<ScrollRect>();
            Host.Frame();
            snap.Init<LayoutElement>();
            // Five screens give page stops 0.2 apart in normalized position, as the later asserts
            // show.
            Assert.Equal(5, snap.screens);

            snap.OnBeginDrag(null);
            scroll.verticalNormalizedPosition = 0.33f;
            // Released at 0.33 with no velocity, it snaps to the nearest stop, 0.4 (0.07 away
            // against 0.13 for 0.2).
            snap.OnEndDrag(null);
            for (int i = 0; i < 20; i++) Host.Frame();
            Assert.Equal(0.4f, scroll.verticalNormalizedPosition, 3);

            snap.OnBeginDrag(null);
            scroll.verticalNormalizedPosition = 0.42f;
            scroll.velocity = new Vector2(-100, 0);
            // At 0.42 the nearest stop is 0.4, but a velocity magnitude of 100 exceeds the cutoff
            // of 50, so it moves on to the next page, 0.6.
            snap.OnEndDrag(null);
            for (int i = 0; i < 20; i++) Host.Frame();
            Assert.Equal(0.6f, scroll.verticalNormalizedPosition, 3);

            snap.ScrollDown();
            for (int i = 0; i < 20; i++) Host.Frame();
            Assert.Equal(0.8f, scroll.verticalNormalizedPosition, 3);
            // 0.6 then 0.8 after the first step; this second step ends at 1, the last stop.
            snap.ScrollDown();
            for (int i = 0; i < 20; i++) Host.Frame();
            Assert.Equal(1f, scroll.verticalNormalizedPosition, 3);
        }

        // ---- events, weak references and pools ----

        sealed class Listener
        {
            public readonly List<string> got;
            public Listener(List<string> got) { this.got = got; }
            public void OnRaise(int n) { got.Add("listener " + n); }
        }
        static readonly List<string> staticGot = new List<string>();
        static void OnStatic(int n) { staticGot.Add("static " + n); }

        /// <summary>
        /// Kept out of line so no reference to the temporary Listener stays in the test method's
        /// frame, letting the collection below reclaim it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void SubscribeTemporary(game::Observer<int> o, List<string> got) { o.Subscribe(new Listener(got).OnRaise); }

        [Fact]
        public void ObserverCallsEachHandlerOnceAndDropsCollectedTargets()
        {
            staticGot.Clear();
            var got = new List<string>();
            var keep = new Listener(got);
            var o = new game::Observer<int>();
            o.Subscribe(keep.OnRaise);
            // The same handler subscribed twice is still called only once per raise.
            o.Subscribe(keep.OnRaise);
            o.Subscribe(OnStatic);
            SubscribeTemporary(o, got);
            // Collect, run finalizers, collect again, so the listener made in SubscribeTemporary
            // is gone before the raise.
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();

            o.RaiseEvent(1);
            // Only one entry: the duplicate subscription is ignored and the collected listener's
            // handler is dropped.
            Assert.Equal(new[] { "listener 1" }, got);
            Assert.Equal(new[] { "static 1" }, staticGot);

            var copy = new game::Observer<int>();
            // The copy takes over o's subscriptions, so removing keep from o afterwards leaves the
            // copy still calling it ("listener 3"), while the static handler fires for both.
            copy.Assign(o);
            o.UnSubscribe(keep.OnRaise);
            o.RaiseEvent(2);
            copy.RaiseEvent(3);
            Assert.Equal(new[] { "listener 1", "listener 3" }, got);
            Assert.Equal(new[] { "static 1", "static 2", "static 3" }, staticGot);
            // Keeps keep reachable to the end, so the collection above cannot drop it and the
            // first assertion would otherwise not hold.
            GC.KeepAlive(keep);
        }

        [Fact]
        public void ObjectsPoolHandsBackTheLastReturnedObjectAndGrowsFromItsResource()
        {
            var made = 0;
            var prefab = new GameObject("prefab");
            game::ObjectsPool.CreateObjectDelegate create = p => { made++; return new GameObject("made" + made); };

            // Without a resource the pool hands out null and never calls the create delegate.
            var bare = new game::ObjectsPool(create, 2);
            Assert.Null(bare.Get());
            Assert.Equal(0, made);

            var pool = new game::ObjectsPool(create, 2);
            // InitWithResource fills the pool to its initial size of 2 at once.
            pool.InitWithResource(prefab);
            Assert.Equal(2, made);
            var a = pool.Get();
            var b = pool.Get();
            Assert.NotSame(a, b);
            pool.PutBack(a);
            // The object just put back is the next one handed out.
            Assert.Same(a, pool.Get());
            var c = pool.Get();
            // With both starting objects lent out, this Get makes the pool grow: made goes from 2
            // to 12, ten new objects.
            Assert.Equal(12, made);
            Assert.NotNull(c);
        }

        [Fact]
        public void GOPoolLendsInactiveCopiesAndGrowsInWholeSteps()
        {
            var prefab = new GameObject("bullet");
            var pool = Add<game::GOPool>(new GameObject("pool"), "m_objectPrefb", prefab, "m_initialSize", 2, "m_allocationStep", 5);
            // Two inactive copies of the prefab are made up front as children of the pool.
            Assert.Equal(2, pool.transform.childCount);
            Assert.All(Enumerable.Range(0, 2), i => Assert.False(pool.transform.GetChild(i).gameObject.activeSelf));

            var owner = new GameObject("owner").transform;
            var one = pool.Request(owner);
            Assert.True(one.activeSelf);
            Assert.Same(owner, one.transform.parent);
            // A lent object is activated and moved under the requested parent, leaving one child
            // in the pool.
            Assert.Equal(1, pool.transform.childCount);

            var seven = pool.Request(7, owner);
            Assert.Equal(7, seven.Distinct().Count());
            // Seven are needed but one is held, so the pool grows in whole steps of 5 twice (1 +
            // 10 = 11) and keeps 11 - 7 = 4.
            Assert.Equal(1 + 10 - 7, pool.transform.childCount);

            pool.Return(seven);
            // Returned objects go back under the pool inactive, bringing it to all 11.
            Assert.Equal(11, pool.transform.childCount);
            Assert.False(seven[0].activeSelf);
        }

        [Fact]
        public void FixedDelayProcessorFiresOnceTheDelayHasPassedInFixedSteps()
        {
            var d = new game::FixedDelayProcessor(0.1f);
            // Check before Reset throws.
            Assert.Throws<Exception>(() => d.Check());
            d.Reset();
            int fired = 0, steps = 0;
            for (int i = 0; i < 30; i++)
            {
                Host.Frame(0.02f);
                d.FixedUpdate();
                steps++;
                // Delay 0.1 with fixed steps of 0.02 fires on the fifth step.
                if (d.Check()) { fired++; if (fired == 1) Assert.Equal(5, steps); }
            }
            // 30 steps give 6 firings, so it rearms after each firing, and time is left again at
            // the end.
            Assert.Equal(6, fired);
            Assert.True(d.TimeLeft() > 0);

            var t = new game::SimpleTimer();
            t.Prepare(2f);
            t.Update(1.5f);
            Assert.False(t.Check());
            // Normal is elapsed over duration: 1.5 / 2 = 0.75.
            Assert.Equal(0.75f, t.Normal);
            t.Update(1f);
            // At 2.5 of 2 seconds Check(true) reports true once; the following plain Check is
            // false.
            Assert.True(t.Check(true));
            Assert.False(t.Check());
        }

        sealed class PlatformHooks : game::Utils.Wrappers.SimplePlatformWrapper
        {
            public string ran = "";
            /// <summary>
            /// Each override appends its name, so ran shows which hooks ran and in what order.
            /// </summary>
            protected override void PC_ProcessCast() { ran += "pc"; }
            protected override void Android_ProcessCast() { ran += "android"; }
        }

        // Built for no mobile platform and outside the editor, the wrapper runs the PC hook alone.
        [Fact]
        public void PlatformWrapperRunsTheHookOfThePlatformBuiltFor()
        {
            var hooks = new PlatformHooks();
            hooks.Process();
            Assert.Equal("pc", hooks.ran);
        }

        // ---- parsing and serialization helpers ----

        [Fact]
        public void XmlParserReadsTypedAttributesOfAConfigInsideTheApk()
        {
            Apk(("assets/Configs/waves.xml", "<root><wave id=\"3\" delay=\"1.5\" boss=\"true\" name=\"first\" bad=\"x\"/><other/><wave id=\"4\"/></root>"),
                ("assets/Configs/noroot.xml", "<waves/>"));
            // The path is relative to the package's assets folder, matching the entry written
            // above.
            var p = game::HCXMLParser.CreateDocument("/Configs/waves.xml");
            var waves = new List<object>();
            p.EnumirateNodes("wave", (s, node, data) => waves.Add(node), null, "data");
            // Only the two wave nodes are visited; <other/> is skipped.
            Assert.Equal(2, waves.Count);

            int id = 0, bad = 7; float delay = 0; bool boss = false; string name = null;
            Assert.True(p.GetValue(waves[0], "id", ref id) && p.GetValue(waves[0], "delay", ref delay)
                && p.GetValue(waves[0], "boss", ref boss) && p.GetValue(waves[0], "name", ref name));
            Assert.Equal((3, 1.5f, true, "first"), (id, delay, boss, name));
            // An attribute whose text does not parse as the target type ("x" for an int) makes
            // GetValue return false.
            Assert.False(p.GetValue(waves[0], "bad", ref bad));
            // A missing attribute also makes GetValue return false.
            Assert.False(p.GetValue(waves[1], "delay", ref delay));

            // The new node is enumerated as the third wave, after the two read from the file.
            var added = p.CreateNode("wave");
            p.SetValue(added, "id", "9");
            waves.Clear();
            p.EnumirateNodes("wave", (s, node, data) => waves.Add(node));
            Assert.True(p.GetValue(waves[2], "id", ref id));
            Assert.Equal(9, id);

            Assert.Null(game::HCXMLParser.CreateDocument("/Configs/missing.xml"));
            // A missing file and noroot.xml, whose only element is <waves/>, both give null
            // instead of a parser.
            Assert.Null(game::HCXMLParser.CreateDocument("/Configs/noroot.xml"));
        }

        [Fact]
        public void NumberSequenceParserExpandsRangesBothWaysAndRejectsBadChunks()
        {
            // Ranges expand in either direction (5-4 gives 5, 4), spaces after commas are allowed
            // and input order is kept.
            Assert.Equal(new[] { 1, 2, 3, 7, 5, 4 }, game::NumberSequenceParser.Parse("1-3, 7, 5-4", 1, 10));
            // Duplicates are kept, and both bounds are inclusive.
            Assert.Equal(new[] { 2, 2 }, game::NumberSequenceParser.Parse("2,2", 1, 2));
            // Values outside the bounds, at either end, and a chunk with two dashes throw.
            Assert.Throws<Exception>(() => game::NumberSequenceParser.Parse("1-11", 1, 10));
            Assert.Throws<Exception>(() => game::NumberSequenceParser.Parse("0", 1, 10));
            Assert.Throws<Exception>(() => game::NumberSequenceParser.Parse("1-2-3", 1, 10));
            // An empty string fails with FormatException.
            Assert.Throws<FormatException>(() => game::NumberSequenceParser.Parse("", 1, 10));
        }

        [Fact]
        public void QualityPreferencesReadJsonFromTheApkAndRoundTripXmlFiles()
        {
            Apk(("assets/Quality/Profiles/low.json", "{\"id\":\"Low\",\"pixelLightCount\":0,\"shadowDistance\":12.5}"));
            var profile = game::Utils.Quality.QualityPreferencesSerializer.DeserializeFromJSONFile<game::Utils.Quality.QualityProfile>("assets/Quality/Profiles/low.json");
            // JSON keys map onto the profile's fields by name.
            Assert.Equal(("Low", 0, 12.5f), (profile.id, profile.pixelLightCount, profile.shadowDistance));

            string path = Path.Combine(dir, "profile.xml");
            profile.textureQuality = 3;
            game::Utils.Quality.QualityPreferencesSerializer.SerializeToXmlFile(profile, path);
            var back = game::Utils.Quality.QualityPreferencesSerializer.DeserializeFromXmlFile<game::Utils.Quality.QualityProfile>(path);
            Assert.Equal(("Low", 3, 12.5f), (back.id, back.textureQuality, back.shadowDistance));
            // A root element that does not match the type makes the XML deserializer throw
            // InvalidOperationException.
            Assert.ThrowsAny<InvalidOperationException>(() => game::XmlUtils.Deserialize<game::Utils.Quality.QualityProfile>("<other/>"));
        }

        [Fact]
        public void PlayerDescriptionSurvivesItsOwnSerializationKeys()
        {
            var ranges = new[] { new game::UnitsRange(game::UnitType.Buggy, 2, 5), new game::UnitsRange(game::UnitType.HeavyTank, 0, 3) };
            // unchecked lets the literal above int.MaxValue become a negative int; its bytes read
            // A=0x80, R=0xFF, G=0x10, B=0x20.
            var d = new game::PlayerDescription(ranges) { Id = 4, FreedomPlayer = true, AlliesIds = new[] { 1, 2 }, Color = new game::CommonColor(unchecked((int)0x80FF1020)) };
            // The description keeps its own copies of the ranges, not the instances passed in.
            Assert.NotSame(ranges[0], d.Units[game::UnitType.Buggy]);

            var back = (game::PlayerDescription)RoundTrip(d);
            Assert.Equal((4, true), (back.Id, back.FreedomPlayer));
            Assert.Equal(new[] { 1, 2 }, back.AlliesIds);
            var c = (game::CommonColor)RoundTrip(back.Color);
            // The ARGB bytes from 0x80FF1020 come back as R 255, G 16, B 32, A 128.
            Assert.Equal((255, 16, 32, 128), (c.R, c.G, c.B, c.A));
            var tank = (game::UnitsRange)RoundTrip(back.Units[game::UnitType.HeavyTank]);
            Assert.Equal((game::UnitType.HeavyTank, 0, 3), (tank.TargetType, tank.StartUnitsOnMap, tank.MaxUnits));
            Assert.Equal(5, back.Units[game::UnitType.Buggy].MaxUnits);
        }

        // What a formatter does with an ISerializable: GetObjectData, then the (info, context) constructor.
        static object RoundTrip(ISerializable o)
        {
            // FormatterConverter lets the type's constructor read values back with typed getters.
            var info = new SerializationInfo(o.GetType(), new FormatterConverter());
            var ctx = new StreamingContext(StreamingContextStates.All);
            o.GetObjectData(info, ctx);
            // Non-public flags are included because the deserializing constructor need not be
            // public.
            return o.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new[] { typeof(SerializationInfo), typeof(StreamingContext) }, null).Invoke(new object[] { info, ctx });
        }
    }
}
