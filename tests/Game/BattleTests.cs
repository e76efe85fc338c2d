extern alias game;

using System;
using UnityEngine;
using Xunit;
using BC = game::BattleControllers;

using Turret = game::TurretBuildingObject;
using Wall = game::BuildingObject;

namespace Tests.Game
{
    public class BattleTests
    {
        Turret turret;
        Wall wall;

        // A battle with my turret at (10,0,10) and an enemy wall 10 away, in its fire range.
        void Duel(Action setup = null, Action<GameObject> conditions = null)
        {
            BattleKit.Start(conditions, () =>
            {
                turret = BattleKit.Building<Turret>(0, new Vector3(10, 0, 10));
                wall = BattleKit.Building<Wall>(1, new Vector3(20, 0, 10));
                setup?.Invoke();
            });
        }

        static void RunUntil(Func<bool> done, float limit = 10f)
        {
            for (float t = 0; t < limit && !done(); t += 0.02f) BattleKit.Run(0.02f);
            Assert.True(done());
        }

        // The turret finds the enemy in range and its shots go through DamageCalculator:
        // Damage 15 x its owner's damage modifier (1 + 0.5) x the armour's share (1 - 0.2), divided by the
        // target's armour modifier.
        [Fact]
        public void TurretShotsDealDamageThroughTheCalculator()
        {
            Duel(() => { SceneData.Set(BattleKit.WallConfig, "armorType", game::Attributes.ArmorType.Simple); SceneData.Set(BattleKit.WallConfig, "armor", 0.2f); });
            turret.TemporarilyChangeAttribute(game::AttrType.Damage, 100, 0.5f, "rage", game::ModificatorSpecies.Positive);

            RunUntil(() => wall.Health < 100);
            Assert.Same(wall, turret.GetTarget(0));
            Assert.Equal(100 - 15 * 1.5f * 0.8f, wall.Health, 3);

            wall.TemporarilyChangeAttribute(game::AttrType.Armor, 100, 1f, "shield", game::ModificatorSpecies.Positive);
            BattleKit.Run(0.5f);
            Assert.Equal(100 - 18 - 9, wall.Health, 3);
        }

        // The scanner takes the enemy of the highest target priority within fire range; a cheaper
        // nearer enemy, a dearer one just out of range and a neutral one are passed over.
        [Fact]
        public void ScannerPicksTheHighestPriorityEnemyInRange()
        {
            Wall bunker = null;
            Duel(() =>
            {
                BattleKit.Building<Wall>(1, new Vector3(10, 0, 30), "bunker");
                BattleKit.Building<Wall>(4, new Vector3(10, 0, 5), "bunker");
                bunker = BattleKit.Building<Wall>(1, new Vector3(10, 0, 25), "bunker");
            });

            RunUntil(() => turret.GetTarget(0) != null);
            Assert.Same(bunker, turret.GetTarget(0));
        }

        // The level's buildings go to their owners at the start; one shot down to zero health dies at
        // the players' death check, the enemies of its owner get its bounty and kill score, the turret lets go.
        [Fact]
        public void DestroyedBuildingPaysItsKillersAndIsDropped()
        {
            Duel(() => SceneData.Set(BattleKit.WallConfig, "maxHealth", 30f));
            Assert.Same(BattleKit.Enemy, wall.GetOwner());
            Assert.Contains(wall, BattleKit.Enemy.GetBuildingsOnMap());
            Assert.Equal(30f, wall.Health);

            RunUntil(() => !wall.IsAlive());
            Assert.Equal(0f, wall.Health);
            Assert.Equal(15, BattleKit.Me.Money);
            Assert.Equal(7, BattleKit.Me.ScoresForKills);
            Assert.Equal(0, BattleKit.Enemy.Money);
            Assert.Null(turret.GetTarget(0));
        }

