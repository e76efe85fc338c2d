using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// class that represents an abstract battle formation
/// Determines how units are situated in formation, keeping their specialized behavior
/// </summary>
public class Formation
{
    /// <summary>
    /// Wrapper for unit and its placement index
    /// </summary>
    public class UnitInFormation
    {
        public Unit unit;
        /// <summary>
        /// -1 means no grid slot yet; MoveToDestination and PositionToDestination skip such units.
        /// </summary>
        public int gridIndex;

        public UnitInFormation(Unit unit)
        {
            this.unit = unit;
            this.gridIndex = -1;
        }
    }

    #region invocation fields

    // list of units in this group
    private List<UnitInFormation> units;
    // grid for positioning units
    private Vector3[] grid;
    // formation groupmove owner
    private readonly WeakReference ownerRef;

    // placement policy
    private FormationBehaviorBase placementBehavior;
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="Formation"/> class
    /// with specified owner and placement behavior.
    /// </summary>
    /// <param name='owner'>
    /// Reference to owner.
    /// </param>
    /// <param name='defaultBehavior'>
    /// Behavior used for calculating units placement.
    /// </param>
    public Formation(Player owner, FormationBehaviorBase defaultBehavior)
    {
        this.units = new List<UnitInFormation>();
        // Held weakly, so the formation does not keep its player alive.
        this.ownerRef = new WeakReference(owner);

        this.placementBehavior = defaultBehavior;
    }

    /// <summary>
    /// Adds the unit to the end of the units list.
    /// </summary>
    /// <param name='unit'>
    /// Unit.
    /// </param>
    public void AddUnit(Unit unit)
    {
        // Duplicates are rejected so that each unit gets a single grid slot.
        if (this.Contains(unit))
        {
            throw new ArgumentException(
                "The formation already contains unit"
            );
        }

        this.units.Add(new UnitInFormation(unit));
    }

    /// <summary>
    /// Removes the unit.
    /// </summary>
    /// <param name='unit'>
    /// Unit.
    /// </param>
    public void RemoveUnit(GameObject unit)
    {
        foreach (UnitInFormation unitInFormation in this.units)
        {
            // Compares the stored Unit's game object with the given GameObject. The loop breaks right
            // after Remove, so the list is not enumerated after it changes.
            if (unitInFormation.unit.gameObject == unit)
            {
                this.units.Remove(unitInFormation);
                break;
            }
        }
    }

    /// <summary>
    /// Removes all the units from the list
    /// </summary>
    public void RemoveAllUnits()
    {
        this.units.Clear();
    }

    /// <summary>
    /// Checks if the member is in the formation
    /// </summary>
    /// <returns>
    /// <c>true</c>, if the unit exists in this list, and <c>false</c> otherwise.
    /// </returns>
    /// <param name='unit'>
    /// Unit.
    /// </param>
    public bool Contains(Unit unit)
    {
        bool contains = false;
        foreach (var u in this.units)
        {
            if (u.unit.Equals(unit))
            {
                contains = true;
                break;
            }
        }
        return contains;
    }

    /// <summary>
    /// Order formation to move to the specified destination
    /// </summary>
    /// <param name='dest'>
    /// Destination vector.
    /// </param>
    public void MoveToDestination(Vector3 dest)
    {
        if (this.units.Count == 0)
        {
            return;
        }

        // UpdateGrid must run first so gridIndex and grid match the current units.
        this.UpdateGrid(dest);

        var player = ownerRef.Target as Player;

        foreach (var unitPair in this.units)
        {
            if (unitPair.gridIndex >= 0)
            {
                Vector3 pos = this.grid[unitPair.gridIndex];

                player.MoveUnit(
                    unitPair.unit.GetId(),
                    pos
                );
            }
        }
    }

    /// <summary>
    /// Moves all units to designated places
    /// </summary>
    /// <param name='dest'>
    /// Destination.
    /// </param>
    public void PositionToDestination(Vector3 dest)
    {
        // Places units at once on the sampled terrain height, instead of issuing move orders.
        this.UpdateGrid(dest);

        foreach (UnitInFormation unitPair in this.units)
        {
            if (unitPair.gridIndex >= 0)
            {
                Vector3 pos = this.grid[unitPair.gridIndex];
                //fit position to terrain
                pos = BattleControllers.GetTerrainController().SamplePointForObject(
                    pos, unitPair.unit);
                //set position immidiately, omitting move animation
                unitPair.unit.SetObjectPosition(pos, true);
            }
        }
    }

    /// <summary>
    /// Apply its policy building group of units
    /// </summary>
    /// <param name='dest'>
    /// Destination.
    /// </param>
    private void UpdateGrid(Vector3 dest)
    {
        this.CorrectGridSize();

        this.placementBehavior.CalculatePlacement(dest, this.units, this.grid);
    }

    private void CorrectGridSize()
    {
        // The grid is reallocated only when the unit count changes; otherwise it keeps its
        // previous positions, which FormationBehaviorKeepPrevious relies on.
        if (this.grid == null ||
            this.units.Count != this.grid.Length)
        {
            this.grid = new Vector3[this.units.Count];

            for (int i = 0; i < this.grid.Length; ++i)
            {
                this.grid[i] = new Vector3();
            }
        }
    }
}
