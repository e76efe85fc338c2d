/*
 * Tests for the battle HUD, tap selection, the drag selector, camera ground projection and the
 * minimap panel. Each test builds its GameObjects by hand, fills private fields through Add and
 * Set, and runs frames with Host.Frame before asserting. Watch records global events in `seen` in
 * the order they fire. Battle plants a BattleControllers singleton that holds only the controllers
 * a test names. Dispose undoes the shared state between tests: it unsubscribes the handlers,
 * clears the singleton, de-inits GameWorld and resets Host.
 */
extern alias game;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Game.SceneData;
using BattleControllers = game::BattleControllers;
using EventManager = game::EventManager;
using GlobalEvents = game::GlobalEvents;
using Reason = game::CardUnavaliableReson;

namespace Tests.Game
{
    // Battle HUD, input and selection, RTS camera and minimap. The stand-in has no
    // input devices and no physics, so the logic the input drives is fed with screen points directly.
    public class BattleUiTests : IDisposable
    {
        /// <summary>
        /// Keeps each handler with its event, so Dispose can pass back the very delegate instance
        /// that was subscribed.
        /// </summary>
        readonly List<(GlobalEvents, Action<object>)> watched = new List<(GlobalEvents, Action<object>)>();
        /// <summary>
        /// Event identities in firing order; a test clears it between phases so each phase asserts
        /// only its own sequence.
        /// </summary>
        readonly List<GlobalEvents> seen = new List<GlobalEvents>();

        public BattleUiTests()
        {
            Host.Reset();
            // A fresh GUID directory ("N" format, no dashes) per test instance, so persistent and
            // streaming paths never overlap between tests.
            string dir = Path.Combine(Path.GetTempPath(), "tests-klm", Guid.NewGuid().ToString("N"));
            Host.SetPaths(Path.Combine(dir, "game.apk"), Path.Combine(dir, "persistent"), Path.Combine(dir, "StreamingAssets"));
        }

        public void Dispose()
        {
            foreach (var (e, h) in watched) EventManager.Unsubsribe(e, h);
            // Clears the object planted by Battle, so the next test does not see a half-built
            // BattleControllers.
            SetStatic(typeof(BattleControllers), "_self", null);
            // GetInstance may return null when a test never built a world, hence the
            // null-conditional call.
            game::GameWorld.GetInstance()?.DeInit();
            Host.Reset();
        }

        void Watch(params GlobalEvents[] events)
        {
            // Each lambda captures its own foreach variable, so `seen` records which event fired
            // whatever payload it carries.
            foreach (var e in events) { Action<object> h = p => seen.Add(e); watched.Add((e, h)); EventManager.Subsribe(e, h); }
        }

        // BattleControllers.Init needs a whole level; these tests only read the few controllers given here.
        internal static void Battle(params (string field, object value)[] parts)
        {
            // GetUninitializedObject skips every constructor, so each field not listed in parts
            // stays null or zero.
            SetStatic(typeof(BattleControllers), "_self", Set(RuntimeHelpers.GetUninitializedObject(typeof(BattleControllers)), parts));
        }