        // A damage block absorbs hits up to its strength and passes only each hit's own excess, also
        // after an earlier hit spent it; once it expires, healing (negative damage) stops at full health.
        [Fact]
        public void DamageBlockPassesOnlyEachHitsExcess()
        {
            Duel();
            wall.TemporarilyChangeAttribute(game::AttrType.BlockDamage, 10f, 50f, "shield", game::ModificatorSpecies.Positive);
            wall.TakeDamage(40f, turret);
            Assert.Equal(100f, wall.Health);
            wall.TakeDamage(20f, turret);
            Assert.Equal(90f, wall.Health);
            wall.TakeDamage(5f, turret);
            Assert.Equal(85f, wall.Health);

            BattleKit.Run(0.02f);
            Assert.True(wall.IsDamageGranted());
            wall.TakeDamage(-30f);
            Assert.Equal(100f, wall.Health);
        }

        // Offline, a command sent through LockStepController applies at once; a command read back from
        // its binary data (as moves arrive from the server) applies the same way; an unknown one is refused.
        [Fact]
        public void CaptureCommandsApplyDirectlyAndFromTheirData()
        {
            Duel();
            BattleKit.Me.CaptureNewBuilding(wall);
            Assert.Same(BattleKit.Me, wall.GetOwner());
            Assert.Contains(wall, BattleKit.Me.GetBuildingsOnMap());
            Assert.DoesNotContain(wall, BattleKit.Enemy.GetBuildingsOnMap());

            game::BattleCommandFactory.Init();
            var data = new game::PlayerCaptureBuildingCommand(0, BattleKit.Enemy.GetId(), wall.GetId()).Data;
            game::BattleCommandFactory.CommandFromData(data).Apply();
            Assert.Same(BattleKit.Enemy, wall.GetOwner());

            var writer = new System.IO.BinaryWriter(new System.IO.MemoryStream());
            writer.Write("Teleport");
            var unknown = new global::Network.Data.Battle.BattleCommandData(0) { Data = ((System.IO.MemoryStream)writer.BaseStream).ToArray() };
            Assert.Throws<Exception>(() => { game::BattleCommandFactory.CommandFromData(unknown); });
        }

        // The move checksum lists every simulated object by type, id, position, health and build
        // progress, so a hit changes it; destroyable decorations are left out.
        [Fact]
        public void ChecksumFollowsTheSimulatedState()
        {
            Duel(() =>
            {
                var tree = new GameObject("tree").AddComponent<game::HCDestroyableDecoration>();
                tree.destroyableStages = new game::HCDestroyableDecoration.DestroyableStages[0];
                SceneData.Set(tree, "objectEffectsPrefabName", new game::HCString());
            });
            string before = BC.CalculateCheckSum(), wallState = @"(^|; )BuildingObject\[" + wall.GetId() + @"\]\(pos:20;0;10;rot:[^;]*;[^;]*;[^;]*;h:";
            Assert.Matches(wallState + @"100;bp:1\); ", before);
            Assert.Matches(@"^TurretBuildingObject\[" + turret.GetId() + @"\]\(pos:10;0;10;", before);
            Assert.DoesNotContain("HCDestroyableDecoration", before);

            wall.TakeDamage(40f, turret);
            Assert.Matches(wallState + @"60;bp:1\); ", BC.CalculateCheckSum());
        }

        // The money goal needs more than its limit, the time limit loses once reached; while the
        // conditions are locked time does not count.
        [Fact]
        public void ConditionsTellWinAndLoss()
        {
            BattleKit.Start(goals =>
            {
                SceneData.Set(goals.AddComponent<game::GCCollectMoney>(), "moneyLimit", 100);
                SceneData.Set(goals.AddComponent<game::GCTimeLimitLose>(), "timeLimit", 60f);
            });
            var conditions = BC.GetGameConditionsController();
            BattleKit.Me.AddMoney(100);
            conditions.Update(59f);
            Assert.False(conditions.IsGameEnd());
            BattleKit.Me.AddMoney(1);
            Assert.True(conditions.IsWinStatus());

            conditions.Lock();
            conditions.Update(5f);
            Assert.False(conditions.IsLoseStatus());
            conditions.UnLock();
            conditions.Update(1f);
            Assert.True(conditions.IsLoseStatus());
        }

