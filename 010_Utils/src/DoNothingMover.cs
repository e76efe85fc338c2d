/*
 * A mover that never moves: it always reports the destination as reachable, returns zero velocity
 * and leaves every move step empty.
 */
using UnityEngine;

public class DoNothingMover : Mover
{
    public override bool CanDestinationBeReached()
    {
        return true;
    }

    protected override void InterpolateMove()
    {
    }

    protected override void PreProcessMove()
    {
    }

    protected override void ProcessMove()
    {
    }

    protected override void FinishMoveProcessing()
    {
    }

    public override Vector3 GetVelocity()
    {
        return Vector3.zero;
    }
}
