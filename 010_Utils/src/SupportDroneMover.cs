/*
 * Moves a drone straight toward its destination at Speed each fixed step and keeps it facing
 * forward with its X rotation set to zero.
 */
using UnityEngine;

public class SupportDroneMover : CustomPhysicsMover
{
    public SupportDroneMover()
    {

    }

    public float Speed { get; set; }

    public float DesiredHeight
    {
        private get;
        set;
    }
    
    protected override void UpdatePhysics()
    {
        float fixed_dt = Time.fixedDeltaTime;

        Vector3 pos_prev = GetPreviousPosition();

        Vector3 dest = GetDestination();

        Vector3 delta_to_dest = dest - pos_prev;

        delta_to_dest.Normalize();

        Vector3 velocity = delta_to_dest * Speed;

        SetVelocity(velocity);

        // MoveTowards stops at the destination instead of overshooting; for example, Speed 5 with
        // a 0.02 step moves at most 0.1 units. When already at the destination, Normalize gives a
        // zero vector, so the velocity is zero.
        pos_prev = Vector3.MoveTowards(pos_prev, dest, velocity.magnitude * fixed_dt);

        SetDesiredPosition(pos_prev);
        GetTargetTransform().LookAt(GetDesiredPosition());
        TransformUtils.SetRotationAroundAxis(GetTargetTransform(), 0, MathUtils.CartesianAxis.X);
    }

}