        // A win needs every ordinary win condition, or any one marked force_win.
        [Fact]
        public void WinNeedsAllGoalsOrAForcedOne()
        {
            BattleKit.Start(goals =>
            {
                SceneData.Set(goals.AddComponent<game::GCCollectMoney>(), "moneyLimit", 100);
                SceneData.Set(goals.AddComponent<game::GCTimeLimitWin>(), "timeLimit", 10f);
                var forced = goals.AddComponent<game::GCTimeLimitWin>();
                SceneData.Set(forced, "timeLimit", 20f);
                forced.force_win = true;
            });
            var conditions = BC.GetGameConditionsController();
            conditions.Update(10f);
            Assert.False(conditions.IsWinStatus());
            conditions.Update(10f);
            Assert.True(conditions.IsWinStatus());
        }

        // A level whose only win condition is marked force_win is won once that holds, not before.
        [Fact]
        public void ForcedGoalAloneWinsOnlyOnceItHolds()
        {
            BattleKit.Start(goals =>
            {
                var forced = goals.AddComponent<game::GCTimeLimitWin>();
                SceneData.Set(forced, "timeLimit", 20f);
                forced.force_win = true;
            });
            var conditions = BC.GetGameConditionsController();
            Assert.False(conditions.IsWinStatus());
            conditions.Update(20f);
            Assert.True(conditions.IsWinStatus());
        }

        // A battle whose goal comes true ends through the frame loop: the match is won in the campaign,
        // the kill and win scores go to the profile and the game-end event fires once; destroying the world
        // (leaving the scene) tears the battle down.
        [Fact]
        public void WonBattleEndsThroughTheLoop()
        {
            BattleKit.Start(goals => SceneData.Set(goals.AddComponent<game::GCDestroyEnemyTurrets>(), "count", 1), () =>
            {
                turret = BattleKit.Building<Turret>(0, new Vector3(10, 0, 10));
                BattleKit.Building<Turret>(1, new Vector3(20, 0, 10));
            });
            turret.TemporarilyChangeAttribute(game::AttrType.Damage, 100, 2f, "rage", game::ModificatorSpecies.Positive);
            var ended = new System.Collections.Generic.List<bool>();
            game::WeakDelegate<bool>._Delegate onEnd = ended.Add;
            BC.GameEndObserver.Subscribe(onEnd);

            RunUntil(() => BC.IsGameOver());
            BC.RecheckGameEnd(); // a buy-time dialog closing after the end does not end it again
            BattleKit.Run(0.5f);
            Assert.Equal(new[] { true }, ended);
            Assert.True(BattleKit.Match.completed);
            var stats = game::HCPlayerProfile.Instance.GetProfileComponent<game::HCPlayerProfileStatistics>();
            Assert.Equal(7, stats.ScoresForKills);
            Assert.Equal(5 * (BattleKit.Match.ID + 1), stats.ScoresForWins);

            UnityEngine.Object.Destroy(BattleKit.World.gameObject);
            Host.Frame();
            Assert.False(BC.IsInited());
            Assert.Null(game::GameWorld.GetInstance());
            GC.KeepAlive(onEnd);
        }

        // Pauses nest, and while paused the battle clock and the simulation stand still; a listener of
        // the lose alert may hold the end by pausing (the offer of more time), and once it lets go the next
        // step raises the alert again and ends the battle lost.
        [Fact]
        public void PausedBattleStandsStillAndALoseAlertCanHoldTheEnd()
        {
            Duel(conditions: goals => SceneData.Set(goals.AddComponent<game::GCTimeLimitLose>(), "timeLimit", 1f));
            var world = BattleKit.World;
            world.Pause(true);
            world.Pause(true);
            world.Pause(false);
            BattleKit.Run(2f);
            Assert.Equal(0f, world.TimeSinceLevelStart);
            Assert.Equal(100f, wall.Health);

            world.Pause(false);
            int alerts = 0;
            game::WeakDelegate._Delegate hold = () => { if (alerts++ == 0) world.Pause(true); };
            BC.GameLoseAlert.Subscribe(hold);
            RunUntil(() => alerts == 1);
            BattleKit.Run(1f);
            Assert.Equal(1, alerts);
            Assert.False(BC.IsGameOver());
            world.Pause(false);
            RunUntil(() => BC.IsGameOver());
            Assert.Equal(2, alerts);
            Assert.False(BattleKit.Match.completed);
            GC.KeepAlive(hold);
        }

