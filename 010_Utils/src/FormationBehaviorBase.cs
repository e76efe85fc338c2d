using UnityEngine;

/// <summary>
/// This class encapsulates the logic for arranging units in formation.
/// Each formation behavior provides specific method for calculating units placement
/// </summary>
public abstract class FormationBehaviorBase : object
{
    #region const
    //distance between units = unit radius multiplied by this value
    private const float RADIUS_MULTIPLIER = 3.0f;
    #endregion

    #region methods

    /// <summary>
    /// Calculates the placement for this type of formation
    /// </summary>
    /// <param name='dest'>
    /// Center destination point
    /// </param>
    /// <param name='units'>
    /// Units participating in formation placement
    /// </param>
    /// <param name='grid'>
    /// Vector grid used in path calculation
    /// </param>
    public abstract void CalculatePlacement(Vector3 dest, System.Collections.Generic.List<
        Formation.UnitInFormation> units, Vector3[] grid);

    #endregion

    protected FormationBehaviorBase()
    {

    }

    public float GetUnitRadius(Formation.UnitInFormation unit)
    {
        // Returns the spacing a unit occupies, not its radius: size times 3. For example, size 0.5
        // gives 1.5.
        float gap = FormationBehaviorBase.RADIUS_MULTIPLIER * unit.unit.GetMover().GetSize();
        return gap;
    }
}
