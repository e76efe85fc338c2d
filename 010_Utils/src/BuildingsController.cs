/*
 * Collects the scene's static objects and destroyable decorations at battle start, gives them
 * their first owners, and moves buildings between players. Init needs PlayersController to be set
 * up already, because owners and the freedom player are fetched through BattleControllers.
 * TakeBuilding keeps the old and new owners' records in step, and GetBuildingById searches only
 * the objects accepted in Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using Utils.Quality;

public class BuildingsController {

    /// <summary>
    /// Holds the StaticGameObjects accepted in Init. Ones that are not BuildingObjects are kept
    /// here too, but get no owner in Init.
    /// </summary>
    List<StaticGameObject> Buildings;
    List<HCDestroyableDecoration> Decorations;

    public BuildingsController()
    {
        Buildings = new List<StaticGameObject>();
        Decorations = new List<HCDestroyableDecoration>();
    }

    public void Init()
    {
        StaticGameObject[] bildingsArray = Object.FindObjectsOfType<StaticGameObject>();
        foreach (StaticGameObject building in bildingsArray)
        {
            // Objects tagged "FittingBuilding" or with an id other than -1 are skipped and only
            // logged.
            if(!building.tag.Equals("FittingBuilding") && building.GetId() == -1)
            {
                Buildings.Add(building);
                building.PreInit();
            }
            else
            {
                DebugExtension.Log("Ignore building " + building.name);
            }
        }

        HCDestroyableDecoration[] decorationsArray = Object.FindObjectsOfType<HCDestroyableDecoration>();
        foreach(HCDestroyableDecoration deco in decorationsArray)
        {
            Decorations.Add(deco);
        }

        Player freedomPlayer = BattleControllers.GetPlayersController().GetFreedomPlayer();
        foreach(HCDestroyableDecoration deco in Decorations)
        {
            // Every destroyable decoration is owned by the freedom player before its Init.
            deco.SetOwner(freedomPlayer);
            deco.Init();
        }

        foreach (StaticGameObject building in Buildings)
        {
            BuildingObject bo = building as BuildingObject;
            if (bo)
            {
                Player owner = BattleControllers.GetPlayersController().GetPlayerById((int)building.Player);
                // Each building goes first to the freedom player and is initialized. TakeBuilding
                // then hands it, with on_start true, to the owner from its Player field, so the
                // freedom player gets no LostBuilding call. If that id matches no player, the
                // freedom player keeps it.
                bo.SetOwner(freedomPlayer);
                bo.Init();
                if (owner == null)
                    owner = freedomPlayer;
                if(owner != null)
                {
                    TakeBuilding(owner, building, true);
                    // The owner chosen here is the one notified when the building dies, even if
                    // the building changes hands later.
                    bo.DeadObserver.Subscribe(owner.OnBuildingDestroy);
                    bo.PrepareToMapStart();
                }
            }
        }
    }

    public void TakeBuilding(Player new_owner, StaticGameObject building, bool on_start = false)
    {
        Player oldOwner = building.GetOwner();
        // Handing a building to its current owner does nothing, except at start, when ownership is
        // always applied.
        if (oldOwner != new_owner || on_start)
        {
            if (!on_start)
            {
                oldOwner.LostBuilding(building);
            }
            building.ChangeOwner(new_owner);

            new_owner.TakeNewBuilding(building);
        }
    }

    public void TakeSharedBuilding(StaticGameObject building)
    {
        ICollection allPlayers = BattleControllers.GetPlayersController().GetPlayers();
        foreach(Player p in allPlayers)
        {
            // Each player returned by the players controller gets the building as shared.
            p.AddSharedBuilding(building);
        }
    }

    public void ExternalFixedUpdate()
    {

    }

    public void DestroyBuilding(StaticGameObject building)
    {

    }

    public StaticGameObject GetBuildingById(int id)
    {
        StaticGameObject res = null;
        // Linear search that returns the first building with the id, or null if there is none.
        foreach(StaticGameObject B in Buildings)
        {
            if(B.GetId() == id)
            {
                res = B;
                break;
            }
        }

        return res;
    }


}