        // Each step a player's fog clears within the view range of its objects; the local player's
        // fog (here on a grid that is not square) hides the enemy objects outside it and shows those inside.
        [Fact]
        public void FogHidesEnemiesOutsideTheViewRange()
        {
            Wall seen = null, hidden = null;
            BattleKit.Start(scene: () =>
            {
                turret = BattleKit.Building<Turret>(0, new Vector3(10, 0, 10));
                seen = BattleKit.Building<Wall>(1, new Vector3(10, 0, 35));
                hidden = BattleKit.Building<Wall>(1, new Vector3(60, 0, 60));
                Resources.Load<GameObject>("FogOfWar").GetComponent<game::FogOfWarControler>().fowDimensions = new Vector2(21, 11);
            });
            BattleKit.Run(0.1f);
            Assert.False(BattleKit.Me.IsPointUnderFog(seen.GetObjectPosition()));
            Assert.True(BattleKit.Me.IsPointUnderFog(hidden.GetObjectPosition()));
            Assert.True(seen.IsVisible());
            Assert.False(hidden.IsVisible());
        }

        // A card in hand (a deck's card with no description is left out) is played when its player
        // can pay: its filter picks the objects its script acts on (here the enemy turrets cease fire for 2 s),
        // the cost is paid, the card leaves the hand and enters the battle's history; short of money it is
        // refused with that reason.
        [Fact]
        public void PlayedCardPaysAndActsOnWhatItsFilterPicks()
        {
            BattleKit.Start(scene: () =>
            {
                var card = new GameObject("Blackout");
                Host.RegisterResource("CardDescriptions/Blackout", card);
                BattleKit.Card<game::FilterEnemyPlayer, game::ASCardStopEnemyTowers>(card, 30).time = 2f;
                game::CardDescriptionsController.Init();
                BattleKit.Level.RedefineDeck = true;
                BattleKit.Level.cards = new[] { new game::HCString { internalString = "Cards/Gone" }, new game::HCString { internalString = "Cards/Blackout" } };
                BattleKit.Level.StartMoney = 40;
                wall = BattleKit.Building<Wall>(0, new Vector3(10, 0, 10));
                turret = BattleKit.Building<Turret>(1, new Vector3(20, 0, 10));
            });
            var cards = BC.GetGameCardController();
            Assert.Equal(new[] { "Blackout" }, cards.GetCardsInHand(BattleKit.Me));
            RunUntil(() => wall.Health < 100);

            Assert.True(BattleKit.Me.TryUseCard("Blackout"));
            float health = wall.Health;
            Assert.Equal(10, BattleKit.Me.Money);
            Assert.Null(cards.GetCardsInHand(BattleKit.Me));
            Assert.Equal("Blackout", Assert.Single(cards.GetGameSessionHistory()).card_id);
            BattleKit.Run(1.9f);
            Assert.Equal(health, wall.Health);
            RunUntil(() => wall.Health < health);

            Assert.False(BattleKit.Me.IsCanUseCard("Blackout", out var reasons));
            Assert.Equal(new[] { game::CardUnavaliableReson.NotEnoughMoney }, reasons);
        }

