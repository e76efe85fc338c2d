/*
 * Moves a unit by its preferred velocity, but after passing a path corner that calls for a sharp
 * turn it first turns in place. The angle needed when a new corner index appears is kept in
 * startAngle. While that angle is over 50 degrees and the remaining turn takes more than one step,
 * the end position stays put and only rotation advances. InterpolateMove uses
 * MathUtils.CheckPrecision tolerances rather than exact equality to decide whether to move or
 * turn.
 */
using UnityEngine;

public class MovementProviderSimplePlus : MovementProviderBase {
    float stepVel;
    float startAngle;
    /// <summary>
    /// Corner index for which startAngle was last taken. It starts at -1 so the first call always
    /// records it.
    /// </summary>
    int prevPathPointID = -1;
    bool allowMoving = true;

    public override void CalculateEndParams(Vector3 position, Vector3 endPos, Quaternion rotation, Vector3 prefVelocity, float AngularSpeed) {
        if(AngularSpeed == 0) {
            return;
        }
        startRotation = rotation;
        startPosition = position;

        float posDif = prefVelocity.magnitude;
        float posDifCheck = MathUtils.CheckHighPrecision(posDif);

        if(posDifCheck == 0) {
            endPosition = position;
            endRotation = rotation;
            return;
        }

        Quaternion needRotation = MathUtils.CheckHighPrecision(Quaternion.LookRotation(prefVelocity));

        // startAngle is measured once per corner change. The turn-in-place decision is therefore
        // tied to the turn required on entering the segment, not to what remains.
        if(lastPassedCorner != prevPathPointID) {
            prevPathPointID = lastPassedCorner;

            startAngle = Quaternion.Angle(startRotation, needRotation);

            if(startAngle < 0) {
                startAngle = 360 + startAngle;
            }
            if(startAngle > 180) {
                startAngle = 360 - startAngle;
            }
        }
        float angle = Quaternion.Angle(startRotation, needRotation);

        if(angle < 0) {
            angle = 360 + angle;
        }

        if(angle > 180) {
            angle = 360 - angle;
        }
        // Number of steps needed to finish the turn. AngularSpeed 90 with Time.fixedDeltaTime 0.02
        // turns 1.8 degrees per step, so 60 degrees needs about 33 steps.
        float estimatedTime = angle / (AngularSpeed * Time.fixedDeltaTime);

        // With startAngle 60 and 33 steps to go, the unit stays in place. Once the remaining angle
        // is 1.8 degrees or less, it moves again while finishing the turn.
        if(startAngle > 50 && estimatedTime > 1) {
            endPosition = position;
            endRotation = MathUtils.CheckHighPrecision(Quaternion.RotateTowards(rotation, needRotation, AngularSpeed * Time.fixedDeltaTime));
            return;
        } else {
            endPosition = position + prefVelocity;
            endRotation = rotation;

            stepVel = posDif / Time.fixedDeltaTime;

            if(MathUtils.CheckHighPrecision(posDif) > 0) {
                //задать поворот
                endRotation = MathUtils.CheckHighPrecision(Quaternion.RotateTowards(rotation, needRotation, AngularSpeed * Time.fixedDeltaTime));
            }
        }
    }

    public override void InterpolateMove(ref Vector3 position, ref Quaternion rotation, float AngularSpeed) {
        float startTime = Time.fixedTime;
        float endTime = Time.time;

        if(MathUtils.CheckPrecision(Vector3.Distance(endPosition, position)) != 0) {
            position = Vector3.MoveTowards(startPosition, endPosition, stepVel * (endTime - startTime));
        }

        if(MathUtils.CheckPrecision(Quaternion.Angle(endRotation, rotation)) != 0) {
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
