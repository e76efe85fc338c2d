/*
 * Idle task that ignores target acquisition. Assign copies from the source, then clears the return
 * point, so none is ever carried over.
 */
using UnityEngine;

public class AITaskIdle : AITaskIdleBase
{
    public AITaskIdle(ObvoNexGameObject sgo)
        : base(sgo)
    {
    }

    //=========================================================================
    public override void Assign(AITaskIdleBase src)
    {
        base.Assign(src);
        pointOfReturn = null;
    }

    //=========================================================================
    protected override void OnTargetAcquired(ObvoNexGameObject targetSeeker, int weaponIndex)
    {
        // Do nothing
    }
}