        // The AI prefab the match names plays its cards for the enemy, free of cost, once their
        // activators are ready (here 1 s into the battle) at the target their selector picks.
        [Fact]
        public void AiPlaysItsCardWhenItsActivatorIsReady()
        {
            BattleKit.Start(goals =>
            {
                var ai = new GameObject("AI");
                Host.RegisterResource("AI/test", ai);
                ai.AddComponent<game::AIManager>();
                BattleKit.Card<game::FilterEnemyPlayer, game::ASCardStopEnemyTowers>(SceneData.Child(SceneData.Child(ai, "CardDescriptions"), "Blackout"), 30).time = 5f;
                var handler = SceneData.Child(SceneData.Child(ai, "CardHandlers"), "Blackout");
                handler.AddComponent<game::AICardHandler>();
                handler.AddComponent<game::AITargetSelectorDefault>();
                var after1s = SceneData.Child(handler, "after 1 s").AddComponent<game::AIActivatorTimeFromStart>();
                SceneData.Set(after1s, "useMinValue", true);
                SceneData.Set(after1s, "delayAfterLevelStartMin", 1f);
                goals.transform.parent.GetComponent<game::LevelMatch>().AISettings = new game::HCString { internalString = "AI/test" };
            }, () => turret = BattleKit.Building<Turret>(0, new Vector3(10, 0, 10)));
            var history = BC.GetGameCardController().GetGameSessionHistory();

            RunUntil(() => history.Count > 0);
            Assert.InRange(BattleKit.World.TimeSinceLevelStart, 1f, 1.05f);
            Assert.Equal("Blackout@AIRoot", history[0].card_id);
            Assert.Same(BattleKit.Enemy, history[0].OwnerPlayer);
            Assert.Equal(0, BattleKit.Enemy.Money);
            Assert.False(turret.IsFireGranted());
        }

        // A missile strike card (played at a point, as a player's aim or the AI gives it)
        // places a strike from its player's reserve, which launches its missiles one by one; each flies
        // straight to its point (LinerMotionMover) and the strike is used up after its last missile. The
        // engine stand-in's physics queries find nothing, so the blast hits nothing here.
        [Fact]
        public void MissileStrikeLaunchesItsMissilesAndIsUsedUp()
        {
            game::MissileStrike strike = null;
            BattleKit.Start(scene: () =>
            {
                StrikeCard();
            });
            Assert.True(BC.GetGameCardController().UseCard("Strike", BattleKit.Me, true, new Vector3(50, 0, 50)));
            Assert.Equal(30, BattleKit.Me.Money);
            foreach (var b in BattleKit.Me.GetBuildingsOnMap()) strike = b as game::MissileStrike ?? strike;
            Assert.NotNull(strike);

            BattleKit.Run(0.2f);
            Assert.False(strike.IsAlive());
        }

        // The missile strike card "Strike" (aimed at a point, cost 20): ActionStrike with 2 missiles of 20,
        // the strike building (one in each player's reserve, its missiles scattered 1 left and right of the
        // point) and its missile (speed 1000, blast radius 3).
        static void StrikeCard()
        {
            var preset = BattleKit.TurretConfig.transform.parent.gameObject;
            var strikeConfig = SceneData.Child(preset, "strike").AddComponent<game::ArmedObjectConfigurator>();
            SceneData.Set(strikeConfig, "maxHealth", 1f);
            strikeConfig.ReachableBattleLayers = new[] { game::Attributes.BattleLayer.Land };
            var missileConfig = SceneData.Child(preset, "missile").AddComponent<game::AreaTargetProjectileConfigurator>();
            SceneData.Set(missileConfig, "velocity", 1000f);
            SceneData.Set(missileConfig, "areaRadius", 3f);

            var missile = new GameObject("missile");
            Host.RegisterResource("Strike/missile", missile);
            SceneData.Child(missile, "trail").AddComponent<TrailRenderer>();
            SceneData.Child(missile, "rocket_tactical_FX").AddComponent<Animation>();
            SceneData.Child(missile, "DestinationMarker").AddComponent<Animation>();
            SceneData.Child(missile, "WeaponCollider").AddComponent<game::WeaponCollider>();
            var projectile = missile.AddComponent<game::MissileStrikeProjectile>();
            SceneData.Set(projectile, "projectileConfiguratorName", "missile");
            SceneData.Set(projectile, "objectEffectsPrefabName", new game::HCString());

            var building = new GameObject("strike");
            Host.RegisterResource("Strike/building", building);
            SceneData.Child(building, "WeaponCollider").AddComponent<game::WeaponCollider>();
            // The scattering grid is a prefab of its own, around the origin; the strike adds its position.
            var grid = new GameObject("grid");
            Host.RegisterResource("Strike/grid", grid);
            SceneData.Child(grid, "left").transform.localPosition = new Vector3(-1, 0, 0);
            SceneData.Child(grid, "right").transform.localPosition = new Vector3(1, 0, 0);
            var scattering = grid.AddComponent<game::ScatteringFieldWithObjectsCollection>();
            SceneData.Set(scattering, "objectsSequence", "0-1");
            var strike = building.AddComponent<game::MissileStrike>();
            strike.buildType = game::BuildingType.MissileStrike;
            SceneData.Set(strike, "buildingConfiguratorName", "strike");
            SceneData.Set(strike, "objectEffectsPrefabName", new game::HCString());
            strike.missilePrefabNames = new[] { new game::HCString { internalString = "Strike/missile" } };
            strike.shooterScattering = scattering;
            game::GameOptions.GetInstance().missileStrikePrefabName = "Strike/building";
            BattleKit.Level.BuildingCache[(int)game::BuildingType.MissileStrike] = 1;

            var card = new GameObject("Strike");
            Host.RegisterResource("CardDescriptions/Strike", card);
            var action = BattleKit.Card<game::FilterOwnerPlayer, game::ActionStrike>(card, 20, game::CardDescription.Focus.OnPoint);
            action.missilescount = 2;
            action.missiledamage = 20;
            game::CardDescriptionsController.Init();
            BattleKit.Level.RedefineDeck = true;
            BattleKit.Level.cards = new[] { new game::HCString { internalString = "Strike" } };
            BattleKit.Level.StartMoney = 50;
        }