        static GameObject Child(GameObject parent, string name, bool active = true)
        {
            // A RectTransform lets the child sit under a Canvas; SetParent with false keeps its
            // local values instead of keeping its world position.
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        // ---- battle HUD ----

        [Fact]
        public void BlinkingMasterLightsTheMoneyErrorOnlyWhileMoneyIsAReason()
        {
            // Phase events are watched too, because each money change must come paired with the
            // opposite phase event.
            Watch(GlobalEvents.MoneyErrorActivate, GlobalEvents.MoneyErrorDeactivate, GlobalEvents.PhaseErrorActivate, GlobalEvents.PhaseErrorDeactivate);
            var canvas = new GameObject("HudGUI", typeof(RectTransform), typeof(Canvas));
            var error = Child(canvas, "error", false);
            Add<game::HudMoneyButton>(Child(canvas, "money"), "errorAnimation", (RectTransform)error.transform);
            var card = Child(canvas, "card", false).AddComponent<game::CardAvailableController>();
            var master = Add<game::HudBlinkingMaster>(Child(canvas, "blink"), "controller", card);
            // One frame so the components finish their start-up before the test drives them.
            Host.Frame();

            // Money is among the reasons, so the money error lights and the phase error goes off;
            // BlockedUseCard adds no event of its own.
            card.reasons = new[] { Reason.NotEnoughMoney, Reason.BlockedUseCard };
            master.onAnimationStart();
            Assert.True(error.activeSelf);
            Assert.Equal(new[] { GlobalEvents.MoneyErrorActivate, GlobalEvents.PhaseErrorDeactivate }, seen);

            seen.Clear();
            // With only IncorrectPhase, the order flips: money error off, then phase error on.
            card.reasons = new[] { Reason.IncorrectPhase };
            master.onAnimationStart();
            Assert.False(error.activeSelf);
            Assert.Equal(new[] { GlobalEvents.MoneyErrorDeactivate, GlobalEvents.PhaseErrorActivate }, seen);
        }

        [Fact]
        public void NoticesStackDownwardsExpireAndAreReused()
        {
            var prefab = new GameObject("notice", typeof(RectTransform));
            Host.RegisterResource("hud/notice", prefab);
            ((RectTransform)prefab.transform).sizeDelta = new Vector2(300, 40);
            prefab.AddComponent<Animation>();
            prefab.AddComponent<Text>();
            var loc = prefab.AddComponent<game::TextUtils.TextLocalization>();
            Set(prefab.AddComponent<game::HNMessageBase>(), "textLoc", loc);
            var panel = new GameObject("notices", typeof(RectTransform));
            Add<game::NotityController>(panel, "messagePrefab", prefab, "Method", 1, "showTime", 1f, "spacing", 10f, "scrollSpeed", 1000f);
            // Only ID_FIRST has a translation, shown as "Tank lost"; the other IDs have none.
            Add<game::TextUtils.LocalizationManager>(new GameObject("Localization"), "localizationFile", new TextAsset(
                "<localizations><sheet name='hud' languages='en'><string id='ID_FIRST' description=''><translation language='en'>Tank%20lost</translation></string></sheet></localizations>"));
            Host.Frame();

            game::NotityController.ShowMessageSafe("ID_FIRST");
            game::NotityController.ShowMessageSafe("ID_SECOND");
            Assert.Equal(2, panel.transform.childCount);
            var first = panel.transform.GetChild(0);
            var second = panel.transform.GetChild(1);
            Assert.Equal(0f, first.localPosition.y);
            Assert.Equal(-50f, second.localPosition.y);
            Assert.Equal("Tank lost", first.GetComponent<Text>().text);

            // Enough frames to outlast the one-second showTime, after which both notices are
            // hidden.
            for (int i = 0; i < 70; i++) Host.Frame();
            Assert.False(first.gameObject.activeSelf || second.gameObject.activeSelf);

            // A third message reuses a hidden notice instead of adding a child, and that notice
            // restarts at the top, y = 0.
            game::NotityController.ShowMessageSafe("ID_THIRD");
            Assert.Equal(2, panel.transform.childCount);
            Assert.True(first.gameObject.activeSelf);
            Assert.Equal(0f, first.localPosition.y);
            // Once the panel is destroyed, a new message must pass without throwing; the test
            // fails on any exception here.
            UnityEngine.Object.Destroy(panel);
            Host.Frame();
            game::NotityController.ShowMessageSafe("ID_DROPPED");
        }

        // ---- input and selection ----

        static game::HCDestroyableDecoration Decoration(string name, bool tracked)
        {
            // An empty stage array and a blank HCString give PreInit and Init what they read; only
            // a tracked decoration gets a SelectionAreaUpdater.
            var d = Add<game::HCDestroyableDecoration>(new GameObject(name), "destroyableStages", new game::HCDestroyableDecoration.DestroyableStages[0],
                "objectEffectsPrefabName", new game::HCString());
            d.PreInit();
            d.Init();
            if (tracked) d.gameObject.AddComponent<game::SelectionAreaUpdater>();
            return d;
        }

        [Fact]
        public void TapHitsTheAreaOfAVisibleObjectAndAFittingAreaComesFirst()
        {
            var camera = new GameObject("Main Camera").AddComponent<game::RTSCameraController>();
            // Disabled so the camera's own updates do not move the view during the test.
            camera.enabled = false;
            var selection = new game::SelectionAreaController();
            selection.Init();
            Battle(("selectionController", selection), ("cameraController", camera), ("fixedUpdatesProvider", new game::FixedUpdatesProvider()),
                ("sgoRegistry", new game::ComponentByGameObjectRegistry<game::ObvoNexGameObject>()));
            var ruin = Decoration("ruin", true);
            var tap = new Vector2(30, 30);
            // No frame has run yet, so no area is registered and the tap finds nothing.
            Assert.Null(selection.TestPoint(tap));

            Host.Frame();
            Assert.Same(ruin, selection.TestPoint(tap));
            // The test expects the ruin's area to end within a tenth of the screen height on x, so
            // one pixel past that misses.
            Assert.Null(selection.TestPoint(new Vector2(Screen.height * 0.1f + 1, 30)));

            // A hidden object's area stops being hit after the next frame, and comes back after it
            // is shown again.
            ruin.SetVisible(false);
            Host.Frame();
            Assert.Null(selection.TestPoint(tap));
            ruin.SetVisible(true);
            Host.Frame();

            var tower = Decoration("tower", false);
            // An explicit 80×80 area with Priority -1 wins over the tracked area at the same
            // point; removing it hands the point back to the ruin.
            var fitting = new game::SelectionArea(80, 80, tower, camera) { Priority = -1 };
            selection.AddArea(fitting);
            Assert.Same(tower, selection.TestPoint(tap));
            selection.RemoveArea(fitting);
            Assert.Same(ruin, selection.TestPoint(tap));
        }

        [Fact]
        public void SelectorDrawsItsQuadAndTakesADragEitherWayButAFlatOneAsAClick()
        {
            Battle(("dynamicMeshController", new game::DynamicMeshController()));
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.transform.position = new Vector3(0, 20, -20);
            camera.transform.rotation = Quaternion.Euler(45, 0, 0);
            var go = new GameObject("InputController", typeof(MeshFilter), typeof(MeshRenderer));
            var selector = go.AddComponent<game::UnitsSelector>();
            Host.Frame();
            // The late update builds the unit quad: triangles (0,1,3) and (1,2,3), with vertex 2
            // at (1,1,0).
            BattleControllers.ExternalLateUpdate();
            var mesh = go.GetComponent<MeshFilter>().sharedMesh;
            Assert.Equal(new[] { 0, 1, 3, 1, 2, 3 }, mesh.triangles);
            Assert.Equal(new Vector3(1, 1, 0), mesh.vertices[2]);

            // The selector takes the camera's rotation and sits at the viewport centre, 0.1 beyond
            // the near plane.
            selector.PositionWithCamera(camera);
            Assert.Equal(camera.transform.rotation, go.transform.rotation);
            Assert.True(Vector3.Distance(camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, camera.nearClipPlane + 0.1f)), go.transform.position) < 1e-4f);

