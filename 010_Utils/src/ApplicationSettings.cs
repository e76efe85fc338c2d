using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Global settings fixed in the static constructor. The setters are private, so a value can only be
/// changed here.
/// </summary>
public static class ApplicationSettings
{
	static ApplicationSettings()
	{
		DebugMode = false;
		prerenderCards = false;
		ShowFPS = false;
		AllowObstaclesOnUnitsInPathfinding = false;
		AllowUnitTilting = false;
		AllowRVO = false;
		EnableSounds = true;
		UseCardEffects = true;
		defaultWavesID = "test_level";
		defaultLimitationID = "default_limitation";
		limitedPlayerCards = false;
		timeProtect = true;
		// A hand holds 6 cards and a deck 12, so a full deck fills two hands.
		cardsInHand = 6;
		cardsInDeck = 12;
		// Largest number shown on a card icon.
		MaxCardNumToShow = 99;
		RecordsMaxCount = 100;
		// Seconds the health bars stay visible after damage.
		HealthDisplayTimeout = 2.0f;
		simulationOverload = 0.0f;

		// One entry per currency. Dictionary.Add throws if a currency is listed twice.
		startMoney = new Dictionary<Money.InternalType, int>();
		startMoney.Add(Money.InternalType.Credits, 0);
		startMoney.Add(Money.InternalType.Energy, 200);
		startMoney.Add(Money.InternalType.LedderAttempt, 10);
		startMoney.Add(Money.InternalType.Skulls, 0);

		// Ranges per unit type, used to change the player's units during tests.
		TestUnits = new[]
					{
						new UnitsRange(UnitType.Scout, 0, 0),
						new UnitsRange(UnitType.Buggy, 0, 20),
						new UnitsRange(UnitType.HeavyTank, 0, 10),
						new UnitsRange(UnitType.ExtraTank, 0, 5),
						new UnitsRange(UnitType.BuggyAa, 0, 20),
						new UnitsRange(UnitType.Helicopter, 0, 0),
						new UnitsRange(UnitType.Destroyer, 0, 4),
						new UnitsRange(UnitType.MissileLauncher, 0, 10),
						new UnitsRange(UnitType.SupportPlatform, 0, 0),
						new UnitsRange(UnitType.Bomber, 0, 4),
						new UnitsRange(UnitType.Artillery, 0, 10),
					};

		// Card names loaded for the test menu. Each must match a prefab name under
		// Resources/CardDescriptions, because descriptions are keyed by prefab name.
		AllCardsSetting = new[]
						  {
						  	"CardAddArty01",
							"CardAddArty02",
							"CardAddBuggy01",
							"CardAddBuggy02",
							"CardAddCredits01",
							"CardAddCredits02",
							"CardAddExtraTank01",
							"CardAddExtraTank02",
							"CardAddTank01",
							"CardAddTank02",
							"CardAreaBombing01",
							"CardAreaBombing02",
							"CardAreaMining01",
							"CardAreaMining02",
							"CardAreaNapalm01",
							"CardAreaNapalm02",
							"CardAreaRocketStrike01",
							"CardAreaRocketStrike02",
							"CardDamageAndSpeedForAll01",
							"CardDamageAndSpeedForAll02",
							"CardDamageAndSpeedForArea01",
							"CardDamageAndSpeedForArea02",
							"CardDamageForAll01",
							"CardDamageForAll02",
							"CardDamageForArea01",
							"CardDamageForArea02",
							"CardDoubleCredits01",
							"CardDoubleCredits02",
							"CardFreeNextOrder01",
							"CardFreeNextOrder02",
							"CardFreeNextPhase01",
							"CardFreeNextPhase02",
							"CardNextCardNoPhase01",
							"CardNextCardNoPhase02",
							"CardPointLaserStrike01",
							"CardPointLaserStrike02",
							"CardPointTacticalStrike01",
							"CardPointTacticalStrike02",
							"CardRegenForArea01",
							"CardRegenForArea02",
							"CardRepairTower01",
							"CardRepairTower02",
							"CardShieldForArea01",
							"CardShieldForArea02",
							"CardSpeedForAll01",
							"CardSpeedForAll02",
							"CardSpeedForArea01",
							"CardSpeedForArea02",
							"CardStopEnemyMoveForArea01",
							"CardStopEnemyMoveForArea02",
							"CardStopEnemyOrders01",
							"CardStopEnemyOrders02",
							"CardStopEnemyTowers01",
							"CardStopEnemyTowers02"
						  };
		// A material is skipped when its name contains any of these substrings. Matching is by
		// containment, so "_alpha" also covers "selector_alpha".
		UnitMaterialsIgnoreMasks = new[]
								   {
								   		"_alpha",
										"_shadow",
										"_add",
										"Anim_Test",
										"MinimapMarkerMaterial",
										"selector_alpha",
										"fx_gropund_glow_explosion",
										"scout_light_bld_FX"
								   };

		// Same containment rule for buildings. "_ir" skips any material name that contains those
		// two letters.
		BuildingMaterialsIgnoreMasks = new[]
									   {
											"_alpha",
											"_shadow",
											"_add",
											"test_hp",
											"Anim_Test",
											"in_game_hp",
											"Marker",
											"BuildingArea",
											"unit_Target_Selector",
											"FittingZoneSlash",
											"selector_alpha",
											"FittingZoneInnerRing",
											"FittingZoneOuterRing",
											"_ir"
									   };

		HiddenObjectMaterialsIgnoreMasks = new[]
										 {
												"_alpha",
												"_shadow",
												"_add",
												"test_hp"
										 };

		NavigationLayersToProcess = new[]
									{
										"Default"
									};
	}