        // A unit card played (mine) and a wave delivered (the enemy's) each make a delivery base
        // bring a heavy tank, which its spawner sends to its point across the level's hole (40 to 60 on x and z):
        // the tank's path, from the "pathfinder" replacement, goes round the hole and the tank reaches the point.
        // A point inside the hole is not reachable.
        [Fact]
        public void DeliveredUnitsGoRoundTheHoleToTheirPoints()
        {
            game::LandingBaseSpawnerObject mine = null, theirs = null;
            BattleKit.Start(waves: "<root><wave id='test_level'><timeline time='1' label='first'/>" +
                "<desc player_id='player2' delivery_object='Dock2'><flow label='first' unit='HeavyTank' count='1'/></desc></wave>" +
                "<limitations id='default_limitation'/></root>", scene: () =>
            {
                BattleKit.HeavyTank();
                mine = Spawner(0, new Vector3(20, 0, 50), "Dock1", new Vector3(80, 0, 50));
                theirs = Spawner(1, new Vector3(50, 0, 90), "Dock2", new Vector3(50, 0, 10));
                var card = new GameObject("Tank");
                Host.RegisterResource("CardDescriptions/Tank", card);
                BattleKit.Card<game::FilterOwnerPlayer, game::ASCardAddTank>(card, 10);
                game::CardDescriptionsController.Init();
                BattleKit.Level.RedefineDeck = true;
                BattleKit.Level.cards = new[] { new game::HCString { internalString = "Cards/Tank" } };
                BattleKit.Level.StartMoney = 10;
            });
            Assert.True(BattleKit.Me.TryUseCard("Tank"));
            var trail = new System.Collections.Generic.List<Vector3>();
            game::Unit Tank(game::Player p) => p.GetUnitsOnMap().Count > 0 ? p.GetUnitsOnMap()[0] : null;
            bool At(game::Player p, Vector3 point) { var t = Tank(p); if (t != null) trail.Add(t.GetObjectPosition()); return t != null && Vector3.Distance(t.GetObjectPosition(), point) < 2; }
            RunUntil(() => At(BattleKit.Me, new Vector3(80, 0, 50)) & At(BattleKit.Enemy, new Vector3(50, 0, 10)), 30f);
            Assert.DoesNotContain(trail, InHole);

            // No path leads into the hole, and the granulation that places units moves a position asked there out of it.
            var navigation = game::ZalranexNavigation.Instance.GetNavigationForLayer("Default");
            Assert.Equal(0, navigation.GetPath(0, new Vector3(80, 0, 50), new Vector3(50, 0, 50), 1f, false).Length);
            Assert.False(navigation.isInPoligon(0, new Vector3(50, 0, 50)));
            Assert.True(navigation.isInPoligon(0, new Vector3(80, 0, 50)));
            Assert.False(InHole(BC.GetWorldGranulationController().CalculatePosition(new Vector3(50, 0, 50), "Default", 1f, Tank(BattleKit.Me).gameObject)));
        }

