/*
 * Moves a unit to an externally supplied end position over one fixed step; prefVelocity is not
 * used. The unit turns toward the movement direction by at most AngularSpeed times
 * Time.fixedDeltaTime degrees. InterpolateMove blends from the start pose by the time elapsed in
 * the step, and FinishInterpolation snaps to the end pose.
 */
using UnityEngine;

public class MovementProviderRVO : MovementProviderBase {
    private float stepVel;

    public override void CalculateEndParams(Vector3 position, Vector3 endPos, Quaternion rotation, Vector3 prefVelocity, float AngularSpeed) {
        if(AngularSpeed == 0) {
            return;
        }
        startPosition = position;
        endPosition = endPos;

        Vector3 vel = endPosition - startPosition;

        float posDif = vel.magnitude;
        float posDifCheck = MathUtils.CheckHighPrecision(posDif);

        //движение
        stepVel = posDif / Time.fixedDeltaTime;

        //поворот
        startRotation = rotation;
        endRotation = rotation;

        // With no measurable displacement the rotation is kept, since there is no direction to
        // look along.
        if(posDifCheck > 0) {
            Quaternion needRotation = MathUtils.CheckHighPrecision(Quaternion.LookRotation(vel));
            endRotation = MathUtils.CheckHighPrecision(Quaternion.RotateTowards(rotation, needRotation, AngularSpeed * Time.fixedDeltaTime));
        }
    }

    public override void InterpolateMove(ref Vector3 position, ref Quaternion rotation, float AngularSpeed) {
        float startTime = Time.fixedTime;
        float endTime = Time.time;

        if(endPosition != position) {
            // Distance is always measured from startPosition. After elapsed time t the unit is t
            // times stepVel along the segment, capped at endPosition.
            position = Vector3.MoveTowards(startPosition, endPosition, stepVel * (endTime - startTime));
        }

        if(endRotation != rotation) {
            rotation = MathUtils.CheckHighPrecision(Quaternion.RotateTowards(
                        startRotation,
                        endRotation,
                        AngularSpeed * (endTime - startTime)));
        }
    }

    public override void FinishInterpolation(ref Vector3 position, ref Quaternion rotation) {
        position = endPosition;
        rotation = endRotation;
    }
}
