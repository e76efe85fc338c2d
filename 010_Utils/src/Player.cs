/*
 * Holds one side of a battle: its units and buildings on the map, pools of prebuilt inactive units
 * and buildings, materials per type tinted with the player's colour, the current selection, money,
 * fog-of-war colours and the state of a card being aimed. CreateWithDescription runs the
 * constructor, which makes empty reserve lists, and then InitWithDescription, which builds
 * materials, fills the pools, places the starting units, loads the card deck and sets the money.
 * Building, capture, target and behaviour changes are sent as lock-step commands, and take effect
 * when the matching Finish method runs. Units leave the reserve in CreateUnits and
 * CreateFromReserve and go back to it in OnUnitDeath; selection events are held back while
 * blockSelectorCount is above zero.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class Player
{
    /// <summary>
    /// The observers are created with the player and exposed only through getters, so the same
    /// instances live as long as the player; each RaiseEvent below reaches whoever is subscribed at
    /// that moment.
    /// </summary>
    private Observer phaseChangedObserver = new Observer();
    private Observer<Player> selectionChangedObserver = new Observer<Player>();
    private Observer<string> addCardObserver = new Observer<string>();
    private Observer<string> removeCardObserver = new Observer<string>();
    private Observer<string> applyCardObserver = new Observer<string>();
    private Observer<string> rejectCardObserver = new Observer<string>();
    private Observer<ObvoNexGameObject, ParamModificator.HCModDesc> unitModificatorChangedObserver = new Observer<ObvoNexGameObject, ParamModificator.HCModDesc>();
    private Observer<Player, ObvoNexGameObject> sgoDeathObserver = new Observer<Player, ObvoNexGameObject>();
    /// <summary>
    /// Nesting counter for held-back selection events. BlockSelectionNotify adds one,
    /// AllowSelectionNotify removes one and raises SelectionChangedObserver when the count returns
    /// to zero, and SelectSGO raises its own event only while the count is zero.
    /// </summary>
    private int blockSelectorCount = 0;
    private int id;
    /// <summary>
    /// Units active on the map. The same objects are also in sgoOnMap and, keyed by their id, in
    /// unitsById; OnUnitDeath removes a unit from all three.
    /// </summary>
    private List<Unit> unitsOnMap = null;
    /// <summary>
    /// Stacks of inactive, pre-instantiated units for each type. Units are taken from and pushed
    /// onto the end of each list, so the most recently returned unit is reused first.
    /// </summary>
    private Dictionary<UnitType, List<Unit>> unitsInReserve = null;
    private Dictionary<int, Unit> unitsById = null;
    /// <summary>
    /// Holds both units and buildings. Entries change only through the two SelectSGO overloads,
    /// which keep the list in step with each object's own selected flag.
    /// </summary>
    private List<ObvoNexGameObject> selectedUnits = null;
    private List<StaticGameObject> buildings = null;
    /// <summary>
    /// Everything this player owns on the map, units and buildings together.
    /// </summary>
    private List<ObvoNexGameObject> sgoOnMap = null;

    /// <summary>
    /// Buildings this player's selection code also works on although their owner may differ; they
    /// are selected only when the owner is this player or a freedom player, and reset when owned by
    /// this player or shared.
    /// </summary>
    private List<StaticGameObject> sharedBuildings = null;

    /// <summary>
    /// Pool of inactive buildings for each type, filled by CreateBuildings and
    /// ExpandBuildingReserve. A building stays in its list after it is placed; IsReserveReady
    /// decides whether it can be taken again, and ReturnBuildToReserve finds it here.
    /// </summary>
    private Dictionary<BuildingType, List<BuildingObject>> buildingsInReserve = null;
    /// <summary>
    /// One preview building per type, used while the player places a building or aims a zone card.
    /// The dictionary exists only for the local player and is null for the others.
    /// </summary>
    private Dictionary<BuildingType, BuildingObject> fittingBuilds;
    /// <summary>
    /// Buildings for each type that are not pool members, collected by ReturnBuildToReserve.
    /// TryResurect looks here first, and the selection methods select or clear them with the extra
    /// true flag.
    /// </summary>
    private Dictionary<BuildingType, List<BuildingObject>> ruinsBuildings = null;
    /// <summary>
    /// Material arrays are indexed by (int)UnitType or (int)BuildingType. Types that share a
    /// material name share one Material instance, so changing the colour in one slot changes every
    /// slot with that name.
    /// </summary>
    private Material[] materialsForUnits = null;
    private Material[] selectionMaterailForUnits = null;
    private Material forMinimapMarker = null;
    private Material[] materialsForBuildings = null;
    private Material[] materialsForGrantedCreateBuildings = null;
    private Material[] materialsForDeniedCreateBuildings = null;
    private Material[] materialsForSelectedBuildings = null;
    private Formation defaultFormation = null;
    /// <summary>
    /// This player's fog-of-war colour buffer, refreshed from its own units and buildings in
    /// Process and read by the fog queries and the card target checks.
    /// </summary>
    private Color32[] fowColors = null;
    private Color32 playerColor;
    private int controlPointCounter = 0;
    private BuildingObject fittingBuild = null;
    private bool freedomPlayer = false;
    private Material unitsSelectionMaterial = null;
    private Material buildingsSelectionMaterial = null;
    /// <summary>
    /// Kept as float so small income per step adds up; the Money property truncates it for display
    /// and for the phase cost check.
    /// </summary>
    private float money;
    private float incraseMoney;

    /// <summary>
    /// Copies of the level's cost tables taken in InitWithDescription, so later writes to the
    /// LevelOptions arrays do not reach this player.
    /// </summary>
    private int[] unitsCost;
    private int[] buildingsCost;

    private int scoresForKills = 0;

    /// <summary>
    /// How the card currently being aimed picks its target. TryUseCard and UseCard set it, and it
    /// returns to None when the card is applied or cancelled.
    /// </summary>
    public enum HEFittingCardMode
    {
        None,
        Zone,
        Point,
        Unit
    }

    /// <summary>
    /// Objects being healed; AddUnitUnderHealing keeps the list free of duplicates and OnUnitDeath
    /// removes a dead unit.
    /// </summary>
    private List<ObvoNexGameObject> unitsUnderHealing = new List<ObvoNexGameObject>();

    private AreaEffectsController areaEffects = new AreaEffectsController();

    /// <summary>
    /// Player-wide timed modifiers, among them the money multiplier and the card block; Process
    /// advances their timers on every call.
    /// </summary>
    protected ParamModificator playerParamMod = new ParamModificator();

    /// <summary>
    /// Maximum RVO speed per unit type, recorded from the template the first time the reserve for
    /// that type is expanded.
    /// </summary>
    private Dictionary<UnitType, float> unitsSpeed = new Dictionary<UnitType, float>();

    /// <summary>
    /// Rim colour written into every aim-selection material for units and buildings.
    /// </summary>
    private Color32 aimSelectionColor = new Color32(214, 47, 47, 0);

    /// <summary>
    /// Object whose model currently wears its aim-selection material; SetAimSelection restores the
    /// previous one's base material before switching.
    /// </summary>
    private ObvoNexGameObject aimSelection;

	private float pulseTime = 0.5f;

    /// <summary>
    /// Together with targetCard this is the aiming state: targetCard holds the id of the card
    /// waiting for a target and is set back to an empty string once the card is applied or
    /// cancelled.
    /// </summary>
    private HEFittingCardMode cardFittingMode = HEFittingCardMode.None;
    private string targetCard;

    /// <summary>
    /// Reset to zero whenever CreateCross places a zone preview.
    /// </summary>
    private float radiusTimer = 0;

    /// <summary>
    /// Set only through SetCardWorking and read through IsCardWorking; nothing else in this class
    /// changes it.
    /// </summary>
    private bool cardProcess = false;

    public Observer PhaseChangedObserver
    {
        get { return phaseChangedObserver; }
    }

    public Observer<Player> SelectionChangedObserver
    {
        get
        {
            return selectionChangedObserver;
        }
    }

    public Observer<string> AddCardObserver
    {
        get { return addCardObserver; }
    }

    public Observer<string> RemoveCardObserver
    {
        get { return removeCardObserver; }
    }

    public Observer<string> ApplyCardObserver
    {
        get { return applyCardObserver; }
    }

    public Observer<string> RejectCardObserver
    {
        get { return rejectCardObserver; }
    }

    public Observer<ObvoNexGameObject, ParamModificator.HCModDesc> UnitModificatorChangedObserver
    {
        get { return unitModificatorChangedObserver; }
    }

    public Observer<Player, ObvoNexGameObject> SgoDeathObserver
    {
        get { return sgoDeathObserver; }
    }

    public Color32 PlayerColor
    {
        get
        {
            return playerColor;
        }
    }

    /// <summary>
    /// Truncates toward zero: a balance of 99.6 reads as 99.
    /// </summary>
    public int Money
    {
        get
        {
            return (int)money;
        }
    }

    /// <summary>
    /// Falls back to phase 1 when no card controller exists, so callers always get a phase number.
    /// </summary>
    public int Phase
    {
        get
        {
            int result = 1;
            GameCardController controller = BattleControllers.GetGameCardController();
            if (controller != null)
            {
                result = controller.GetPhase(this);
            }
            return result;
        }
    }

    public int MaxPhase
    {
        get
        {
            return 3;
        }
    }

    public int ScoresForKills
    {
        get { return scoresForKills; }
    }

    /// <summary>
    /// Protected, so instances come from CreateWithDescription. Every value from None up to Count
    /// except None gets an empty list in both building dictionaries and in the unit reserve; the
    /// unit dictionary is replaced again in InitWithDescription.
    /// </summary>
    protected Player()
    {
        fittingBuild = null;
        unitsInReserve = new Dictionary<UnitType, List<Unit>>();
        buildingsInReserve = new Dictionary<BuildingType, List<BuildingObject>>();
        ruinsBuildings = new Dictionary<BuildingType, List<BuildingObject>>();
        // Steps through each integer value from None up to, but not including, Count.
        for (UnitType i = UnitType.None; i < UnitType.Count; i++)
        {
            if (i != UnitType.None)
            {
                List<Unit> unitsReserve = new List<Unit>();
                unitsInReserve.Add(i, unitsReserve);
            }
        }

        for (BuildingType i = BuildingType.None; i < BuildingType.Count; i++)
        {
            if (i != BuildingType.None)
            {
                List<BuildingObject> buildingReserve = new List<BuildingObject>();
                List<BuildingObject> ruinsObjects = new List<BuildingObject>();
                buildingsInReserve.Add(i, buildingReserve);
                ruinsBuildings.Add(i, ruinsObjects);

            }
        }
        blockSelectorCount = 0;

        controlPointCounter = 0;
    }

    /// <summary>
    /// Constructs and then initialises. InitWithDescription throws when a unit or building material
    /// cannot be created, and then no player is returned.
    /// </summary>
    public static Player CreateWithDescription(PlayerDescription description, LevelOptions levelOptions)
    {
        Player player = new Player();
        player.InitWithDescription(description, levelOptions);
        return player;
    }

    /// <summary>
    /// The order of steps matters. Materials must exist before CreateUnits and CreateBuildings
    /// apply them, fittingBuilds must be decided before CreateBuildings, which makes previews only
    /// when it is non-null, and the spawn point is needed to create the starting units and then to
    /// position them. Alliances are registered with the players controller for each listed ally id.
    /// </summary>
    private void InitWithDescription(PlayerDescription description, LevelOptions levelOptions)
    {
        playerParamMod.Init();
        defaultFormation = new Formation(this, FormationBehaviorFactory.CreateBehaviorSquare());
        freedomPlayer = description.FreedomPlayer;
        id = description.Id;
        playerColor = new Color32(description.Color.R, description.Color.G, description.Color.B, description.Color.A);

        int i = 0;
        unitsSelectionMaterial = description.unitsSelectionMaterial;
        buildingsSelectionMaterial = description.buildingsSelectionMaterial;



        materialsForUnits = new Material[(int)UnitType.Count];
        selectionMaterailForUnits = new Material[(int)UnitType.Count];
        Dictionary<string, int> filledMatNames = new Dictionary<string, int>();
        // Types that map to the same material name reuse the first instance. Example: if slots 2
        // and 5 both use the name "X", slot 2 fetches and tints the materials and records "X" → 2,
        // and slot 5 only copies the references from slot 2.
        for (i = 0; i < materialsForUnits.Length; i++)
        {
            // Slot i holds the material for unit type i, the index CreateUnits reads it by.
            UnitType ut = (UnitType)i;

            string matName = GameOptions.GetInstance().GetUnitMaterialName(ut);

            if (filledMatNames.ContainsKey(matName))
            {
                materialsForUnits[i] = materialsForUnits[filledMatNames[matName]];

                selectionMaterailForUnits[i] = selectionMaterailForUnits[filledMatNames[matName]];
            }
            else
            {
                // The aim-selection material is fetched by its own call and named with a
                // "_selection" suffix; it gets the rim settings as well as the player colour,
                // while the model material gets only the player colour.
                Material currentMat = MaterialController.Instance.GetMaterial(matName, true);
                Material currentMatSelection = MaterialController.Instance.GetMaterial(matName, true);

                currentMat.name = matName;
                currentMatSelection.name = matName + "_selection";

                selectionMaterailForUnits[i] = currentMatSelection;
                materialsForUnits[i] = currentMat;


                if (materialsForUnits[i] == null)
                {
                    throw new NullReferenceException("Unable to instantiate units material for player " + description.Id);
                }

                Color32 c = new Color32(description.Color.R, description.Color.G, description.Color.B, description.Color.A);
                materialsForUnits[i].SetColor("_Color", c);
                selectionMaterailForUnits[i].SetColor("_RimColor", aimSelectionColor);
                selectionMaterailForUnits[i].SetFloat("_RimPower", 1);
                selectionMaterailForUnits[i].SetColor("_Color", c);

                filledMatNames.Add(matName, i);
            }
        }

        // One minimap marker material per player, later set on all of its units and buildings. If
        // the resource cannot be loaded it stays null and no colour is set.
        forMinimapMarker = UnityEngine.Object.Instantiate(Resources.Load("MinimapMarkerMaterial", typeof(Material))) as Material;
        if (forMinimapMarker != null)
        {
            Color32 fmm = new Color32(description.Color.R, description.Color.G, description.Color.B, description.Color.A);
            forMinimapMarker.SetColor("_Color", fmm);
        }

        // The name-to-slot map is cleared so unit material names are not found in the building
        // lookup.
        filledMatNames.Clear();
        materialsForBuildings = new Material[(int)BuildingType.Count];
        materialsForGrantedCreateBuildings = new Material[(int)BuildingType.Count];
        materialsForDeniedCreateBuildings = new Material[(int)BuildingType.Count];
        materialsForSelectedBuildings = new Material[(int)BuildingType.Count];
        for (i = 0; i < materialsForBuildings.Length; i++)
        {

            string matName = GameOptions.GetInstance().GetBuildingMaterialName((BuildingType)i);

            if (filledMatNames.ContainsKey(matName))
            {
                materialsForBuildings[i] = materialsForBuildings[filledMatNames[matName]];
                materialsForGrantedCreateBuildings[i] = materialsForGrantedCreateBuildings[filledMatNames[matName]];
                materialsForDeniedCreateBuildings[i] = materialsForDeniedCreateBuildings[filledMatNames[matName]];
                materialsForSelectedBuildings[i] = materialsForSelectedBuildings[filledMatNames[matName]];
            }
            else
            {
                // A building type with no material is skipped: its four slots stay null and its
                // name is not recorded, so a later type with the same name tries the load again.
                Material currentMat = MaterialController.Instance.GetMaterial(matName, true);

                if (currentMat == null)
                {
                    continue;
                }

                currentMat.name = matName;
                materialsForBuildings[i] = currentMat;

                // The granted, denied and selected materials come from separate calls so each can
                // carry its own colour. The granted and denied tints replace the player colour;
                // the selected one keeps the player colour and adds a rim.
                materialsForGrantedCreateBuildings[i] = MaterialController.Instance.GetMaterial(matName, true);
                materialsForDeniedCreateBuildings[i] = MaterialController.Instance.GetMaterial(matName, true);
                materialsForSelectedBuildings[i] = MaterialController.Instance.GetMaterial(matName, true);

                if (materialsForBuildings[i] == null || materialsForGrantedCreateBuildings[i] == null || materialsForDeniedCreateBuildings[i] == null)
                {
                    throw new NullReferenceException("Unable to instantiate buildings material for player " + description.Id);
                }
 
                Color32 c = new Color32(description.Color.R, description.Color.G, description.Color.B, description.Color.A);
                Color32 granted = new Color32(0, 255, 128, 255);
                Color32 denied = new Color32(255, 0, 128, 255);

                materialsForBuildings[i].SetColor("_Color", c);
                materialsForGrantedCreateBuildings[i].SetColor("_Color", granted);
                materialsForDeniedCreateBuildings[i].SetColor("_Color", denied);

                materialsForSelectedBuildings[i].SetColor("_RimColor", aimSelectionColor);
                materialsForSelectedBuildings[i].SetFloat("_RimPower", 1);
                materialsForSelectedBuildings[i].SetColor("_Color", c);

                filledMatNames.Add(matName, i);
            }
        }

        // unitsInReserve is replaced here with an empty dictionary, dropping the lists made in the
        // constructor; CreateUnits and ExpandUnitReserve add a list for each type they need.
        unitsById = new Dictionary<int, Unit>();
        unitsInReserve = new Dictionary<UnitType, List<Unit>>();
        selectedUnits = new List<ObvoNexGameObject>();
        buildings = new List<StaticGameObject>();
        sharedBuildings = new List<StaticGameObject>();
        unitsOnMap = new List<Unit>();
        sgoOnMap = new List<ObvoNexGameObject>();
        // Only the local player gets a fittingBuilds dictionary; CreateBuildings skips preview
        // creation when it is null, and GetFittingBuilding reads from it.
        if (BattleControllers.GetPlayersController().IsPlayerLocal(this))
        {
            fittingBuilds = new Dictionary<BuildingType, BuildingObject>();
        }
        else
        {
            fittingBuilds = null;
        }
        fowColors = FogOfWarControler.CreateColorsArray();
        if (description.AlliesIds != null)
        {
            foreach (int alliedPlayerId in description.AlliesIds)
            {
                BattleControllers.GetPlayersController().SetAllies(id, alliedPlayerId);
            }
        }
        // The same spawn point is used after the units exist, to place them through the default
        // square formation.
        Vector3 spawnPoint = BattleControllers.GetPlayersController().GetSpawnPoint(id);
        CreateUnits(description, spawnPoint);
        CreateBuildings(levelOptions.BuildingCache);


        PositionUnits(GetUnitsOnMap(), spawnPoint);

        // Remote players pass a null deck filter; the local player passes its filtered profile
        // deck when the profile component exists.
        List<string> filteredDeck = null;

        if (BattleControllers.GetPlayersController().IsPlayerLocal(this))
        {
            HCPlayerProfileCards profileCards = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
            if (profileCards != null)
            {
                filteredDeck = profileCards.GetFilteredDeck();
            }
        }
        BattleControllers.GetGameCardController().InitPlayerDeck(this, filteredDeck);
        // Costs are copied element by element into arrays of the same length as the level's
        // tables.
        money = levelOptions.StartMoney;
        incraseMoney = levelOptions.IncrasePerSecond;

        buildingsCost = new int[levelOptions.buildingCost.Length];

        for (i = 0; i < levelOptions.buildingCost.Length; i++)
        {
            buildingsCost[i] = levelOptions.buildingCost[i];
        }

        unitsCost = new int[levelOptions.unitCost.Length];

        for (i = 0; i < levelOptions.unitCost.Length; i++)
        {
            unitsCost[i] = levelOptions.unitCost[i];
        }

        // Resets the card aiming state so the player starts with no pending card, no preview and
        // no aimed object.
        CancelUseCard();
    }

    public int GetId()
    {
        return id;
    }

    /// <summary>
    /// Returns the live list, not a copy; changes made by callers change the player's own
    /// bookkeeping.
    /// </summary>
    public List<ObvoNexGameObject> GetOwnObjectsOnMapList()
    {
        return sgoOnMap;
    }

    /// <summary>
    /// Builds a new list on each call, units first and then own buildings. Shared buildings and
    /// ruins are not included.
    /// </summary>
    public List<ObvoNexGameObject> GetOwnObjectsOnMap(bool includeUnits, bool includeBuildings)
    {
        List<ObvoNexGameObject> res = new List<ObvoNexGameObject>();

        if (includeUnits)
        {
            unitsOnMap.ForEach(p => res.Add(p));
        }

        if (includeBuildings)
        {
            buildings.ForEach(p => res.Add(p));
        }

        return res;
    }

    /// <summary>
    /// Counts only units on the map, not the reserve. Example: three units of the type on the map
    /// and four in reserve give 3.
    /// </summary>
    public int GetUnitsCountOnMap(UnitType unit_type)
    {
        int res = 0;
        foreach (Unit current_unit in unitsOnMap)
        {
            if (current_unit.UnitType == unit_type)
            {
                res = res + 1;
            }
        }

        return res;
    }

    /// <summary>
    /// Live list that OnUnitDeath changes when a unit dies.
    /// </summary>
    public List<Unit> GetUnitsOnMap()
    {
        return unitsOnMap;
    }

    public int GetUnitsOnMapCnt()
    {
        return unitsOnMap.Count;
    }

    public List<StaticGameObject> GetBuildingsOnMap()
    {
        return buildings;
    }

    public List<StaticGameObject> GetSharedBuildingsOnMap()
    {
        return sharedBuildings;
    }

    public List<ObvoNexGameObject> GetSelectedUnits()
    {
        return selectedUnits;
    }

    /// <summary>
    /// Looks the id up among living units first and then only among buildings already in the
    /// selection, so through this overload a building can be deselected but not newly selected.
    /// Non-selective objects and calls that would not change the state are ignored, and the event
    /// is raised only when no block is active.
    /// </summary>
    public void SelectSGO(int instance_id, bool selected)
    {
        ObvoNexGameObject sgo = GetUnitById(instance_id);

        if (sgo == null)
        {
            sgo = GetSelectedBuildingById(instance_id);
        }

        if (sgo != null)
        {
            if (!sgo.Selective)
            {
                return;
            }

            if (sgo.IsGOSelected() != selected)
            {
                sgo.DoSelectUnit(selected);
                if (selected)
                {
                    selectedUnits.Add(sgo);
                }
                else
                {
                    selectedUnits.Remove(sgo);
                }
                if (IsAllowSelectionNotify())
                {
                    selectionChangedObserver.RaiseEvent(this);
                }
            }
        }
    }

    /// <summary>
    /// Works on a copy because each SelectSGO call removes the object from selectedUnits, which
    /// would break enumeration of the live list. Events are held back during the loop;
    /// AllowSelectionNotify raises one when the count returns to zero and the check after it raises
    /// another in that case, while under an outer block neither fires.
    /// </summary>
    public void ResetSelection()
    {
        List<ObvoNexGameObject> oldSelection = new List<ObvoNexGameObject>(selectedUnits);
        BlockSelectionNotify();
        foreach (ObvoNexGameObject sgo in oldSelection)
        {
            SelectSGO(sgo, false);
        }
        AllowSelectionNotify();
        if (IsAllowSelectionNotify())
        {
            selectionChangedObserver.RaiseEvent(this);
        }
    }

    /// <summary>
    /// Same as the id overload but takes the object itself, so it can also select buildings and any
    /// other selective object. DoSelectUnit changes the object's own state and the list is updated
    /// to match.
    /// </summary>
    public void SelectSGO(ObvoNexGameObject sgo, bool selected)
    {
        if (sgo != null)
        {
            if (!sgo.Selective)
            {
                return;
            }

            if (sgo.IsGOSelected() != selected)
            {
                sgo.DoSelectUnit(selected);
                if (selected)
                {
                    selectedUnits.Add(sgo);
                }
                else
                {
                    selectedUnits.Remove(sgo);
                }
                if (IsAllowSelectionNotify())
                {
                    selectionChangedObserver.RaiseEvent(this);
                }
            }
        }
    }

    /// <summary>
    /// Hides the preview and detaches its control tower. The DeadObserver handler is removed first,
    /// so the tower's later death no longer calls CancelBuildFromReserve for a preview that is
    /// gone.
    /// </summary>
    public void CancelBuildFromReserve()
    {
        if (fittingBuild != null)
        {
            BuildingObject controlTowerObject = fittingBuild.GetControlTower();
            if (controlTowerObject != null)
            {
                controlTowerObject.DeadObserver.UnSubscribe(OnDestroyActualControlPoint);
            }
            fittingBuild.gameObject.SetActive(false);
            fittingBuild.SetVisible(false);
            fittingBuild.SetControlTower(null);
            fittingBuild = null;
        }
    }

    /// <summary>
    /// Virtual, so a subclass can change how a placed preview becomes a build request. The preview
    /// is hidden and released here whatever later happens to the command.
    /// </summary>
    public virtual void ApplayCreateBuilding()
    {
        if (fittingBuild != null)
        {
            BuildingObject controlTowerObject = fittingBuild.GetControlTower();
            if (controlTowerObject != null)
            {
                controlTowerObject.DeadObserver.UnSubscribe(OnDestroyActualControlPoint);
            }

            fittingBuild.gameObject.SetActive(false);
            fittingBuild.SetVisible(false);
            LockStepController lockStepController = BattleControllers.GetLockStepController();
            // Only the command is sent here. The building is really placed when the synchronised
            // move runs FinishCreateBuilding. The control tower id (-1 for none) has to be read
            // before the tower reference is cleared below.
            lockStepController.SendBattleCommand(new PlayerCreateBuildingCommand(
                lockStepController.BattleMoveNumber, GetId(), controlTowerObject != null ? controlTowerObject.GetId() : -1,
                fittingBuild.GetObjectPosition(), fittingBuild.buildType)
                );
            fittingBuild.SetControlTower(null);
            fittingBuild = null;
        }
    }

    /// <summary>
    /// Builds the building for a create command. The control tower is looked up by id among all
    /// buildings and stays null when none is found. If no pooled building of the type is ready, the
    /// pool grows by one and the lookup is tried again; null after that is only logged. Each
    /// building gets its own copy of the type's material, so a colour change on one leaves the
    /// others alone.
    /// </summary>
    public ObvoNexGameObject FinishCreateBuilding(int controlTowerId, Vector3 Destpoint, BuildingType buildType)
    {
        DebugExtension.Log(">>>>>>>>>>>>>>>>> FinishCreateBuilding");
        BuildingObject controlTowerObject = null;
        StaticGameObject controlTower = BattleControllers.GetBuildingsController().GetBuildingById(controlTowerId);
        if (controlTower)
        {
            controlTowerObject = controlTower.GetComponent<BuildingObject>();
        }

        BuildingObject building = CreateBuildFromReserve(controlTowerObject, Destpoint, buildType);

        if (building == null)
        {
            ExpandBuildingReserve(buildType, 1);
            building = CreateBuildFromReserve(controlTowerObject, Destpoint, buildType);
        }

        // TakeNewBuilding adds it to buildings and sgoOnMap and sets marker materials; the model
        // copy is set after that and is also handed over as the base for the aim selection.
        if (building != null)
        {
            TakeNewBuilding(building);
            Material modelMat = UnityEngine.Object.Instantiate<Material>(materialsForBuildings[(int)building.buildType]);
            building.SetModelMaterial(modelMat);
            building.SetMarkerMaterial(forMinimapMarker);
            building.SetSelectionMarkerMaterial(buildingsSelectionMaterial);
            building.SetAimSelectionMaterial(modelMat, materialsForSelectedBuildings[(int)building.buildType]);
            building.StartBuilding();
        }
        else
        {
            DebugExtension.LogError("FinishCreateBuilding: undefined behavior, maybe unsync ");
        }
        return building;
    }

    /// <summary>
    /// Switches the preview between the granted and denied materials according to whether it can be
    /// built where it now stands; call it after moving the preview.
    /// </summary>
    public void RecheckGrantedCreationBuild()
    {
        if (fittingBuild != null)
        {
            if (fittingBuild.IsCanBuild())
            {
                fittingBuild.SetModelMaterial(materialsForGrantedCreateBuildings[(int)fittingBuild.buildType]);
            }
            else
            {
                fittingBuild.SetModelMaterial(materialsForDeniedCreateBuildings[(int)fittingBuild.buildType]);
            }
        }
    }

    public bool IsFittingCanBuild()
    {
        bool res = false;
        if (fittingBuild != null)
        {
            res = fittingBuild.IsCanBuild();
        }
        return res;
    }

    /// <summary>
    /// Subscribed to the control tower's DeadObserver while a preview is tied to it, so losing the
    /// tower drops the preview.
    /// </summary>
    void OnDestroyActualControlPoint(ObvoNexGameObject sgo)
    {
        CancelBuildFromReserve();
    }

    /// <summary>
    /// Shows the type's prebuilt preview at the given point. Only one preview exists at a time: a
    /// second call while fittingBuild is set only logs a warning. A type with no preview leaves
    /// fittingBuild null, which callers check. It reads fittingBuilds, which exists only for the
    /// local player.
    /// </summary>
    public void GetFittingBuilding(BuildingObject ControlTower, Vector3 Destpoint, BuildingType buildType)
    {
        if (fittingBuild == null)
        {
            BuildingObject building = null;
            fittingBuilds.TryGetValue(buildType, out building);
            if (building != null)
            {
                building.gameObject.SetActive(true);
                building.Activate();
                building.SetVisible(true);
                building.SetObjectPosition(Destpoint);
                building.SetModelMaterial(materialsForGrantedCreateBuildings[(int)buildType]);
                fittingBuild = building;
                building.PrepareFitting();
                building.SetControlTower(ControlTower);

                if (ControlTower != null)
                {
                    ControlTower.DeadObserver.Subscribe(OnDestroyActualControlPoint);
                }
            }
        }
        else
        {
            DebugExtension.LogWarning("CreateBuildFromReserve alredy called");
        }
    }

    /// <summary>
    /// Takes the first pooled building that reports IsReserveReady, initialises it the first time
    /// or resets its parameters on reuse, places it and subscribes OnBuildingDestroy. The building
    /// stays in the pool list, and ExtractedFromReserve is called on it last. Returns null when no
    /// building is ready or the type has no pool.
    /// </summary>
    private BuildingObject CreateBuildFromReserve(BuildingObject ControlTower, Vector3 Destpoint, BuildingType buildType)
    {
        BuildingObject building = null;

        List<BuildingObject> buildingReserve = null;
        if (buildingsInReserve.TryGetValue(buildType, out buildingReserve))
        {
            for (int i = 0; i < buildingReserve.Count; i++)
            {
                BuildingObject currentBuild = buildingReserve[i];
                if (currentBuild != null && currentBuild.IsReserveReady())
                {
                    currentBuild.gameObject.SetActive(true);
                    if (!currentBuild.IsInitialized)
                    {
                        currentBuild.Init();
                    }
                    else
                    {
                        currentBuild.ResetParams();
                    }
                    currentBuild.Activate();
                    currentBuild.ResetDeadStatus();
                    currentBuild.SetVisible(true);
                    currentBuild.SetObjectPosition(Destpoint);
                    currentBuild.SetModelMaterial(materialsForGrantedCreateBuildings[(int)buildType]);
                    currentBuild.SetMarkerMaterial(forMinimapMarker);

                    building = currentBuild;
                    currentBuild.PrepareFitting();
                    currentBuild.SetControlTower(ControlTower);

                    currentBuild.DeadObserver.Subscribe(OnBuildingDestroy);
                    currentBuild.ExtractedFromReserve();

                    break;
                }
            }
        }

        return building;
    }

    /// <summary>
    /// A pool member is deactivated and the setup from CreateBuildFromReserve is undone. A building
    /// not found in its type's pool is added to ruinsBuildings instead. Returns true only for pool
    /// members.
    /// </summary>
    public bool ReturnBuildToReserve(BuildingObject building)
    {
        bool returned = false;
        List<BuildingObject> buildingReserve = null;

        if (buildingsInReserve.TryGetValue(building.buildType, out buildingReserve))
        {
            for (int i = 0; i < buildingReserve.Count; i++)
            {
                if (buildingReserve[i] == building)
                {
                    building.gameObject.SetActive(false);
                    building.SetVisible(false);
                    building.SetControlTower(null);
                    building.DeadObserver.UnSubscribe(OnBuildingDestroy);
                    building.ReturnToReserve();
                    returned = true;
                }
            }
        }

        if (!returned && ruinsBuildings.TryGetValue(building.buildType, out buildingReserve))
        {
            buildingReserve.Add(building);
        }

        return returned;
    }

    /// <summary>
    /// Looks among the ruins first; a ruin that agrees to TryResurect moves back into buildings and
    /// sgoOnMap. The inner break follows the Remove at once, so the changed list is not enumerated
    /// further. If no ruin revived, a dead building still in buildings is tried in place. Example:
    /// id 42 found in the ruins but refusing, and no dead building with id 42 in the list, gives
    /// false.
    /// </summary>
    public bool TryResurect(int buildingId)
    {
        bool canResurect = false;

        foreach (KeyValuePair<BuildingType, List<BuildingObject>> list_kvp in ruinsBuildings)
        {
            foreach (BuildingObject building in list_kvp.Value)
            {
                if (building.GetId() == buildingId)
                {
                    canResurect = building.TryResurect();
                    if (canResurect)
                    {
                        buildings.Add(building);
                        sgoOnMap.Add(building);
                        list_kvp.Value.Remove(building);
                        break;
                    }
                }
            }
        }

        if (!canResurect)
        {
            foreach (StaticGameObject building in buildings)
            {
                if (!building.IsAlive() && building.IsStatusIsDead() && building.GetId() == buildingId)
                {
                    canResurect = building.TryResurect();
                    break;
                }
            }
        }
        return canResurect;
    }

    /// <summary>
    /// Pops the last unit of the type's reserve, activates it, applies the type's materials,
    /// subscribes the player's handlers and registers it in unitsById, unitsOnMap and sgoOnMap.
    /// Returns null when the reserve is empty or missing; DeliverUnits expands the reserve first.
    /// unitsById.Add throws if the id is already registered.
    /// </summary>
    public Unit CreateFromReserve(Vector3 Destpoint, UnitType unitType)
    {
        Unit createdUnit = null;

        List<Unit> unitReserve = null;
        if (unitsInReserve.TryGetValue(unitType, out unitReserve) && unitReserve.Count > 0)
        {
            Unit unit = unitReserve[unitReserve.Count - 1];
            unitReserve.RemoveAt(unitReserve.Count - 1);
            unit.gameObject.SetActive(true);
            unit.Init();
            unit.DeadObserver.Subscribe(OnUnitDeath);
            unit.Activate();
            unit.SetVisible(true);
            unit.SetModelMaterial(materialsForUnits[(int)unitType]);
            unit.SetAimSelectionMaterial(materialsForUnits[(int)unitType], selectionMaterailForUnits[(int)unitType]);
            unit.SetMarkerMaterial(forMinimapMarker);
            unit.SetSelectionMarkerMaterial(unitsSelectionMaterial);
            unit.NestedActionsModifiedObserver.Subscribe(OnUnitsActionsModified);
            unit.HealthChangedObserver.Subscribe(OnUnitsHealthChanged);
            unit.BehaviorChangedObserver.Subscribe(OnUnitsBehaviorChanged);
            unit.AppliedModificatorObserver.Subscribe(OnChangeUnitModifier);
            unitsById.Add(unit.GetId(), unit);
            GameWorld.GetInstance().PlaceObject(unit.gameObject, null);
            unitsOnMap.Add(unit);
            sgoOnMap.Add(unit);
            unit.SetObjectPosition(Destpoint, true);
            createdUnit = unit;
        }

        return createdUnit;
    }

    /// <summary>
    /// Instantiates one template from the prefab, clones it count times into the type's pool as
    /// inactive, owned and hidden buildings, and then destroys the template at once so it does not
    /// stay in the scene. A type without a pool list does nothing.
    /// </summary>
    private void ExpandBuildingReserve(BuildingType buildType, int count)
    {
        BuildingObject building = null;
        List<BuildingObject> buildingReserve = null;
        if (buildingsInReserve.TryGetValue(buildType, out buildingReserve))
        {
            string prefabName = GameOptions.GetInstance().GetBuildPrefabName(buildType);

            GameObject original_game_object = UnityEngine.Object.Instantiate(Resources.Load(prefabName) as GameObject) as GameObject;

            for (int i = 0; i < count; i++)
            {
                GameObject go = UnityEngine.Object.Instantiate<GameObject>(original_game_object);
                BuildingObject currentBuild = go.GetComponent<BuildingObject>();
                currentBuild.PreInit();
                go.SetActive(false);
                GameWorld.GetInstance().PlaceObject(go, null);
                if (currentBuild != null)
                {
                    buildingReserve.Add(currentBuild);
                    currentBuild.SetOwner(this);
                    GameObjectUtils.SetVisibleRecursively(go, false);
                }
            }

            UnityEngine.Object.DestroyImmediate(original_game_object);
        }
    }

    /// <summary>
    /// Same cloning scheme as for buildings, but the reserve list is created when missing. Each
    /// clone is prepared, given its type, deactivated, placed, owned by this player, hidden and
    /// linked to its configurator.
    /// </summary>
    private void ExpandUnitReserve(UnitType unitType, int count)
    {
        List<Unit> unitReserve = null;
        if (!unitsInReserve.TryGetValue(unitType, out unitReserve))
        {
            unitReserve = new List<Unit>();
            unitsInReserve.Add(unitType, unitReserve);
        }

        int k = 0;
        Vector3 dummyPos = Vector3.zero;


        string prefabName = GameOptions.GetInstance().GetUnitPrefabName(unitType);

        GameObject original_game_object = UnityEngine.Object.Instantiate(Resources.Load(prefabName) as GameObject, Vector3.zero, Quaternion.Euler(0f, 0f, 0f)) as GameObject;

        GameObjectSplitter.splitObject(original_game_object, 100);

        for (k = 0; k < count; k++)
        {
            Vector3 pp = dummyPos;
            GameObject go = UnityEngine.Object.Instantiate(original_game_object, pp, Quaternion.Euler(0f, 0f, 0f)) as GameObject;
            Unit unit = go.GetComponent<Unit>();
            unit.PreInit();
            unit.UnitType = unitType;
            go.SetActive(false);
            GameWorld.GetInstance().PlaceObject(go, null);
            unitReserve.Add(unit);
            unit.SetOwner(this);
            unit.gameObject.SetActive(false);
            unit.SetVisible(false);
            unit.UnitConfigurator = GlobalControllers.Instance.ConfiguratorController.GetConfigurator(unit.ConfiguratorName) as UnitConfigurator;
        }

        // Example: if the type is expanded twice, only the MaxSpeed read on the first call is
        // kept; with no RVOAgent on the template, 0 is stored.
        float maxSpeed = 0;
        RVOAgent rvoAgent = original_game_object.GetComponent<RVOAgent>();
        if (rvoAgent != null)
        {
            maxSpeed = rvoAgent.MaxSpeed;
        }

        if (!unitsSpeed.ContainsKey(unitType))
        {
            unitsSpeed.Add(unitType, maxSpeed);
        }

        UnityEngine.Object.DestroyImmediate(original_game_object);
    }

    /// <summary>
    /// Each call must be paired with AllowSelectionNotify. Example: two blocks and one allow leave
    /// the count at 1 and raise nothing; the second allow brings it to 0 and raises one event.
    /// </summary>
    public void BlockSelectionNotify()
    {
        blockSelectorCount++;
    }

    /// <summary>
    /// A count below zero means more allows than blocks; it is only logged and left negative, so
    /// SelectSGO stays silent until the count is back at zero.
    /// </summary>
    public void AllowSelectionNotify()
    {
        blockSelectorCount--;
        if (blockSelectorCount == 0)
        {
            selectionChangedObserver.RaiseEvent(this);
        }
        else if (blockSelectorCount < 0)
        {
            DebugExtension.LogError("blockSelectorCount contain invalid value");
        }
    }
    private bool IsAllowSelectionNotify()
    {
        return blockSelectorCount == 0;
    }

    /// <summary>
    /// For each described type except None, the reserve is filled to MaxUnits and then
    /// StartUnitsOnMap units, capped at MaxUnits, are taken and set up as in CreateFromReserve but
    /// without a position; PositionUnits places them afterwards. Example: StartUnitsOnMap 5 with
    /// MaxUnits 3 puts 3 on the map and empties the reserve; MaxUnits 0 creates nothing and leaves
    /// an empty reserve list.
    /// </summary>
    private void CreateUnits(PlayerDescription description, Vector3 spawnPoint)
    {
        Dictionary<UnitType, UnitsRange> unitsTypes = description.Units;
        foreach (KeyValuePair<UnitType, UnitsRange> kvp in unitsTypes)
        {
            if (kvp.Key != UnitType.None)
            {
                List<Unit> unitReserve = null;
                if (!unitsInReserve.TryGetValue(kvp.Key, out unitReserve))
                {
                    unitReserve = new List<Unit>();
                    unitsInReserve.Add(kvp.Key, unitReserve);
                }

                if (kvp.Value.MaxUnits <= 0)
                {
                    continue;
                }

                ExpandUnitReserve(kvp.Key, kvp.Value.MaxUnits);


                int j = 0;
                int k = kvp.Value.StartUnitsOnMap;

                if (k > kvp.Value.MaxUnits)
                {
                    k = kvp.Value.MaxUnits;
                }

                for (j = 0; j < k; j++)
                {
                    Unit unit = unitReserve[unitReserve.Count - 1];
                    unitReserve.RemoveAt(unitReserve.Count - 1);
                    unit.gameObject.SetActive(true);
                    unit.Init();
                    unit.DeadObserver.Subscribe(OnUnitDeath);
                    unit.Activate();
                    unit.SetVisible(true);
                    unit.SetModelMaterial(materialsForUnits[(int)kvp.Key]);
                    unit.SetAimSelectionMaterial(materialsForUnits[(int)kvp.Key], selectionMaterailForUnits[(int)kvp.Key]);
                    unit.SetMarkerMaterial(forMinimapMarker);
                    unit.SetSelectionMarkerMaterial(unitsSelectionMaterial);
                    unit.NestedActionsModifiedObserver.Subscribe(OnUnitsActionsModified);
                    unit.HealthChangedObserver.Subscribe(OnUnitsHealthChanged);
                    unit.BehaviorChangedObserver.Subscribe(OnUnitsBehaviorChanged);
                    unit.AppliedModificatorObserver.Subscribe(OnChangeUnitModifier);
                    unitsById.Add(unit.GetId(), unit);
                    GameWorld.GetInstance().PlaceObject(unit.gameObject, null);
                    unitsOnMap.Add(unit);
                    sgoOnMap.Add(unit);
                }
            }
        }
    }

    /// <summary>
    /// counts is indexed by (int)BuildingType before the None check, so it needs an entry for every
    /// type in the pool dictionary. For each type with a positive count the pool gets that many
    /// inactive clones, and one more clone becomes the type's preview when fittingBuilds exists.
    /// Types with a zero count get no preview, so GetFittingBuilding cannot show them.
    /// </summary>
    private void CreateBuildings(int[] counts)
    {
        foreach (KeyValuePair<BuildingType, List<BuildingObject>> kvp in buildingsInReserve)
        {
            int count = counts[(int)kvp.Key];
            if (kvp.Key != BuildingType.None && count > 0)
            {

                string prefabName = GameOptions.GetInstance().GetBuildPrefabName(kvp.Key);

                GameObject original_game_object = UnityEngine.Object.Instantiate(Resources.Load(prefabName) as GameObject) as GameObject;

                for (int i = 0; i < count; i++)
                {
                    List<BuildingObject> buildingReserve = null;
                    buildingsInReserve.TryGetValue(kvp.Key, out buildingReserve);

                    GameObject go = UnityEngine.Object.Instantiate<GameObject>(original_game_object);
                    BuildingObject currentBuild = go.GetComponent<BuildingObject>();
                    currentBuild.PreInit();
                    go.SetActive(false);
                    GameWorld.GetInstance().PlaceObject(go, null);
                    if (currentBuild != null)
                    {
                        buildingReserve.Add(currentBuild);
                        currentBuild.SetOwner(this);
                        GameObjectUtils.SetVisibleRecursively(go, false);
                    }
                }


                // The preview is cloned from the same template before the template is destroyed
                // below.
                if (fittingBuilds != null)
                {
                    GameObject builds = UnityEngine.Object.Instantiate<GameObject>(original_game_object);
                    if (builds != null)
                    {
                        BuildingObject building = builds.GetComponent<BuildingObject>();
                        if (building != null)
                        {
                            building.SetOwner(this);
                            building.Init();
                            building.Activate();
                            building.SetVisible(false);
                            building.SetModelMaterial(materialsForGrantedCreateBuildings[(int)kvp.Key]);
                            building.SetMarkerMaterial(forMinimapMarker);
                            building.PrepareFitting();
                            builds.SetActive(false);
                            // The tag and the Fitting layer set the preview apart from real
                            // buildings in tag and layer queries.
                            builds.tag = "FittingBuilding";
                            builds.layer = LayerMask.NameToLayer("Fitting");
                            fittingBuilds[kvp.Key] = building;
                        }
                    }
                }
                // DestroyImmediate removes the template at once rather than at the end of the
                // frame.
                UnityEngine.Object.DestroyImmediate(original_game_object);
            }
        }
    }

    /// <summary>
    /// Events are held back for the whole pass and raised once at the end. Selecting affects only
    /// units; deselecting also clears own buildings, shared buildings owned by this player when it
    /// is not a freedom player, and every ruin.
    /// </summary>
    public void SelectAllUnits(bool select)
    {
        BlockSelectionNotify();
        foreach (Unit unit in GetUnitsOnMap())
        {
            unit.SelectUnit(select, null);
        }

        if (!select)
        {
            foreach (StaticGameObject bulding in GetBuildingsOnMap())
            {
                if (bulding.IsGOSelected())
                {
                    bulding.SelectUnit(false, null);
                }
            }

            foreach (StaticGameObject sharedBuilding in GetSharedBuildingsOnMap())
            {
                if (sharedBuilding.GetOwner() == this && !IsFreedomPlayer())
                {
                    sharedBuilding.SelectUnit(false, this);
                }
            }

            foreach (KeyValuePair<BuildingType, List<BuildingObject>> list_kvp in ruinsBuildings)
            {
                foreach (BuildingObject building in list_kvp.Value)
                {
                    building.SelectUnit(false, this, true);
                }
            }
        }
        AllowSelectionNotify();
    }

    /// <summary>
    /// A hit outside the Units layer selects nothing. A hit unit is selected; otherwise own
    /// buildings are scanned, selecting the hit one and clearing the rest, then ruins when
    /// requested, then shared buildings, where each one owned by this player or by a freedom player
    /// is selected. When nothing is found, building selection is reset. Unit selection is not
    /// cleared here.
    /// </summary>
    public bool SelectUnitByPoint(Vector2 point, bool include_destroyed_buildings)
    {
        bool found = false;
        int lm_unit = LayerMask.NameToLayer("Units");

        ObvoNexGameObject hitObj = BattleControllers.GetSelectionController().TestPoint(point);

        if (hitObj != null && hitObj.gameObject.layer == lm_unit)
        {
            foreach (Unit unit in GetUnitsOnMap())
            {
                // The found check keeps the first match selected and stops further ones.
                if (unit == hitObj && !found)
                {
                    unit.SelectUnit(true, null);
                    found = true;
                }
            }


            if (!found)
            {
                foreach (StaticGameObject bulding in GetBuildingsOnMap())
                {
                    if (bulding == hitObj && !found)
                    {
                        bulding.SelectUnit(true, this);
                        found = true;
                    }
                    else
                    {
                        bulding.SelectUnit(false, this);
                    }
                }


                if (!found && include_destroyed_buildings)
                {
                    foreach (KeyValuePair<BuildingType, List<BuildingObject>> list_kvp in ruinsBuildings)
                    {
                        foreach (BuildingObject building in list_kvp.Value)
                        {
                            if (building == hitObj && !found)
                            {
                                building.SelectUnit(true, this, true);
                                found = true;
                            }
                            else
                            {
                                building.SelectUnit(false, this, true);
                            }
                        }
                    }
                }

                if (!found)
                {
                    foreach (StaticGameObject bulding in GetSharedBuildingsOnMap())
                    {
                        Player buildingOwner = bulding.GetOwner();
                        if (buildingOwner == this || buildingOwner.IsFreedomPlayer())
                        {
                            bulding.SelectUnit(true, this);
                            found = true;
                        }
                    }
                }
            }
        }

        if (!found)
        {
            ResetBuildingSelection();
        }

        return found;
    }

    /// <summary>
    /// Clears own buildings and the shared buildings this player owns or that are shared; units
    /// keep their selection.
    /// </summary>
    private void ResetBuildingSelection()
    {
        foreach (StaticGameObject bulding in GetBuildingsOnMap())
        {
            bulding.SelectUnit(false, null);
        }

        foreach (StaticGameObject sharedBuilding in GetSharedBuildingsOnMap())
        {
            Player buildingOwner = sharedBuilding.GetOwner();
            if (buildingOwner == this || sharedBuilding.IsSharedOwnership())
            {
                sharedBuilding.SelectUnit(false, this);
            }
        }
    }

    /// <summary>
    /// Toggles only a unit of this player under the point; buildings and other players' units are
    /// ignored.
    /// </summary>
    public bool InvertSelectionOnPoint(Vector2 point)
    {
        bool found = false;
        int lm_unit = LayerMask.NameToLayer("Units");

        ObvoNexGameObject hitObj = BattleControllers.GetSelectionController().TestPoint(point);

        if (hitObj != null && hitObj.gameObject.layer == lm_unit)
        {
            foreach (Unit unit in GetUnitsOnMap())
            {
                if (unit == hitObj)
                {
                    unit.SelectUnit(!unit.IsGOSelected(), null);
                    found = true;
                    break;
                }
            }
        }

        return found;
    }

    /// <summary>
    /// Returns the hit object only when its owner has this player's id and it lies on the named
    /// layer; otherwise null.
    /// </summary>
    public ObvoNexGameObject GetSimpleGameObjectByPoint(Vector2 point, string LayerName)
    {
        ObvoNexGameObject obj = null;
        ObvoNexGameObject hitObj = BattleControllers.GetSelectionController().TestPoint(point);

        if (hitObj != null)
        {
            int layer = LayerMask.NameToLayer(LayerName);
            Player owner = hitObj.GetOwner();

            if (owner.GetId() == GetId() && hitObj.gameObject.layer == layer)
            {
                obj = hitObj;
            }
        }

        return obj;
    }

    /// <summary>
    /// Keeps only the previously selected units whose runtime class matches the hit unit. Example:
    /// selected units of classes A, A and B, tap on an A unit: both A units stay selected and the B
    /// unit is cleared; the tapped unit itself is selected only if it was already in the selection.
    /// If the hit object is not a Unit, every unit ends up cleared.
    /// </summary>
    public bool ReselectByTargetType(Vector2 point)
    {
        bool found = false;

        BlockSelectionNotify();

        List<Unit> units = new List<Unit>();

        string objtype = string.Empty;

        List<Unit> uom = GetUnitsOnMap();

        ObvoNexGameObject hitObj = BattleControllers.GetSelectionController().TestPoint(point);

        LayerMask lm_unit = LayerMask.NameToLayer("Units");

        if (hitObj != null && hitObj.gameObject.layer == lm_unit)
        {
            foreach (Unit unit in uom)
            {
                if (unit.IsGOSelected())
                {
                    units.Add(unit);
                    unit.SelectUnit(false, null);
                }
            }

            if (hitObj as Unit != null)
            {
                objtype = hitObj.GetType().ToString();
                found = true;
            }

            if (objtype.Length > 0)
            {
                foreach (Unit unit in units)
                {
                    if (unit.GetType().ToString() == objtype)
                    {
                        unit.SelectUnit(true, null);
                    }
                }
            }
        }

        AllowSelectionNotify();

        return found;
    }

    /// <summary>
    /// Units and shared buildings are left as they are.
    /// </summary>
    public void UnselectAllBuildings()
    {
        foreach (StaticGameObject bulding in GetBuildingsOnMap())
        {
            if (bulding.IsGOSelected())
            {
                bulding.SelectUnit(false, null);
            }
        }
    }

    /// <summary>
    /// Units come first: if any unit passes the selector, buildings are reset; otherwise only the
    /// first matching building is selected and all others cleared. Events are held back and raised
    /// once at the end.
    /// </summary>
    public bool SelectUnitsBySelector(UnitsSelector selector)
    {
        bool res = false;

        BlockSelectionNotify();

        foreach (Unit unit in GetUnitsOnMap())
        {
            if (selector.UnitCanBeSelected(unit))
            {
                unit.SelectUnit(true, null);
                res = true;
            }
            else
            {
                unit.SelectUnit(false, null);
            }
        }

        if (!res)
        {
            foreach (StaticGameObject building in GetBuildingsOnMap())
            {
                if (selector.UnitCanBeSelected(building) && !res)
                {
                    building.SelectUnit(true, null);
                    res = true;
                }
                else
                {
                    building.SelectUnit(false, null);
                }
            }
        }
        else
        {
            ResetBuildingSelection();
        }


        AllowSelectionNotify();

        return res;
    }

    /// <summary>
    /// Builds group → action name → actions. Example: two objects that each have an action named
    /// "Move" in group "G" give dict["G"]["Move"] with two entries.
    /// </summary>
    private void PopulateGroupDictionary(Dictionary<string, Dictionary<string, List<Action>>> dict, ObvoNexGameObject obj)
    {
        HashSet<string> unitActionsIds = obj.GetActionsIDs();
        foreach (string actionId in unitActionsIds)
        {
            Action a = obj.GetActionByID(actionId);
            if (!dict.ContainsKey(a.Group))
            {
                dict.Add(a.Group, new Dictionary<string, List<Action>>());
            }

            Dictionary<string, List<Action>> actionDict = dict[a.Group];
            if (!actionDict.ContainsKey(a.Name))
            {
                actionDict.Add(a.Name, new List<Action>());
            }
            List<Action> actions = actionDict[a.Name];
            actions.Add(a);
        }
    }

    /// <summary>
    /// Selected objects are merged by ActionsGroups.Populate; if they yield nothing, selected own
    /// buildings are added instead. selectedUnits can already hold buildings, so a selected
    /// building may be taken in the first pass.
    /// </summary>
    public ActionsGroups GetGroupedCompatibleActions()
    {
        ActionsGroups res = new ActionsGroups();

        List<ObvoNexGameObject> units = GetSelectedUnits();

        foreach (ObvoNexGameObject unit in units)
        {
            res.Populate(unit);
        }

        if (res.Count == 0)
        {
            foreach (StaticGameObject currentBulding in buildings)
            {
                if (currentBulding.IsGOSelected())
                {
                    res.Populate(currentBulding);
                }
            }
        }

        return res;
    }

    public void MoveUnit(int instanceId, Vector3 destPoint)
    {
        Unit unit = GetUnitById(instanceId);
        unit.MoveUnit(destPoint);
    }

    /// <summary>
    /// Unity's null check skips ids that no longer map to a unit.
    /// </summary>
    public void FinishMoveUnit(int instanceId, Vector3 destPoint)
    {
        Unit unit = GetUnitById(instanceId);
        if (unit)
        {
            unit.DoMoveUnit(destPoint);
        }
    }
    
    /// <summary>
    /// The shared default formation is emptied first, so each call moves only the listed units.
    /// Each ArrayList entry must be a boxed int.
    /// </summary>
    public void MoveUnits(System.Collections.ArrayList instanceIds, Vector3 destPoint)
    {
        defaultFormation.RemoveAllUnits();
        foreach (int id in instanceIds)
        {
            Unit unit = GetUnitById(id);
            defaultFormation.AddUnit(unit);
        }
        defaultFormation.MoveToDestination(destPoint);
    }

    /// <summary>
    /// Entries that are not units, such as selected buildings, are skipped.
    /// </summary>
    public void MoveUnits(List<ObvoNexGameObject> units, Vector3 destPoint)
    {
        defaultFormation.RemoveAllUnits();
        foreach (ObvoNexGameObject sgo in units)
        {
            Unit unit = sgo as Unit;
            if (unit != null)
            {
                defaultFormation.AddUnit(unit);
            }
        }
        defaultFormation.MoveToDestination(destPoint);
    }

    /// <summary>
    /// Places the units rather than moving them. The foreach casts each element to Unit, so any
    /// other element type throws InvalidCastException.
    /// </summary>
    public void PositionUnits(System.Collections.IEnumerable units, Vector3 destPoint)
    {
        defaultFormation.RemoveAllUnits();
        foreach (Unit unit in units)
        {
            defaultFormation.AddUnit(unit);
        }
        defaultFormation.PositionToDestination(destPoint);
    }

    /// <summary>
    /// For each requested type the reserve grows by one when empty, and then one unit is taken at
    /// the origin; all taken units go to the building's BornUnit together. Example: two of one type
    /// with one in reserve: the first is taken directly, the second after an expansion by one.
    /// </summary>
    public void DeliverUnits(int buildingId, List<UnitType> unitsType)
    {
        List<Unit> units = new List<Unit>();
        foreach (StaticGameObject building in buildings)
        {
            if (building.GetId() == buildingId)
            {
                foreach (UnitType unitType in unitsType)
                {
                    if (GetReserveCount(unitType) <= 0)
                    {
                        DebugExtension.LogWarning("Expansion units reserve!");
                        ExpandUnitReserve(unitType, 1);
                    }

                    if (GetReserveCount(unitType) > 0)
                    {
                        Unit unit = CreateFromReserve(Vector3.zero, unitType);
                        if (unit != null)
                        {
                            units.Add(unit);
                        }
                        else
                        {
                            DebugExtension.Log("Something is wrong...");
                        }
                    }
                    else
                    {
                        DebugExtension.LogWarning("Unit reserve is reached!");
                    }
                }
                building.BornUnit(units);
            }
        }
    }

    public void StartFireWithUnit(ObvoNexGameObject unit, WeaponController _actualWeapon)
    {
        unit.DoStartFire(_actualWeapon);
    }

    public void StopFireWithUnit(ObvoNexGameObject unit, WeaponController _actualWeapon)
    {
        unit.DoStopFire(_actualWeapon);
    }

    /// <summary>
    /// Deselects first so the selection list and event reflect the loss. The unit goes back to its
    /// type's reserve, is dropped from unitsById, loses every handler subscribed on creation, is
    /// reported to the lock-step controller as killed, is deactivated and deinitialised, and leaves
    /// unitsOnMap and sgoOnMap.
    /// </summary>
    private void OnUnitDeath(ObvoNexGameObject sgo)
    {
        if (sgo.IsGOSelected())
        {
            SelectSGO(sgo, false);
        }
       
        // Runs backwards so RemoveAt does not shift an entry that has not been checked yet.
        for (int i = unitsOnMap.Count - 1; i >= 0; i--)
        {
            if (unitsOnMap[i] != null && unitsOnMap[i] == sgo)
            {
                // Raised while the unit is still in the lists and its id still registered, so
                // listeners can still look it up.
                SgoDeathObserver.RaiseEvent(this, sgo);

                List<Unit> unitReserve = null;
                if (unitsInReserve.TryGetValue(unitsOnMap[i].UnitType, out unitReserve))
                {
                    unitReserve.Add(unitsOnMap[i]);
                }

                Unit unit = sgo as Unit;

                if (unitsById.ContainsKey(unit.GetId()))
                {
                    unitsById.Remove(unit.GetId());
                }
                else
                {
                    DebugExtension.LogError("unitsById.ContainsKey(byunit.GetId()) " + unit.GetId());
                }

                
                unitsOnMap[i].DeadObserver.UnSubscribe(OnUnitDeath);
                unitsOnMap[i].NestedActionsModifiedObserver.UnSubscribe(OnUnitsActionsModified);
                unitsOnMap[i].HealthChangedObserver.UnSubscribe(OnUnitsHealthChanged);
                unitsOnMap[i].BehaviorChangedObserver.UnSubscribe(OnUnitsBehaviorChanged);
                unitsOnMap[i].AppliedModificatorObserver.UnSubscribe(OnChangeUnitModifier);
                SelectSGO(unitsOnMap[i].GetId(), false);
                BattleControllers.GetLockStepController().StoreKilledUnit(unitsOnMap[i].UnitType);
                unitsOnMap[i].gameObject.SetActive(false);
                unitsOnMap[i].Deinit();
                sgoOnMap.Remove(unitsOnMap[i]);
                unitsOnMap.RemoveAt(i); 
            }
        }
        RemoveUnitUnderHealing(sgo);
    }

    /// <summary>
    /// Only deselects and notifies; removal from buildings and sgoOnMap is left to LostBuilding.
    /// </summary>
    public void OnBuildingDestroy(ObvoNexGameObject sgo)
    {
        if (sgo.IsGOSelected())
        {
            SelectSGO(sgo, false);
        }

        SgoDeathObserver.RaiseEvent(this, sgo);
    }

    /// <summary>
    /// Searches only the selection, so unselected buildings are not found. With several matches the
    /// last wins, and a unit with the id gives null through the cast.
    /// </summary>
    public StaticGameObject GetSelectedBuildingById(int id)
    {
        StaticGameObject res = null;
        foreach (ObvoNexGameObject sgo in selectedUnits)
        {
            if (sgo.GetId() == id)
            {
                res = sgo as StaticGameObject;
            }
        }
        return res;
    }

    /// <summary>
    /// Linear search; the last building with the id is returned, null if none.
    /// </summary>
    public StaticGameObject GetBuildingById(int id)
    {
        StaticGameObject res = null;
        foreach (StaticGameObject sgo in buildings)
        {
            if (sgo.GetId() == id)
            {
                res = sgo;
            }
        }
        return res;
    }

    public Unit GetUnitById(int id)
    {
        Unit unit = null;
        unitsById.TryGetValue(id, out unit);
        return unit;
    }

    public ObvoNexGameObject GetSimpleGameObjectByid(int id)
    {
        ObvoNexGameObject obj = null;
        
        return obj;
    }

    /// <summary>
    /// Objects not affected by fog are never reported as hidden.
    /// </summary>
    public bool IsGameObjectUnderFog(ObvoNexGameObject sgo)
    {
        return sgo.IsAffectedByFogOfWar && FogOfWarControler.IsUnitUnderFog(fowColors, sgo);
    }

    public bool IsPointUnderFog(Vector3 point)
    {
        return FogOfWarControler.IsPointUnderFog(fowColors, point);
    }

    public Color32[] GetFogColors()
    {
        return fowColors;
    }

    public void SetFogColors(Color32[] colors)
    {
        fowColors = colors;
    }

    public bool IsFreedomPlayer()
    {
        return freedomPlayer;
    }

    /// <summary>
    /// Compares the int bill with the float balance. Example: a balance of 99.6 refuses a bill of
    /// 100 and accepts 99, leaving 0.6. A refused bill leaves the balance unchanged.
    /// </summary>
    public bool Pay(int bill)
    {
        bool cash = false;
        if (bill <= money)
        {
            cash = true;
            money -= bill;
        }

        return cash;
    }

    public bool CanPay(int bill)
    {
        bool cash = false;
        if (bill <= money)
        {
            cash = true;
        }

        return cash;
    }

    /// <summary>
    /// Scaled by the current money multiplier. Example: 100 with a multiplier of 1.5 adds 150.
    /// </summary>
    public void AddMoney(int addMoney)
    {
        float currentModificator = GetMoneyModificator();
        money += addMoney * currentModificator;
    }

    /// <summary>
    /// Adds income for one step of Time.fixedDeltaTime. Example: income 2 per second, step 0.02 and
    /// multiplier 1.5 add 0.06. Fog is then rebuilt from own units and own buildings, and the
    /// modifier timers advance.
    /// </summary>
    public void Process()
    {
        float currentModificator = GetMoneyModificator();
        money += (Time.fixedDeltaTime) * incraseMoney * currentModificator;

        FogOfWarControler.UpdateFogColors(fowColors, unitsOnMap);
        FogOfWarControler.UpdateFogColors(fowColors, buildings);

        playerParamMod.FixedUpdate(Time.fixedDeltaTime);
    }

    /// <summary>
    /// The scaled bounty is truncated before it is added. Example: bounty 15 with multiplier 1.5
    /// gives 22.5, added as 22. Kill scores are not scaled.
    /// </summary>
    public void EnemyObjectDestroy(ObvoNexGameObject sgo)
    {
        float currentModificator = GetMoneyModificator();
        money += (int)(sgo.Bounty * currentModificator);
        scoresForKills += sgo.ScoresForKill;
    }

    /// <summary>
    /// Only objects that are still alive are checked.
    /// </summary>
    public void CheckDeath()
    {
        for (int i = 0; i < unitsOnMap.Count; i++)
        {
            if (unitsOnMap[i] != null && unitsOnMap[i].IsAlive())
            {
                unitsOnMap[i].CheckDeath();
            }
        }

        for (int i = 0; i < buildings.Count; i++)
        {
            if (buildings[i] != null && buildings[i].IsAlive())
            {
                buildings[i].CheckDeath();
            }
        }
    }


    /// <summary>
    /// Only removes the building from this player's lists; the object itself is left as it is.
    /// </summary>
    public void LostBuilding(StaticGameObject sgo)
    {
        buildings.Remove(sgo);
        sgoOnMap.Remove(sgo);
    }

    /// <summary>
    /// Sends the capture as a command; FinishCaptureNewBuilding carries out the takeover through
    /// the buildings controller.
    /// </summary>
    public void CaptureNewBuilding(StaticGameObject sgo)
    {
        LockStepController lockStepController = BattleControllers.GetLockStepController();
        lockStepController.SendBattleCommand(new PlayerCaptureBuildingCommand(
            lockStepController.BattleMoveNumber, GetId(), sgo.GetId()
            ));
    }

    public void FinishCaptureNewBuilding(int buildingId)
    {
        BuildingsController buildingController = BattleControllers.GetBuildingsController();
        StaticGameObject building = buildingController.GetBuildingById(buildingId);
        buildingController.TakeBuilding(this, building, false);
    }

    /// <summary>
    /// Adds to both lists; BuildingObject instances also get shading setup and this player's
    /// selection and minimap materials.
    /// </summary>
    public void TakeNewBuilding(StaticGameObject sgo)
    {
        buildings.Add(sgo);
        sgoOnMap.Add(sgo);
        BuildingObject buildingObject = sgo as BuildingObject;

        if (buildingObject != null)
        {
            DynamicShadingConfgurator.ConfigureObject(buildingObject);
            buildingObject.SetSelectionMarkerMaterial(buildingsSelectionMaterial);
            buildingObject.SetMarkerMaterial(forMinimapMarker);
        }
    }

    /// <summary>
    /// Shared buildings are not added to buildings or sgoOnMap.
    /// </summary>
    public void AddSharedBuilding(StaticGameObject sgo)
    {
        sharedBuildings.Add(sgo);
    }

    /// <summary>
    /// Types out of range give null, as do types whose material could not be loaded.
    /// </summary>
    public Material GetMaterialByBuildingId(BuildingType build_type)
    {
        Material mat = null;

        if ((int)build_type < (int)BuildingType.Count && (int)build_type > -1)
        {
            mat = materialsForBuildings[(int)build_type];
        }

        return mat;
    }

    public Material GetAimSelectionMaterialByBuildingId(BuildingType build_type)
    {
        Material mat = null;

        if ((int)build_type < (int)BuildingType.Count && (int)build_type > -1)
        {
            mat = materialsForSelectedBuildings[(int)build_type];
        }

        return mat;
    }

    /// <summary>
    /// 0 when the type has no reserve list.
    /// </summary>
    public int GetReserveCount(UnitType unitType)
    {
        int result = 0;
        List<Unit> unitReserve = null;
        if (unitsInReserve.TryGetValue(unitType, out unitReserve))
        {
            result = unitReserve.Count;
        }
        return result;
    }

    /// <summary>
    /// These handlers are subscribed to each unit and removed on its death; their bodies are empty.
    /// </summary>
    void OnUnitsActionsModified(Action action)
    {
    }

    void OnUnitsHealthChanged(ObvoNexGameObject obj)
    {
    }

    void OnUnitsBehaviorChanged(ObvoNexGameObject obj)
    {
    }

    /// <summary>
    /// Returns a new list on each call, so callers may change it.
    /// </summary>
    public List<BuildingType> GetAvailableForCreationBuildings()
    {
        return new List<BuildingType>()
        {
            BuildingType.LandBase,
            BuildingType.AirBase,
            BuildingType.Turret,
            BuildingType.AirTurret,
            BuildingType.CombinedTurret
        };
    }

    public bool IsTryingCreateBuilding()
    {
        bool res = fittingBuild != null;
        return res;
    }

    public BuildingObject GetFittingBuild()
    {
        return fittingBuild;
    }

    /// <summary>
    /// No command is sent for a null or allied target. The target is sent as owner id, object id
    /// and whether it is a BuildingObject, which FinishSetTargetForUnit uses to find it again.
    /// </summary>
    public void SetTargetForUnit(Unit unit, ObvoNexGameObject target)
    {
        if (target == null)
        {
            return;
        }

        if (BattleControllers.GetPlayersController().AreAllies(target.GetOwner().GetId(), GetId()))
        {
            return;
        }

        bool isBuilding = target as BuildingObject != null;
        LockStepController lockStepController = BattleControllers.GetLockStepController();
        lockStepController.SendBattleCommand(new UnitSetTargetCommand(
            lockStepController.BattleMoveNumber, GetId(), unit.GetId(), target.GetOwner().GetId(), target.GetId(), isBuilding)
            );
    }

    /// <summary>
    /// Turns the ids back into objects: a building target is looked up among the owner's buildings,
    /// a unit among its units.
    /// </summary>
    public void FinishSetTargetForUnit(int unitId, int targetPlayerId, int targetId, bool targetIsBuilding)
    {
        Unit unit = GetUnitById(unitId);
        Player targetPlayer = BattleControllers.GetPlayersController().GetPlayerById(targetPlayerId);
        ObvoNexGameObject target;
        if (targetIsBuilding)
        {
            target = targetPlayer.GetBuildingById(targetId);
        }
        else
        {
            target = targetPlayer.GetUnitById(targetId);
        }
        unit.SetTarget(target, false);
    }

    public void SetBehaviorTypeForUnit(Unit unit, string value)
    {
        LockStepController lockStepController = BattleControllers.GetLockStepController();
        lockStepController.SendBattleCommand(new UnitSetBehaviorCommand(
            lockStepController.BattleMoveNumber, GetId(), unit.GetId(), value)
            );
    }

    public void FinishSetBehaviorTypeForUnit(int unitId, string value)
    {
        Unit unit = GetUnitById(unitId);
        unit.SetBehaviorType(value);
    }

    /// <summary>
    /// Adds cntr to the running total; a negative value lowers it.
    /// </summary>
    public void TakeControlPoints(int cntr)
    {
        controlPointCounter += cntr;
    }

    public int GetControlPoints()
    {
        return controlPointCounter;
    }

    public void AddUnitUnderHealing(ObvoNexGameObject obj)
    {
        if (!IsUnitUnderHealing(obj))
        {
            unitsUnderHealing.Add(obj);
        }
    }

    public void RemoveUnitUnderHealing(ObvoNexGameObject obj)
    {
        if (IsUnitUnderHealing(obj))
        {
            unitsUnderHealing.Remove(obj);
        }
    }

    public bool IsUnitUnderHealing(ObvoNexGameObject obj)
    {
        return unitsUnderHealing.Contains(obj);
    }

    public AreaEffectsParentObject CreateAreaEffectsObject()
    {
        return areaEffects.GetObject();
    }

    /// <summary>
    /// Keeps only history entries whose owner is this player, in history order.
    /// </summary>
    public List<string> GetAppliedCards()
    {
        List<string> result = new List<string>();
        List<GameCardController.HCCardHistory> history = BattleControllers.GetGameCardController().GetGameSessionHistory();
        foreach (GameCardController.HCCardHistory item in history)
        {
            if (item.OwnerPlayer == this)
            {
                result.Add(item.card_id);
            }
        }
        return result;
    }

    public bool CanApplyCards()
    {
        return true;
    }

    public void TemporarilyChangeAttribute(AttrType attribute, float time, float value, string card_id, ModificatorSpecies spec)
    {
        playerParamMod.AddMod(attribute, time, value, card_id, spec);
    }

    public bool IsUseCardNotBlocked()
    {
        return !playerParamMod.IsModificatorExist(AttrType.BlockUseCards);
    }

    public bool IsMoneyMultiplierExist()
    {
        return playerParamMod.IsModificatorExist(AttrType.GainMoneyMultiplier);
    }

    public float GetMoneyModificator()
    {
        return playerParamMod.GetModificator(AttrType.GainMoneyMultiplier);
    }

    /// <summary>
    /// Example: phase 2 of 3 with cost 300 is refused at Money 250 and allowed at Money 300.
    /// Without a card controller it returns false.
    /// </summary>
    public bool IsCanChangePhase()
    {
        GameCardController controller = BattleControllers.GetGameCardController();

        bool result = false;

        if (controller != null)
        {
            result = Phase < MaxPhase && !(controller.GetChangePhaseCost(this) > Money);
        }
        return result;
    }

    /// <summary>
    /// 0 when no card controller exists.
    /// </summary>
    public int GetChangePhaseCost()
    {
        GameCardController controller = BattleControllers.GetGameCardController();
        int result = 0;
        if (controller != null)
        {
            result = controller.GetChangePhaseCost(this);
        }
        return result;
    }

    /// <summary>
    /// Does not check MaxPhase itself; IsCanChangePhase does. Money is taken only when Pay
    /// succeeds, and only then is the phase added.
    /// </summary>
    public void TryChangePhase()
    {
        GameCardController controller = BattleControllers.GetGameCardController();
        if (controller != null)
        {
            int cost = controller.GetChangePhaseCost(this);

            if (Pay(cost))
            {
                controller.AddPhase(this);
            }
        }
    }

    /// <summary>
    /// Only raises the phase-changed event.
    /// </summary>
    public void SelectPhase(int newPhase)
    {
        phaseChangedObserver.RaiseEvent();
    }

    /// <summary>
    /// 0 for types whose reserve was never expanded.
    /// </summary>
    public float GetUnitSpeedByType(UnitType unitType)
    {
        float speed = 0f;
        unitsSpeed.TryGetValue(unitType, out speed);
        return speed;
    }

    public void OnAddCard(string id)
    {
        addCardObserver.RaiseEvent(id);
    }

    /// <summary>
    /// With limited cards, the local player's profile also loses the card before listeners are
    /// told.
    /// </summary>
    public void OnRemoveCard(string id)
    {
        if (ApplicationSettings.limitedPlayerCards && BattleControllers.GetPlayersController().IsPlayerLocal(this))
        {
            HCPlayerProfileCards profileCards = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
            if (profileCards != null)
            {
                profileCards.RemoveCard(id);
            }
        }
        removeCardObserver.RaiseEvent(id);
    }

    public bool IsCanUseCard(string card_id, out CardUnavaliableReson[] reasons)
    {
        return BattleControllers.GetGameCardController().IsCanUseCard(card_id, this, out reasons);
    }

    /// <summary>
    /// Every focus places the same FittingZone preview at the current tap position. The zone radius
    /// is the largest effect radius, but never below 10. Example: radii 4 and 12 give 12; a single
    /// radius 4 gives 10. Returns true only if a preview appeared and is a FittingZoneObject.
    /// </summary>
    public bool CreateCross(string card_id, Vector2 screenPosition)
    {
        bool res = false;
        CardDescription cardDesc = CardDescriptionsController.GetCardDescriptionById(card_id);
        Vector3 point = BattleControllers.GetInputController().GetTapPositionOnTerrain();

        if (cardDesc.TargetFocus == CardDescription.Focus.OnPoint)
        {
            GetFittingBuilding(null, point, BuildingType.FittingZone);
        }
        else if (cardDesc.TargetFocus == CardDescription.Focus.OnUnit)
        {
            GetFittingBuilding(null, point, BuildingType.FittingZone);
        }
        else if (cardDesc.TargetFocus == CardDescription.Focus.OnZone)
        {
            GetFittingBuilding(null, point, BuildingType.FittingZone);
        }

        if (fittingBuild != null)
        {
            // Starting at 10 makes it the minimum radius.
            float maxRadius = 10;

            FittingZoneObject zone = fittingBuild as FittingZoneObject;

            foreach (CardDescription.EffectDescription ed in cardDesc.areaEffects)
            {
                if (ed.radius > maxRadius)
                {
                    maxRadius = ed.radius;
                }
            }

            if (zone != null)
            {
                zone.ConfigureZone(maxRadius, cardDesc.zoneType);
                res = true;
            }
            radiusTimer = 0;
        }
        return res;
    }

    /// <summary>
    /// Moves the preview to the terrain under the screen position. For unit cards the aimed object
    /// changes only when something is hit, so the last aim stays when the pointer leaves a unit.
    /// </summary>
    public void UpdateCross(string card_id, Vector2 screenPosition)
    {
        if (fittingBuild)
        {
            RTSCameraController camera = BattleControllers.GetCameraController();

            Vector3 point = new Vector3(screenPosition.x, screenPosition.y);

            Vector3 posOnTerrain = camera.getPointOnTerrain(point);

            fittingBuild.SetObjectPosition(posOnTerrain);

            CardDescription cardDesc = CardDescriptionsController.GetCardDescriptionById(card_id);

            if (cardDesc.TargetFocus == CardDescription.Focus.OnUnit)
            {
                ObvoNexGameObject troopResult = camera.GetSGOByHit(point, false);
                if (troopResult != null)
                {
                    SetAimSelection(troopResult);
                }
            }
        }
    }

    /// <summary>
    /// Clears the aim highlight and hides the preview.
    /// </summary>
    public void RemoveCross()
    {
        SetAimSelection(null);
        CancelBuildFromReserve();
    }

    /// <summary>
    /// Any pending card is rejected first. Auto cards are applied at once; unit and point cards
    /// only record the card and mode; zone cards also show a preview sized to the largest effect
    /// radius. Returns whether the controller allowed the card, not whether it was applied.
    /// </summary>
    public bool TryUseCard(string card_id)
    {
        CancelUseCard();
        bool used = BattleControllers.GetGameCardController().IsCanUseCard(card_id, this);

        if (used)
        {
            CardDescription cardDesc = CardDescriptionsController.GetCardDescriptionById(card_id);

            switch (cardDesc.TargetFocus)
            {
                case CardDescription.Focus.Auto:
                    if (BattleControllers.GetGameCardController().UseCard(card_id, this, true))
                    {
                        applyCardObserver.RaiseEvent(card_id);
                    }
                    else
                    {
                        rejectCardObserver.RaiseEvent(card_id);
                    }
                    break;
                case CardDescription.Focus.OnUnit:
                    targetCard = card_id;
                    cardFittingMode = HEFittingCardMode.Unit;
                    break;
                case CardDescription.Focus.OnZone:
                    targetCard = card_id;
                    cardFittingMode = HEFittingCardMode.Zone;
                    Vector3 point = BattleControllers.GetInputController().GetTapPositionOnTerrain();
                    GetFittingBuilding(null, point, BuildingType.FittingZone);
                    if (fittingBuild != null)
                    {
                        FittingZoneObject zone = fittingBuild as FittingZoneObject;

                        if (zone != null)
                        {
                            // Starting at 0, the radius here is exactly the largest effect radius,
                            // so a single radius 4 gives 4.
                            float maxRadius = 0;

                            foreach (CardDescription.EffectDescription ed in cardDesc.areaEffects)
                            {
                                if (ed.radius > maxRadius)
                                {
                                    maxRadius = ed.radius;
                                }
                            }

                            zone.ConfigureZone(maxRadius, cardDesc.zoneType);
                        }
                    }
                    break;
                case CardDescription.Focus.OnPoint:
                    targetCard = card_id;
                    cardFittingMode = HEFittingCardMode.Point;
                    break;
            }
        }

        return used;
    }

    /// <summary>
    /// A pending card is reported as rejected before the state is cleared; the preview is hidden
    /// and the aimed object gets its base material back.
    /// </summary>
    public void CancelUseCard()
    {
        if (targetCard != "")
        {
            rejectCardObserver.RaiseEvent(targetCard);
            DebugExtension.LogWarning("reject");
        }
        cardFittingMode = HEFittingCardMode.None;
        targetCard = "";
        if (fittingBuild != null)
        {
            CancelBuildFromReserve();
        }
        SetAimSelection(null);
    }

    public HEFittingCardMode GetFittingCardMode()
    {
        return cardFittingMode;
    }

    /// <summary>
    /// Clears the pending card and mode whether or not the controller accepted the card. The aim
    /// highlight stays until CancelUseCard or RemoveCross runs.
    /// </summary>
    public void ApplyUnitCard()
    {
        if (BattleControllers.GetGameCardController().IsCanUseCard(targetCard, this))
        {
            // An aimed unit that died during the drag is no target; the unit under the touch is.
            if (BattleControllers.GetGameCardController().UseCard(targetCard, this, true, null, aimSelection != null && aimSelection.IsAlive() ? aimSelection : null))
            {
                applyCardObserver.RaiseEvent(targetCard);
            }
            else
            {
                rejectCardObserver.RaiseEvent(targetCard);
            }
            targetCard = "";
            cardFittingMode = HEFittingCardMode.None;
        }
        else
        {
            CancelUseCard();
        }
    }

    /// <summary>
    /// Follows the tap position, but moves only onto points outside this player's fog, so the zone
    /// stays at its last visible spot when dragged into fog.
    /// </summary>
    public void UpdateZoneCard(Vector3? customPosition)
    {
        if (cardFittingMode == HEFittingCardMode.Zone && fittingBuild != null)
        {
            Vector3 posOnTerrain = BattleControllers.GetInputController().GetTapPositionOnTerrain();
            if (!FogOfWarControler.IsPointUnderFog(fowColors, posOnTerrain))
            {
                fittingBuild.SetObjectPosition(posOnTerrain);
            }
        }
    }

    /// <summary>
    /// Does nothing when the target is unchanged, so repeated calls do not reapply materials.
    /// </summary>
    private void SetAimSelection(ObvoNexGameObject _target)
    {
        if (_target != aimSelection)
        {
            if (aimSelection != null)
            {
                Material mat = aimSelection.GetBaseMaterial();
                aimSelection.SetModelMaterial(mat);
            }
            if (_target != null)
            {
                Material mat = _target.GetAimSelectionMaterial();
                _target.SetModelMaterial(mat);
            }
            aimSelection = _target;
        }
    } 

    /// <summary>
    /// Uses the zone preview's position as the target point; when the check fails the card is
    /// cancelled, which also reports it as rejected.
    /// </summary>
    public void ApplyZoneCard()
    {
        Vector3 result = Vector3.zero;
        if (IsApplayCardGranted(targetCard, ref result))
        {
            if (BattleControllers.GetGameCardController().UseCard(targetCard, this, true, result))
            {
                applyCardObserver.RaiseEvent(targetCard);
            }
            else
            {
                rejectCardObserver.RaiseEvent(targetCard);
            }
            targetCard = "";
            cardFittingMode = HEFittingCardMode.None;
            CancelBuildFromReserve();
        }
        else
        {
            CancelUseCard();
        }
    }

    /// <summary>
    /// Auto and unit cards pass with no check and leave resultPoint at zero. Point cards use the
    /// preview position or the tap point, and zone cards the preview position or the terrain under
    /// the screen centre given in normalised coordinates. Both then need the card to be usable and
    /// the point outside this player's fog.
    /// </summary>
    public bool IsApplayCardGranted(string cardId, ref Vector3 resultPoint)
    {
        bool result = false;
        Vector3 point = Vector3.zero;
        CardDescription cardDesc = CardDescriptionsController.GetCardDescriptionById(cardId);
        if (cardDesc != null)
        {
            switch (cardDesc.TargetFocus)
            {
                case CardDescription.Focus.Auto:
                    result = true;
                    break;
                case CardDescription.Focus.OnUnit:
                    result = true;
                    break;
                case CardDescription.Focus.OnPoint:
                    if (fittingBuild != null)
                    {
                        point = fittingBuild.GetObjectPosition();
                    }
                    else
                    {
                        point = BattleControllers.GetInputController().GetTapPositionOnTerrain();
                    }

                    if (BattleControllers.GetGameCardController().IsCanUseCard(cardId, this) &&
                        !FogOfWarControler.IsPointUnderFog(fowColors, point))
                    {
                        result = true;
                    }
                    break;
                case CardDescription.Focus.OnZone:
                    if (fittingBuild != null)
                    {
                        point = fittingBuild.GetObjectPosition();
                    }
                    else if (!BattleControllers.GetInputController().GetTerrainPositionFromNormalPosition(new Vector3(0.5f, 0.5f), out point))
                    {
                        DebugExtension.LogError("Input system error");
                    }
                    if (!FogOfWarControler.IsPointUnderFog(fowColors, point) &&
                        BattleControllers.GetGameCardController().IsCanUseCard(cardId, this))
                    {
                        result = true;
                    }
                    break;
            }
        }
        resultPoint = point;
        return result;
    }

    /// <summary>
    /// The preview is released at the end in every case.
    /// </summary>
    public void ApplyPointCard()
    {
        Vector3 result = Vector3.zero;
        if (IsApplayCardGranted(targetCard, ref result))
        {
            if (BattleControllers.GetGameCardController().UseCard(targetCard, this, true, result))
            {
                applyCardObserver.RaiseEvent(targetCard);
            }
            else
            {
                rejectCardObserver.RaiseEvent(targetCard);
            }
            targetCard = "";
            cardFittingMode = HEFittingCardMode.None;
        }
        else
        {
            CancelUseCard();
        }
        CancelBuildFromReserve();
    }

    /// <summary>
    /// Applies at once without aiming: unit cards use the current aim, and point and zone cards the
    /// preview or the fallback point from IsApplayCardGranted. A card the controller refuses
    /// cancels any pending card.
    /// </summary>
    public void UseCard(string card_id)
    {
        bool used = BattleControllers.GetGameCardController().IsCanUseCard(card_id, this);

        if (used)
        {

            CardDescription cardDesc = CardDescriptionsController.GetCardDescriptionById(card_id);

            switch (cardDesc.TargetFocus)
            {
                case CardDescription.Focus.Auto:
                    if (BattleControllers.GetGameCardController().UseCard(card_id, this, true))
                    {
                        applyCardObserver.RaiseEvent(card_id);
                    }
                    else
                    {
                        rejectCardObserver.RaiseEvent(card_id);
                    }
                    break;
                case CardDescription.Focus.OnUnit:
                    targetCard = card_id;
                    cardFittingMode = HEFittingCardMode.Unit;
                    ApplyUnitCard();
                    break;
                case CardDescription.Focus.OnZone:
                    targetCard = card_id;
                    cardFittingMode = HEFittingCardMode.Zone;
                    ApplyZoneCard();
                    break;
                case CardDescription.Focus.OnPoint:
                    targetCard = card_id;
                    cardFittingMode = HEFittingCardMode.Point;
                    ApplyPointCard();
                    break;
            }
        }
        else
        {
            CancelUseCard();
        }
    }

    public void SetCardWorking(bool process)
    {
        cardProcess = process;
    }

    public bool IsCardWorking()
    {
        return cardProcess;
    }

    void OnChangeUnitModifier(ObvoNexGameObject obj, ParamModificator.HCModDesc desc)
    {
        UnitModificatorChangedObserver.RaiseEvent(obj, desc);
    }

    /// <summary>
    /// Arrays are appended as they are, so shared instances appear several times and building types
    /// that were skipped add nulls.
    /// </summary>
    public List<Material> GetCachedMaterials()
    {
        List<Material> res = new List<Material>();
        res.AddRange(materialsForUnits);
        res.AddRange(selectionMaterailForUnits);
        res.AddRange(materialsForBuildings);
        res.AddRange(materialsForGrantedCreateBuildings);
        res.AddRange(materialsForDeniedCreateBuildings);
        res.AddRange(materialsForSelectedBuildings);
        return res;
    }
}
