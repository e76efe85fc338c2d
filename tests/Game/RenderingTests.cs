/*
 * Checks the state that particle, terrain, tilt, card-use effect and nav-mesh code computes,
 * driving it one host frame at a time. Each test gets a reset host on fresh temporary paths and a
 * counter for CardUseAnimationFinished events; Dispose undoes the subscription, clears the
 * BattleControllers singleton, tears down any GameWorld and resets the host, so no test sees
 * another's battle. World, Tick, Emitter and Live compose a battle with its particle controllers,
 * a level root, and an emitter whose live particles can be read back.
 */
extern alias game;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Tests.Game.SceneData;
using BattleControllers = game::BattleControllers;
using EventManager = game::EventManager;
using GlobalEvents = game::GlobalEvents;

namespace Tests.Game
{
    // Rendering and effects: only the state they compute is checked.
    // Trails are not covered: its pools live behind the quality profile's effects level and a trail
    // camera fitted to renderer bounds, which the stand-in reports as points, so nothing it does is observable here.
    public class RenderingTests : IDisposable
    {
        /// <summary>
        /// Counts CardUseAnimationFinished events, so the card-use test can check that the end is
        /// announced exactly once.
        /// </summary>
        int finished;
        /// <summary>
        /// Kept in a field so Dispose unsubscribes the very delegate instance that was subscribed.
        /// </summary>
        readonly Action<object> onFinished;

        public RenderingTests()
        {
            Host.Reset();
            // Only the paths are combined here; nothing in this constructor creates the folder.
            string dir = Path.Combine(Path.GetTempPath(), "tests-klm", Guid.NewGuid().ToString("N"));
            Host.SetPaths(Path.Combine(dir, "game.apk"), Path.Combine(dir, "persistent"), Path.Combine(dir, "StreamingAssets"));
            onFinished = p => finished++;
            EventManager.Subsribe(GlobalEvents.CardUseAnimationFinished, onFinished);
        }

        public void Dispose()
        {
            EventManager.Unsubsribe(GlobalEvents.CardUseAnimationFinished, onFinished);
            // Clearing the static "_self" makes the next test's BattleUiTests.Battle build fresh
            // controllers instead of reusing this test's.
            SetStatic(typeof(BattleControllers), "_self", null);
            // GetInstance can be null, as in the tilt and mesh tests, which build no world.
            game::GameWorld.GetInstance()?.DeInit();
            // The host is reset last, so the teardown calls above still run against this test's
            // host.
            Host.Reset();
        }

        // The level root, kept out of the scene so that its Awake (which builds a whole battle) does not run.
        static game::GameWorld World(Vector2 xMargin = default, Vector2 zMargin = default)
        {
            var go = new GameObject("GameWorld");
            Host.RegisterResource("GameWorld", go);
            var world = go.AddComponent<game::GameWorld>();
            // The margins must be set before Init; the terrain test reads them back as widened
            // bounds.
            world.XWorldMargin = xMargin;
            world.ZWorldMargin = zMargin;
            world.Init();
            return world;
        }

        // One frame as GameWorld drives a battle: engine frame, then the battle's per-frame and late updates.
        static void Tick(int frames = 1)
        {
            // Host.Frame runs first so the battle updates see the new frame; the late update
            // follows the update, as in a live battle.
            for (int i = 0; i < frames; i++)
            {
                Host.Frame();
                BattleControllers.ExternalUpdate();
                BattleControllers.ExternalLateUpdate();
            }
        }

