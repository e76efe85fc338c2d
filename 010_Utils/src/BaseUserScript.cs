/*
 * Gives card effect scripts one MonoBehaviour base with helpers that act on the battle through
 * BattleControllers and GameObjectUtils. Context fields such as the owner player, touch point,
 * focused object and card id are set from outside before any helper runs, and most helpers use
 * ownerPlayerId to decide who creates strikes, mine fields or summons. Wait and TakeDamage do not
 * act at once: they build commands and queue them on cardController, so that field must be set
 * first. The other helpers act directly and treat a missing player or object as a no-op, false,
 * Vector3.zero or an id of 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseUserScript : MonoBehaviour
{
    /// <summary>
    /// Hidden from the Inspector; the zone filters measure each object's distance from this point.
    /// </summary>
    [HideInInspector]
    public Vector3 touchVector3;
    /// <summary>
    /// Strike, mine field, summon and resurrect helpers all act for this player, and filters
    /// compare object owners against it.
    /// </summary>
    [HideInInspector]
    public int ownerPlayerId;
    /// <summary>
    /// Receives the commands built by Wait and TakeDamage, so those calls need it set.
    /// </summary>
    [HideInInspector]
    public GameCardController cardController;
    /// <summary>
    /// Object id that FilterEnemyUnit lets through.
    /// </summary>
    [HideInInspector]
    public int focusObject;
    [HideInInspector]
    public CardDescription.EffectDescription[] areaEffects;
    /// <summary>
    /// Passed along with attribute changes and with every strike and mine field start call.
    /// </summary>
    [HideInInspector]
    public string cardId;

    /// <summary>
    /// Returns Owner player ID for game object.
    /// </summary>
    public int GetOwnerPlayerId(int objectId)
    {
        ICollection playersList = BattleControllers.GetPlayersController().GetPlayers();
        // Returns the first player, in collection order, that holds the id as a building or a
        // unit.
        foreach (Player player in playersList)
        {
            if (player.GetBuildingById(objectId) != null || player.GetUnitById(objectId) != null)
            {
                return player.GetId();
            }
        }
        // 0 means no player owns the id, which includes ids with no object at all; a filter whose
        // owner id is not 0 treats such an id as not its own.
        return 0;
    }

    /// <summary>
    /// Implementation of the timeout script.
    /// </summary>
    public void Wait(float time)
    {
        // Nothing waits inside this call: the wait is only queued on cardController as a command,
        // so the method returns at once.
        HSWait wait = new HSWait(time);
        cardController.AddCommand(wait);
    }

    public void ChangeObjectAttribute(int ObjectId, AttrType attr, float value, float time, ModificatorSpecies spec)
    {
        // The id is first looked up as a game object, and only if none is found is it tried as a
        // player id, so one call can target either.
        ObvoNexGameObject obj = GameObjectUtils.GetObjectById(ObjectId);
        if (obj != null)
        {
            // value is given in percent and divided by 100, so 25 becomes 0.25.
            obj.TemporarilyChangeAttribute(attr, time, value / 100.0f, cardId, spec);
        }
        else
        {
            Player player = BattleControllers.GetPlayersController().GetPlayerById(ObjectId);
            if (player != null)
            {
                player.TemporarilyChangeAttribute(attr, time, value / 100.0f, cardId, spec);
            }
        }
    }

    /// <summary>
    /// Gets opponent players IDs.
    /// </summary>
    public List<int> GetOppositePlayers(int PlayerId)
    {
        List<int> list = new List<int>();
        // An unknown PlayerId yields an empty list.
        Player player = BattleControllers.GetPlayersController().GetPlayerById(PlayerId);
        if (player != null)
        {
            ICollection playersList = BattleControllers.GetPlayersController().GetPlayers();
            foreach (Player test_player in playersList)
            {
                // Excludes the player itself, players for which IsFreedomPlayer is true, and
                // allies; with players 1, 2 and 3 where 2 is allied to 1, asking for 1 yields [3].
                if (test_player != player && !test_player.IsFreedomPlayer() && !BattleControllers.GetPlayersController().AreAllies(test_player.GetId(), player.GetId()))
                {
                    list.Add(test_player.GetId());
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Affects on object damage.
    /// </summary>
    public void TakeDamage(int ObjectId, float value, float time)
    {
        // Damage is only queued as a command on cardController; nothing is damaged inside this
        // call.
        HSTakeDamage command = new HSTakeDamage(ObjectId, value, time);
        cardController.AddCommand(command);
    }

    /// <summary>
    /// Add money for player.
    /// </summary>
    public void AddMoney(int PlayerId, int Money)
    {
        // An unknown PlayerId is ignored.
        Player player = BattleControllers.GetPlayersController().GetPlayerById(PlayerId);
        if (player != null)
        {
            player.AddMoney(Money);
        }
    }

    /// <summary>
    /// Reset player play cards delay and cost.
    /// </summary>
    public void SetOneFreeCard(int PlayerId)
    {
        // Uses the battle-wide card controller from BattleControllers, not the cardController
        // field; only the controller is null-checked, and the player is passed on as found.
        GameCardController controller = BattleControllers.GetGameCardController();
        Player player = BattleControllers.GetPlayersController().GetPlayerById(PlayerId);
        if (controller != null)
        {
            controller.SetOneFreeCard(player);
        }
    }

    /// <summary>
    /// Set phase card for player (ignore money) in next turn.
    /// </summary>
    /// <param name="PlayerId"></param>
    public void SetOneFreePhaseCard( int PlayerId ) {
        // Same lookup pattern as SetOneFreeCard.
        GameCardController controller = BattleControllers.GetGameCardController();
        Player player = BattleControllers.GetPlayersController().GetPlayerById(PlayerId);
        if( controller != null ) {
            controller.SetOneFreePhaseCard( player );
        }
    }

    /// <summary>
    /// Phase player
    /// </summary>
    /// <param name="PlayerId"></param>
    public void AddPhase( int PlayerId ) {
        // Same lookup pattern as SetOneFreeCard.
        GameCardController controller = BattleControllers.GetGameCardController();
        Player player = BattleControllers.GetPlayersController().GetPlayerById(PlayerId);
        if( controller != null ) {
            controller.AddPhase( player );
        }
    }

    public void RepeatScript(float TimeInterval)
    {

    }

    /// <summary>
    /// Gets position of game object
    /// </summary>
    public Vector3 GetObjectPosition(int ObjectId)
    {
        // Vector3.zero is returned for an unknown id, so the zone filters measure such an id from
        // the origin.
        Vector3 result = Vector3.zero;
        ObvoNexGameObject obj = GameObjectUtils.GetObjectById(ObjectId);
        if (obj != null)
        {
            result = obj.GetObjectPosition();
        }
        return result;
    }

    /// <summary>
    /// Determines whether object alive on map or not.
    /// </summary>
    public bool IsObjectAlive(int ObjectId)
    {
        // False both for a dead object and for an id with no object.
        bool result = false;
        ObvoNexGameObject obj = GameObjectUtils.GetObjectById(ObjectId);
        if (obj != null)
        {
            result = obj.IsAlive();
        }
        return result;
    }
    /// <summary>
    /// Determines whether object is unit.
    /// </summary>
    public bool IsUnit(int ObjectId)
    {
        bool result = false;
        ObvoNexGameObject obj = GameObjectUtils.GetObjectById(ObjectId);
        if (obj != null)
        {
            // A type test only: a Unit or any subclass of it counts.
            Unit unitObj = obj as Unit;
            result = (unitObj != null);
        }
        return result;
    }
    /// <summary>
    /// Determines whether object is building.
    /// </summary>
    public bool IsBuilding(int ObjectId)
    {
        bool result = false;
        ObvoNexGameObject obj = GameObjectUtils.GetObjectById(ObjectId);
        if (obj != null)
        {
            // A type test only: a BuildingObject or any subclass of it counts.
            BuildingObject buildObj = obj as BuildingObject;
            result = (buildObj != null);
        }
        return result;
    }
    /// <summary>
    /// Plays the napalm strike.
    /// </summary>
    public int PlayNapalmStrike(Vector3 point, float totalLifeTime, float damageRadius, float damagePerSecond)
    {
        // Stays 0 when the owner player is missing or the strike building is not created.
        int napalmId = 0;
        Player player = BattleControllers.GetPlayersController().GetPlayerById(ownerPlayerId);
        if (player != null)
        {
            // The strike is created as a building of the owner player at point, so its id works
            // with the other object helpers.
            ObvoNexGameObject obj = player.FinishCreateBuilding(-1, point, BuildingType.NapalmStrike);

            if (obj != null)
            {
                NapalmStrike strike = obj as NapalmStrike;
                strike.StartStrike(totalLifeTime, damageRadius, damagePerSecond, null, cardId);
                napalmId = obj.GetId();
            }
        }
        return napalmId;
    }
    /// <summary>
    /// Plays the bomber strike.
    /// </summary>
    public void PlayBomberStrike(Vector3 point, float damagePerBomb)
    {
        // Random direction: each component is drawn from -1 to 1 and Normalize scales the vector
        // to length 1, so (0.3, -0.4) becomes (0.6, -0.8).
        Vector2 v = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
        v.Normalize();
        Player player = BattleControllers.GetPlayersController().GetPlayerById(ownerPlayerId);
        if (player != null)
        {
            // The bomber comes from the owner's reserve at point and is given the strike point and
            // the random direction.
            BomberUnit normalBomber = player.CreateFromReserve(point, UnitType.Bomber) as BomberUnit;
            normalBomber.StartStrike(point, v, damagePerBomb, cardId);
        }
    }
    /// <summary>
    /// Plays the fighter strike.
    /// </summary>
    public void PlayFighterStrike(int ObjectId, float damage)
    {
        Vector2 v = new Vector2(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
        v.Normalize();
        Player player = BattleControllers.GetPlayersController().GetPlayerById(ownerPlayerId);
        ObvoNexGameObject objTarget = GameObjectUtils.GetObjectById(ObjectId);
        // Both the owner and the target must exist; otherwise nothing is spawned.
        if (player!=null && objTarget!=null)
        {
            // Spawned at Vector3.zero and aimed at the target object instead of a point.
            FighterUnit normalFighter = player.CreateFromReserve(Vector3.zero, UnitType.Destroyer) as FighterUnit;
            normalFighter.StartStrike(objTarget, v, damage, cardId);
        }
    }
    /// <summary>
    /// Plays the missile strike.
    /// </summary>
    public int PlayMissileStrike(Vector3 point, int missilesCount, float damagePerMissile, Vector3 startPointShift)
    {
        // Stays 0 when the owner is missing or no strike building is created.
        int missileStrikeId = 0;
        Player player = BattleControllers.GetPlayersController().GetPlayerById(ownerPlayerId);
        if (player != null)
        {
            ObvoNexGameObject obj = player.FinishCreateBuilding(-1, point, BuildingType.MissileStrike);
            if (obj != null)
            {
                MissileStrike strike = obj as MissileStrike;
                strike.StartStrike(missilesCount, damagePerMissile, startPointShift, cardId);
                missileStrikeId = obj.GetId();
            }
        }
        return missileStrikeId;
    }
    /// <summary>
    /// Tries the resurrect unit.
    /// </summary>
    public void TryResurect(int ObjectId)
    {
        // Resurrection is always attempted through the owner player, whichever player owned
        // ObjectId.
        Player player = BattleControllers.GetPlayersController().GetPlayerById(ownerPlayerId);
        if (player != null)
        {
            player.TryResurect(ObjectId);
        }
    }

    /// <summary>
    /// Summones the specified unit type.
    /// </summary>
    public void SummonUnit(UnitType unitType)
    {
        Player player = BattleControllers.GetPlayersController().GetPlayerById(ownerPlayerId);
        if (player != null)
        {
            // Each spawner among the owner's buildings whose delivery base offers the type gets
            // its own request, so two such spawners give two orders and none gives nothing.
            List<StaticGameObject> buildings = player.GetBuildingsOnMap();
            foreach (ObvoNexGameObject building in buildings)
            {
                LandingBaseSpawnerObject spawner = building as LandingBaseSpawnerObject;
                if (spawner != null)
                {
                    DeliveryBaseObject db = spawner.DeliveryBase;
                    if (db != null && db.IsAvailableUnitType(unitType))
                    {
                        // Can request outside order
                        spawner.RequestOutsideOrder(unitType);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places the mine field.
    /// </summary>
    public int PlaceMineField(Vector3 pointPlace, int minesCount, float damage)
    {
        // Stays 0 when the owner is missing or creation fails.
        int minefieldId = 0;
        Player player = BattleControllers.GetPlayersController().GetPlayerById(ownerPlayerId);
        if (player != null)
        {
            ObvoNexGameObject obj = player.FinishCreateBuilding(-1, pointPlace, BuildingType.MineField);
            // The cast result is checked instead of obj, so an object that is not a
            // MineFieldObject also yields 0.
            MineFieldObject field = obj as MineFieldObject;
            if (field != null)
            {
                field.StartMineField(minesCount, damage, cardId);
                minefieldId = obj.GetId();
            }
        }
        return minefieldId;
    }
}