            // A drag from the lower right to the upper left still selects, so the corner order
            // does not matter.
            selector.ConfigureRectWithScreenPoints(new Vector3(600, 400), new Vector3(200, 100));
            Assert.True(selector.CanSelectWithRect());
            // Both points share y = 100, so the rectangle has no height and counts as a click, not
            // a selection.
            selector.ConfigureRectWithScreenPoints(new Vector3(200, 100), new Vector3(600, 100));
            Assert.False(selector.CanSelectWithRect());
            selector.ShowRectangle(false);
            Assert.False(go.GetComponent<Renderer>().enabled);
        }

        // ---- RTS camera and minimap ----

        [Fact]
        public void DraggingMovesByTheGroundDistanceUnderTheFingerAndTheMinimapFrameCoversTheView()
        {
            // Ten units up and looking straight down: screen right is world +x and screen up is
            // world +z.
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.transform.position = new Vector3(0, 10, 0);
            camera.transform.rotation = Quaternion.Euler(90, 0, 0);
            var ground = new Plane(Vector3.up, 0);
            // A default camera's 60° vertical field gives halfH = 10·tan 30° ≈ 5.77 on the ground;
            // halfW scales it by the aspect ratio.
            float halfH = 10 * Mathf.Tan(30 * Mathf.Deg2Rad), halfW = halfH * Screen.width / Screen.height;

            // The result is the ground point under the first screen point minus the one under the
            // second: from the right edge to the centre gives +halfW on x.
            Vector3 d = game::CameraUtils.getWorldDelta(camera, ground, new Vector3(Screen.width, Screen.height / 2f), new Vector3(Screen.width / 2f, Screen.height / 2f));
            Assert.Equal(halfW, d.x, 2);
            Assert.Equal(0f, d.z, 3);
            d = game::CameraUtils.getWorldDelta(camera, ground, new Vector3(Screen.width / 2f, 0), new Vector3(Screen.width / 2f, Screen.height / 2f));
            Assert.Equal(-halfH, d.z, 2);

            // Corners come out bottom-left, top-left, top-right, bottom-right in units of halfW
            // and halfH, all on y = 0.
            var corners = game::CameraUtils.getFrustrumProjection(camera, ground);
            Assert.Equal(new[] { (-1, -1), (-1, 1), (1, 1), (1, -1) },
                corners.Select(c => ((int)Mathf.Round(c.x / halfW), (int)Mathf.Round(c.z / halfH))));
            Assert.All(corners, c => Assert.Equal(0f, c.y, 3));

            // Looking up, no ray meets the ground, and getWorldDelta throws ArithmeticException.
            camera.transform.rotation = Quaternion.Euler(-90, 0, 0);
            Assert.Throws<ArithmeticException>(() => game::CameraUtils.getWorldDelta(camera, ground, Vector3.zero, Vector3.one));
        }

