using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Linear formation places units in a single line to the left and to the right
/// of destination point. The module calculates the size of the line, divides it by
/// the number of units and then generates the positions.
/// </summary>
public class FormationBehaviorLinear : FormationBehaviorBase
{
    #region constructor

    public FormationBehaviorLinear()
    {

    }

    #endregion

    /// <summary>
    /// Calculates the full length of the single-line formation
    /// </summary>
    /// <param name='units'>
    /// List of units participating in this formation
    /// </param>
    public float CalculateChainLength(List<Formation.UnitInFormation> units)
    {
        float totalChainLen = 0;

        foreach (Formation.UnitInFormation unit in units)
        {
            totalChainLen += this.GetUnitRadius(unit);
        }

        return totalChainLen;
    }

    /// <summary>
    /// Calculates the placement.
    /// </summary>
    /// <returns>
    /// The placement.
    /// </returns>
    /// <param name='dest'>
    /// Destination.
    /// </param>
    /// <param name='units'>
    /// Units.
    /// </param>
    /// <param name='grid'>
    /// Grid.
    /// </param>
    public override void CalculatePlacement(Vector3 dest, System.Collections.Generic.List<
        Formation.UnitInFormation> units, Vector3[] grid)
    {
        // The line length is the sum of the spacings, centred on dest.x.
        float chainLen = this.CalculateChainLength(units);

        float leftStop = dest.x - chainLen * 0.5f;

        // Example with spacings 3, 3, 6: the chain is 12 long and starts at dest.x-6. Units land
        // at dest.x-4.5, dest.x-1.5 and dest.x+3. The line always runs along world x.
        for (int i = 0; i < grid.Length; ++i)
        {
            // Relies on the grid having one slot per unit, which CorrectGridSize ensures.
            float unitRadius = this.GetUnitRadius(units[i]);

            // place position in this array
            grid[i].x = leftStop + unitRadius * 0.5f;
            grid[i].y = dest.y;
            grid[i].z = dest.z;

            leftStop += unitRadius;

            units[i].gridIndex = i;
        }
    }
}