        static bool InHole(Vector3 p) { return p.x > 40 && p.x < 60 && p.z > 40 && p.z < 60; }

        // A delivered tank's target can be cleared; a second DisableFire while one is on replaces it, and
        // when it runs out the weapons fire again.
        [Fact]
        public void TankTargetClearsAndItsWeaponsReturnAfterARepeatedDisableFire()
        {
            BattleKit.Start(waves: "<root><wave id='test_level'><timeline time='0.1' label='first'/>" +
                "<desc player_id='player2' delivery_object='Dock'><flow label='first' unit='HeavyTank' count='1'/></desc></wave>" +
                "<limitations id='default_limitation'/></root>", scene: () =>
            {
                BattleKit.HeavyTank();
                Spawner(1, new Vector3(80, 0, 80), "Dock", new Vector3(70, 0, 70));
            });
            RunUntil(() => BattleKit.Enemy.GetUnitsOnMap().Count > 0);
            var tank = BattleKit.Enemy.GetUnitsOnMap()[0];
            tank.SetTarget(null);
            Assert.Null(tank.GetTarget(-1));

            Assert.True(tank.GetWeaponControllersCount() > 0 && tank.GetWeaponController().Enabled);
            tank.TemporarilyChangeAttribute(game::AttrType.DisableFire, 0.5f, 0f, "first", game::ModificatorSpecies.Negative);
            tank.TemporarilyChangeAttribute(game::AttrType.DisableFire, 0.5f, 0f, "second", game::ModificatorSpecies.Negative);
            Assert.False(tank.GetWeaponController().Enabled);
            BattleKit.Run(0.6f);
            Assert.True(tank.GetWeaponController().Enabled);
        }

        // A delivery base of owner at position (named name, its mover bringing a heavy tank) and its spawner, whose
        // point is at point.
        static game::LandingBaseSpawnerObject Spawner(int owner, Vector3 position, string name, Vector3 point)
        {
            var dock = BattleKit.Building<game::DeliveryBaseObject>(owner, position, "turret");
            dock.name = name;
            dock.movers = new[] { SceneData.Child(dock.gameObject, "mover") };
            dock.movers[0].transform.localPosition = Vector3.zero;
            dock.movers[0].AddComponent<game::UnitMoverOnBase>().animationName = "Deliver";
            dock.acessibleUnitTypes = new[] { game::UnitType.HeavyTank };
            var spawner = BattleKit.Building<game::LandingBaseSpawnerObject>(owner, point);
            spawner.transform.Find("Root").position = point; // its children are its points, the first one is taken first
            spawner.DeliveryBase = dock;
            return spawner;
        }

        // At its timeline time the match's wave orders its units at the enemy's delivery base, whose
        // spawner then starts the delivery; a wave for a player at its unit limit is dropped.
        [Fact]
        public void WaveOrdersItsUnitsAtTheDeliveryBaseUnlessAtTheLimit()
        {
            foreach (string limit in new[] { "", "<limits player_id='player2' limit_value='0'/>" })
            {
                game::LandingBaseSpawnerObject spawner = null;
                BattleKit.Start(waves: "<root><wave id='test_level'><timeline time='1' label='first'/>" +
                    "<desc player_id='player2' delivery_object='Dock'><flow label='first' unit='HeavyTank' count='2'/></desc></wave>" +
                    "<limitations id='default_limitation'>" + limit + "</limitations></root>", scene: () =>
                {
                    BattleKit.HeavyTank();
                    spawner = Spawner(1, new Vector3(80, 0, 80), "Dock", new Vector3(70, 0, 70));
                });
                var waves = BC.GetGameWaveController();
                RunUntil(() => waves.IsWaveInProgress());
                Assert.InRange(BattleKit.World.TimeSinceLevelStart, 1f, 1.05f);
                BattleKit.Run(0.02f);
                Assert.Equal(limit != "", spawner.IsOrderFree());
            }
        }
    }
}