        /// <summary>
        /// Wires particle, particle-system and dynamic-mesh controllers into a battle, builds the
        /// world, registers the "fx/spark" prefab and returns an emitter with a fixed lifetime.
        /// Extra name/value pairs are appended after the defaults of cap 3, frequency 10 and local
        /// particles.
        /// </summary>
        static GameObject Emitter(float life, params object[] extra)
        {
            var particles = new game::ParticlesController();
            particles.Init();
            var systems = new game::ParticleSystemController();
            systems.Init();
            BattleUiTests.Battle(("particleController", particles), ("particleSystemController", systems), ("dynamicMeshController", new game::DynamicMeshController()));
            World();
            var prefab = new GameObject("spark");
            Host.RegisterResource("fx/spark", prefab);
            var quad = new GameObject("quad");
            quad.transform.SetParent(prefab.transform);
            // Spans (-1,-1) to (1,1), so vertex 2 is (1,1,0) and after a scale s it reads (s,s).
            quad.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-1, -1, 0), new Vector3(1, -1, 0), new Vector3(1, 1, 0), new Vector3(-1, 1, 0) } };
            prefab.AddComponent<game::HCParticle>();

            var emitter = new GameObject("emitter");
            // Equal minimum and maximum give every particle exactly this lifetime.
            Add<game::PSModifierLifeTime>(emitter, "minLifeTime", life, "maxLifeTime", life);
            Add<game::HCParticleSystem>(emitter, new object[] { "maxParticleCount", 3, "bornFrequency", 10f, "particlePrefab", "fx/spark", "localParticles", true }.Concat(extra).ToArray());
            return emitter;
        }

        /// <summary>
        /// Released particles stay as inactive children, so only active ones count as live.
        /// </summary>
        static List<game::HCParticle> Live(GameObject emitter) =>
            emitter.GetComponentsInChildren<game::HCParticle>().Where(p => p.gameObject.activeSelf).ToList();

        // ---- particles ----

        [Fact]
        public void EmitterGrowsEachParticleWithAgeReleasesItAfterItsLifetimeAndReusesIt()
        {
            var emitter = Emitter(0.5f);
            // Scale follows normalized age from 1 to 3: half-way through its life a particle reads
            // 2 at its corner.
            Add<game::PSModifierScale>(emitter, "timeMode", 1, "fromTime", 0f, "toTime", 1f, "fromScale", 1f, "toScale", 3f);
            Tick(21);
            var live = Live(emitter);
            Assert.Equal(3, live.Count);
            foreach (var p in live)
            {
                var corner = p.GetComponentInChildren<MeshFilter>().mesh.vertices[2];
                float scale = Mathf.Lerp(1, 3, p.lifeTimeNormalValue);
                Assert.Equal(scale, corner.x, 4);
                Assert.Equal(scale, corner.y, 4);
            }
            // Particles are born on different frames, so the first and third differ in age.
            Assert.NotEqual(live[0].lifeTimeNormalValue, live[2].lifeTimeNormalValue);

            var oldest = live.OrderByDescending(p => p.lifeTime).First();
            // Ticking past the oldest particle's 0.5 s lifetime makes it be released and
            // respawned: it is active again with an age under 0.1 s, and the child count stays 3,
            // so no new object was made.
            Tick(24);
            Assert.True(oldest.gameObject.activeSelf);
            Assert.True(oldest.lifeTime < 0.1f);
            Assert.Equal(3, emitter.GetComponentsInChildren<game::HCParticle>(true).Length);
        }

        [Fact]
        public void StartStopModifierLetsTheEmitterSpawnOnlyInsideItsWindow()
        {
            // A lifetime of 10 s means nothing dies during the test, and a cap of 10 leaves the
            // window as the only limit on the count.
            var emitter = Emitter(10f, "maxParticleCount", 10);
            Add<game::PSModifierStartStop>(emitter, "_start", true, "startTime", 0.2f, "_end", true, "endTime", 0.45f);
            // Twelve ticks stay before the 0.2 s start, twenty more open the window, and sixty
            // more after the 0.45 s end add nothing.
            Tick(12);
            Assert.Empty(Live(emitter));
            Tick(20);
            int spawned = Live(emitter).Count;
            Assert.InRange(spawned, 1, 3);
            Tick(60);
            Assert.Equal(spawned, Live(emitter).Count);
        }

        // ---- terrain queries ----

        [Fact]
        public void TerrainGivesGroundOrAirHeightPerLayerAndWidensItsBoundsByTheWorldMargins()
        {
            // The x margins (5,10) and z margins (1,2) later widen the terrain bounds.
            World(new Vector2(5, 10), new Vector2(1, 2));
            GameObject At(string name, Vector3 p, Transform parent = null, params Type[] parts)
            {
                var go = new GameObject(name, parts);
                go.transform.SetParent(parent);
                go.transform.position = p;
                return go;
            }
            var volume = At("volume", Vector3.zero);
            At("corner", new Vector3(100, 5, 80), volume.transform);
            // The surface collider sits at height 2, the air collider at 30, and the road point at
            // (5,0,7).
            var terrain = new game::TerrainController(At("surface", new Vector3(0, 2, 0), null, typeof(Collider)), volume,
                At("air", new Vector3(0, 30, 0), null, typeof(Collider)), null, At("road", new Vector3(5, 0, 7)));

            var flyer = new GameObject("flyer").AddComponent<game::HCDestroyableDecoration>();
            flyer.battleLayer = game::Attributes.BattleLayer.Air;
            var p = new Vector3(3, 99, 4);
            // Air units take the air height and land units the surface height; x and z stay those
            // of the sampled point.
            Assert.Equal(new Vector3(3, 30, 4), terrain.SamplePointForObject(p, flyer));
            flyer.battleLayer = game::Attributes.BattleLayer.Land;
            Assert.Equal(new Vector3(3, 2, 4), terrain.SamplePointForObject(p, flyer));
            Assert.Equal(new Vector3(5, 0, 7), terrain.GetPointOnRoad());

            var b = terrain.GetExtendedTerrainBounds();
            // The volume spans from the origin to its corner child (100,5,80); widened, x becomes
            // 0-5=-5 to 100+10=110 and z becomes 0-1=-1 to 80+2=82, while y is unchanged.
            Assert.Equal(new Vector3(-5, 0, -1), b.min);
            Assert.Equal(new Vector3(110, 5, 82), b.max);
            Assert.Null(terrain.GetTarrainCollider());
        }

        // ---- unit tilt ----

        [Fact]
        public void BankRotatorTurnsAtItsAngularVelocityTheShortWayAndSnapsWhenClose()
        {
            var tiltRoot = new GameObject("TiltRoot").transform;
            var bank = new game::GameObjectRotator(tiltRoot, game::MathUtils.CartesianAxis.ZAxis) { AngularVelocity = 45 };
            // A negative target is stored as its wrap: -15+360=345.
            bank.TargetAngle = -15;
            Assert.Equal(345f, bank.TargetAngle);

            // At 45°/s over 0.1 s the step is 4.5°; the short way from 0 to 345 goes down, so the
            // angle is -4.5 and the transform shows 355.5.
            Host.Frame(0.1f);
            bank.Process();
            Assert.Equal(-4.5f, bank.CurrentAngle, 3);
            Assert.Equal(355.5f, tiltRoot.localEulerAngles.z, 2);
            Assert.False(bank.IsRotationDone());
            // With the same frame delta, steps of 4.5° give -9 and -13.5, and the third lands on
            // -15 without passing it.
            for (int i = 0; i < 3; i++) bank.Process();
            Assert.True(bank.IsRotationDone());
            Assert.Equal(345f, tiltRoot.localEulerAngles.z, 2);

            // From 345 the short way to 10 goes up through 360, so one step gives 349.5.
            bank.TargetAngle = 10;
            bank.Process();
            Assert.Equal(349.5f, bank.CurrentAngle, 3);
            // A target 0.4° away is reached in a single Process.
            bank.TargetAngle = bank.CurrentAngle + 0.4f;
            bank.Process();
            Assert.True(bank.IsRotationDone());
        }

        // ---- card-use effects ----

        [Fact]
        public void CardUseEffectWaitsFadesAnnouncesItsEndOnceThenRestoresAndReturnsToThePool()
        {
            new GameObject("UICamera").AddComponent<Camera>();
            var prefab = new GameObject("cardUse");
            Host.RegisterResource("fx/cardUse", prefab);
            GameObject Part(string name, Type renderer)
            {
                var go = new GameObject(name);
                go.transform.SetParent(prefab.transform);
                ((Renderer)go.AddComponent(renderer)).sharedMaterial = new Material((Shader)null);
                // White gives the parts an alpha of 1, which is checked again once the effect is
                // restored.
                go.GetComponent<Renderer>().sharedMaterial.SetColor("_Color", Color.white);
                return go;
            }
            var back = Part("back", typeof(SpriteRenderer));
            var coins = Part("coins", typeof(MeshRenderer));
            var animator = prefab.AddComponent<game::HUDMeshAnimator>();
            Set(animator, "back", back);
            // keys and values are parallel: the Money effect shows the coins part.
            animator.keys.Add(game::CardDescription.HudEffect.Money);
            animator.values.Add(coins);
            var effects = Add<game::MeshEffectsController>(new GameObject("effects"), "meshEffectPrefab", prefab);
            Host.Frame();

            effects.ActivateEffect(game::CardDescription.HudEffect.Money, new Vector3(0.5f, 0.5f), new Vector2(0.25f, 0.25f), 1f, new Vector2(0.2f, 0.2f));
            var shown = effects.transform.GetChild(0);
            Material Mat(string part) => shown.Find(part).GetComponent<Renderer>().material;
            Assert.True(shown.Find("coins").gameObject.activeSelf && shown.Find("back").gameObject.activeSelf);
            // Twenty-seven frames fall in the wait before fading, so there is no end event yet and
            // the alpha is still full.
            for (int i = 0; i < 27; i++) Host.Frame();
            Assert.Equal(0, finished);
            Assert.Equal(1f, Mat("coins").GetColor("_Color").a);

            // By frame 45 the end has been announced once and the fade is underway, with back and
            // coins at the same alpha.
            for (int i = 0; i < 18; i++) Host.Frame();
            Assert.Equal(1, finished);
            Assert.InRange(Mat("coins").GetColor("_Color").a, 0.1f, 0.9f);
            Assert.Equal(Mat("coins").GetColor("_Color").a, Mat("back").GetColor("_Color").a, 4);

            // By frame 75 the effect is hidden and restored: alpha 1, back at unit scale, still
            // one announcement.
            for (int i = 0; i < 30; i++) Host.Frame();
            Assert.Equal(1, finished);
            Assert.False(shown.gameObject.activeSelf || shown.Find("coins").gameObject.activeSelf);
            Assert.Equal(1f, Mat("coins").GetColor("_Color").a);
            Assert.Equal(Vector3.one, shown.Find("back").localScale);

            // Bomber has no entry in keys, so the pooled object is reused with only the back
            // shown.
            effects.ActivateEffect(game::CardDescription.HudEffect.Bomber, new Vector3(0.5f, 0.5f), new Vector2(0.25f, 0.25f), 1f, new Vector2(0.2f, 0.2f));
            Assert.Equal(1, effects.transform.childCount);
            Assert.True(shown.gameObject.activeSelf && shown.Find("back").gameObject.activeSelf);
            Assert.False(shown.Find("coins").gameObject.activeSelf);
        }

        // ---- mesh tooling ----

        [Fact]
        public void NavMeshOptimizerKeepsOneLayerWeldsAndFlattensItAndContoursNestByDepth()
        {
            // Two layer-0 triangles repeat the points (0,1,0) and (10,1,10), and one point sits
            // 0.002 higher; the layer-1 triangle at x 20–25 is to be dropped.
            var v = new[] { new Vector3(0, 1, 0), new Vector3(0, 1, 10), new Vector3(10, 1, 10), new Vector3(0, 1, 0), new Vector3(10, 1, 10), new Vector3(10, 1.002f, 0),
                new Vector3(20, 0, 0), new Vector3(20, 0, 5), new Vector3(25, 0, 0) };
            var tri = new NavMeshTriangulation { vertices = v, indices = Enumerable.Range(0, 9).ToArray(), layers = new[] { 0, 0, 1 } };
            var mesh = new game::NavMeshOptimizer(tri).GetOptimizedMesh(game::NavMeshUtils.LayerToLayersMask(0));

            // Welding leaves 4 distinct indices for the 2 triangles, all flattened to y 0.
            Assert.Equal(2, mesh.GetTrianglesCount());
            Assert.Equal(4, mesh.GetTrianglesCollection().Distinct().Count());
            Assert.All(mesh.GetVerticesCollection(), p => Assert.True(p.y == 0 && p.x <= 10));
            var m = game::GraphUtils.BuildNeighborhoodMatrix(mesh);
            var counts = m.SelectMany(row => row).Where(n => n > 0).GroupBy(n => n).ToDictionary(g => g.Key, g => g.Count());
            // Across the square's five edges, the four outer ones appear as value 1 in both
            // directions (8 entries) and the shared diagonal as value 2 (2 entries).
            Assert.Equal(8, counts[1]);
            Assert.Equal(2, counts[2]);

            List<Vector3> Square(float lo, float hi) => new List<Vector3> { new Vector3(lo, 0, lo), new Vector3(lo, 0, hi), new Vector3(hi, 0, hi), new Vector3(hi, 0, lo) };
            // Each square lies inside the previous one, so the depths are 0, 1 and 2.
            Assert.Equal(new[] { 0, 1, 2 }, game::GraphUtils.CalculateContoursNesting(new List<List<Vector3>> { Square(0, 100), Square(20, 80), Square(40, 60) }));
        }
    }
}
