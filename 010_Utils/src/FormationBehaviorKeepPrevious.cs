using UnityEngine;

/// <summary>
/// In this bahavior formation does not change at all
/// </summary>
public class FormationBehaviorKeepPrevious : FormationBehaviorBase
{
    public FormationBehaviorKeepPrevious()
    {

    }

    /// <summary>
    /// Leaves grid and gridIndex untouched. Units go to their earlier slots, or are skipped if they
    /// were never placed.
    /// </summary>
    public override void CalculatePlacement(Vector3 dest, System.Collections.Generic.List<
        Formation.UnitInFormation> units, Vector3[] grid)
    {
        // do nothing
    }
} // end of class
