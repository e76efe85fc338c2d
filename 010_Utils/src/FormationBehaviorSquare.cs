/*
 * Lays units out on a near-square grid centred on dest. Each cell centre is written into grid, and
 * each cell index into the unit's gridIndex. CalculatePlacement picks the column and row counts.
 * CalculateColsAndRowsDimensions sizes every row and column by the largest GetUnitRadius value it
 * holds. CalculateRectDimension sums those sizes so the whole block can be centred on dest in x
 * and z.
 */
using System.Collections.Generic;
using static Formation;
using UnityEngine;

public class FormationBehaviorSquare : FormationBehaviorBase
{
    /// <summary>
    /// Units are filled in row by row, colsCount per row, so rows[r] and cols[c] end up as the
    /// largest radius of any unit in that row or column. Rows that receive no unit stay 0.
    /// rowsCount must exceed the last row reached, or rows[currentRow] goes out of range.
    /// </summary>
    private void CalculateColsAndRowsDimensions(List<UnitInFormation> units, int rowsCount, int colsCount, out float[] rows, out float[] cols)
    {
        rows = new float[rowsCount];
        cols = new float[colsCount];

        int currentCol = 0;
        int currentRow = 0;

        foreach (var unitInFormation in units)
        {
            if (currentCol == colsCount)
            {
                currentCol = 0;
                currentRow++;
            }
            float unitRadius = GetUnitRadius(unitInFormation);
            if (unitRadius > rows[currentRow])
            {
                rows[currentRow] = unitRadius;
            }
            if (unitRadius > cols[currentCol])
            {
                cols[currentCol] = unitRadius;
            }
            currentCol += 1;
        }
    }

    /// <summary>
    /// Total extent along one axis is the plain sum of the per-row or per-column sizes; an empty
    /// array gives 0.
    /// </summary>
    private float CalculateRectDimension(float[] cellsDims)
    {
        float allCellsDim = 0;
        for(int i=0; i < cellsDims.Length; i++)
        {
            allCellsDim += cellsDims[i];
        }

        return allCellsDim;
    }

    public override void CalculatePlacement(Vector3 dest, List<UnitInFormation> units, Vector3[] grid)
    {
        float sqrtCount = Mathf.Sqrt(units.Count);
        // An empty units list gives a square root of 0, so nothing is placed and grid is left as
        // it was.
        if (sqrtCount > 0)
        {
            int currentRow = 0;
            // Columns are the square root rounded up, and rows get one spare. 5 units give 2.236,
            // so 3 columns and 5/3+1 = 2 rows. 4 units give 2 columns and 3 rows; the third row
            // has size 0 and adds nothing to rectLength.
            int colsCount = (int)sqrtCount;
            if (sqrtCount > colsCount) colsCount += 1;
            int rowsCount = units.Count / colsCount + 1;
            float[] rows;
            float[] cols;
            CalculateColsAndRowsDimensions(units, rowsCount, colsCount, out rows, out cols);
            float rectWidth = CalculateRectDimension(cols);
            float rectLength = CalculateRectDimension(rows);
            // Placement starts at the rectangle's low-z and low-x edges so the block is centred on
            // dest. Each cell centre is its edge plus half its size, e.g. cols {1, 2} around x = 0
            // put centres at -1 and 0.5.
            float topRow = dest.z - rectLength * 0.5f;
            float currentCol = dest.x - rectWidth * 0.5f;
            int currentColInt = 0;
            for (int i = 0; i < grid.Length; i++)
            {
                if (currentColInt == colsCount)
                {
                    currentColInt = 0;
                    currentRow++;
                    currentCol = dest.x - rectWidth * 0.5f;
                    // Moving to the next row advances the z edge by the previous row's full size
                    // and resets x to the left edge.
                    topRow += rows[currentRow - 1];
                }
                grid[i].x = currentCol + 0.5f * cols[currentColInt];
                grid[i].y = dest.y;
                grid[i].z = topRow + 0.5f * rows[currentRow];
                // The grid slot index is recorded on the unit itself, so units and grid are
                // matched by their position in the two lists.
                units[i].gridIndex = i;
                currentCol += cols[currentColInt];
                currentColInt++;
            }
        }
    }
}
