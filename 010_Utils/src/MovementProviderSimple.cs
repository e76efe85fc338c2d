/*
 * Moves a unit by its preferred velocity each fixed step and ignores endPos. The target is
 * position + prefVelocity, and the rotation turns toward prefVelocity by at most AngularSpeed
 * times Time.fixedDeltaTime degrees. InterpolateMove places the unit between start and end by time
 * elapsed since Time.fixedTime, and FinishInterpolation snaps to the end.
 */
using UnityEngine;

public class MovementProviderSimple : MovementProviderBase {
    private float stepVel;

    public override void CalculateEndParams(Vector3 position, Vector3 endPos, Quaternion rotation, Vector3 prefVelocity, float AngularSpeed) {
        if(AngularSpeed == 0) {
            return;
        }
        startPosition = position;
        // prefVelocity is a displacement per step, not per second; stepVel below converts it to
        // units per second.
        endPosition = position + prefVelocity;

        Vector3 vel = prefVelocity;

        float posDif = vel.magnitude;
        float posDifCheck = MathUtils.CheckHighPrecision(posDif);

        //движение
        stepVel = posDif / Time.fixedDeltaTime;

        //поворот
        startRotation = rotation;
        endRotation = rotation;

        // A zero-length velocity keeps the current rotation.
        if(posDifCheck > 0) {
            Quaternion needRotation = MathUtils.CheckHighPrecision(Quaternion.LookRotation(vel));
            endRotation = MathUtils.CheckHighPrecision(Quaternion.RotateTowards(rotation, needRotation, AngularSpeed * Time.fixedDeltaTime));
        }
    }

    public override void InterpolateMove(ref Vector3 position, ref Quaternion rotation, float AngularSpeed) {
        float startTime = Time.fixedTime;
        float endTime = Time.time;

        if(endPosition != position) {
            // Example: prefVelocity of length 0.1 with Time.fixedDeltaTime 0.02 gives stepVel 5,
            // so 0.01 s into the step the unit is 0.05 along.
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