    public static bool DebugMode { get; private set; } //игнорировать ограничения при заказе !!Включать и выключать прямо перед билдом!!
    public static bool ShowFPS { get; private set; } //отображать в углу FPS

    public static bool AllowObstaclesOnUnitsInPathfinding { get; private set; } // добавлять препятствия в навигационную сетку для юнитов
    public static bool AllowUnitTilting { get; private set; } // наклонять юнитов под углом к нормали террейна
    public static bool AllowRVO { get; private set; } // разрешение применять RVO алгоритм для регулировки пересечений юнитов

    public static bool prerenderCards { get; private set; }// предварительно создавать все карты для ускорения игры?
    public static bool EnableSounds { get; private set; }
    public static bool UseCardEffects { get; private set; } //если в этом параметре false - то карты не будут применяться(но будут тратить деньги на покупку и восстановление)
    public static UnitsRange[] TestUnits { get; private set; } //модификация текущего состава игроков (при тестах)

    public static string[] UnitMaterialsIgnoreMasks { get; private set; } //подстроки(наборы символов) которые пропускаются при поиске материала в игровом объекте(все материалы которые содержат одну из этих подстрок пропускаются)          
    public static string[] BuildingMaterialsIgnoreMasks { get; private set; } //подстроки(наборы символов) которые пропускаются при поиске материала в игровом объекте(все материалы которые содержат одну из этих подстрок пропускаются)            
	public static string[] HiddenObjectMaterialsIgnoreMasks { get; private set; } //подстроки(наборы символов) которые пропускаются при поиске материала в спрятанном здании
	public static string[] AllCardsSetting { get; private set; } // названия карт, назнаничающие какие карты будут загружены для тестового меню
    public static int cardsInHand { get; private set; } //количество карт в руке
    public static int cardsInDeck { get; private set; } //количество карт в колоде
    public static int MaxCardNumToShow { get; private set; } //максимальное отображаемое на иконке карты число
    public static float HealthDisplayTimeout { get; private set; }//таймаут, показывающий как долго будут видны полоски hp после нанесения урона

    public static string[] NavigationLayersToProcess { get; private set; }

    public static string defaultWavesID { get; private set; }  // идентификатор уровней стандартной ладдером (string id) 
    public static string defaultLimitationID { get; private set; }  //Определяет mапа Game.Data.GameLimitation.recordData.        Лимитации по умолчанию (Значения берутся из Limitations.json)
    public static bool limitedPlayerCards { get; private set; }
    public static int RecordsMaxCount { get; private set; }
    public static float simulationOverload { get; private set; }
    public static bool timeProtect { get; private set; }

	/// <summary>
	/// A public mutable field, unlike the properties above, so any code can change the starting
	/// amounts.
	/// </summary>
	public static Dictionary<Money.InternalType, int> startMoney;
}