        [Fact]
        public void MinimapPanelSlidesShutSwitchingItsObjectsOffAndBackOpen()
        {
            // An empty controllers singleton, with every field at its default.
            Battle();
            var panel = new GameObject("minimap panel", typeof(RectTransform));
            var rect = (RectTransform)panel.transform;
            rect.sizeDelta = new Vector2(200, 150);
            // With the default centre anchors and pivot, this gives offsetMin (-200, 5) and
            // offsetMax (0, 155) before any slide.
            rect.anchoredPosition = new Vector2(-100, 80);
            var open = Child(panel, "open");
            var close = Child(panel, "close");
            var marker = new GameObject("markers");
            var toggle = Child(panel, "toggle");
            toggle.AddComponent<Button>();
            var hud = Add<game::MiniMapUIHudController>(toggle, "arrowOpen", open, "arrowClose", close, "leanTime", 0.5f, "controlledObjects", new[] { marker });
            Host.Frame();
            Assert.True(close.activeSelf && !open.activeSelf && marker.activeSelf);

            // The button stays disabled while the panel slides, so a second tap cannot start a
            // slide halfway through.
            hud.ToggleMinimap();
            Assert.False(toggle.GetComponent<Button>().enabled);
            for (int i = 0; i < 40; i++) Host.Frame();
            // Shut, the panel has moved right by its full width of 200; the open arrow shows and
            // the controlled objects are off.
            Assert.Equal(new Vector2(0, 5), rect.offsetMin);
            Assert.Equal(new Vector2(200, 155), rect.offsetMax);
            Assert.True(open.activeSelf && !close.activeSelf && !marker.activeSelf);
            Assert.True(toggle.GetComponent<Button>().enabled);

            hud.ToggleMinimap();
            // Controlled objects switch back on as soon as opening starts, before the slide ends.
            Assert.True(marker.activeSelf);
            for (int i = 0; i < 40; i++) Host.Frame();
            Assert.Equal(new Vector2(-200, 5), rect.offsetMin);
            Assert.True(close.activeSelf && !open.activeSelf);
        }
    }
}
