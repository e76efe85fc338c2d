/*
 * Moves a unit like a tracked vehicle: it does not move while it still has more than one step of
 * turning to do. CalculateEndParams splits each step into turning and driving according to how
 * long the needed rotation takes at AngularSpeed. InterpolateMove finishes the rotation before
 * starting any translation.
 */
using System;
using UnityEngine;

public class MovementProviderTrack : MovementProviderBase {
    private float stepVel;

    public override void CalculateEndParams(Vector3 position, Vector3 endPos, Quaternion rotation, Vector3 prefVelocity, float AngularSpeed) {
        if (AngularSpeed == 0) {
            return;
        }

        startRotation = rotation;
        startPosition = position;

        float posDif = prefVelocity.magnitude;
        float posDifCheck = MathUtils.CheckHighPrecision(posDif);

        if (posDifCheck == 0) {
            endPosition = position;
            endRotation = rotation;
            return;
        }

        Quaternion needRotation = MathUtils.CheckHighPrecision(Quaternion.LookRotation(prefVelocity));

        float angle = Quaternion.Angle(startRotation, needRotation);
        // The angle is rounded to 0.1 degree, so angles under 0.05 become 0 and take the
        // straight-drive branch.
        angle = (float)Math.Round(angle, 1);

        if (angle < 0)
        {
            angle = 360 + angle;
        }

        if (angle > 180) {
            angle = 360 - angle;
        }

        float estimatedTime = angle / (AngularSpeed * Time.fixedDeltaTime);

        // estimatedTime is the fraction of a step the turn needs. A value of 1 or more means the
        // whole step is spent rotating on the spot.
        if (estimatedTime >= 1) {
            //стоим на месте. успеваем развернуться
            endPosition = position;
            endRotation = MathUtils.CheckHighPrecision(Quaternion.RotateTowards(rotation, needRotation, AngularSpeed * Time.fixedDeltaTime));
        } else if (estimatedTime > 0 && estimatedTime < 1) {
            // On a part-turn step, time is the seconds the turn takes, and the velocity is scaled
            // to the remainder of the step. With Time.fixedDeltaTime 0.02, AngularSpeed 90 and
            // angle 0.9, time is 0.01 and the unit drives half of prefVelocity.
            float time = angle / AngularSpeed;

            Vector3 newVel = prefVelocity * ((Time.fixedDeltaTime - time) / Time.fixedDeltaTime);
            endPosition = position + newVel;
            stepVel = newVel.magnitude / Time.fixedDeltaTime;

            endRotation = MathUtils.CheckHighPrecision(Quaternion.RotateTowards(rotation, needRotation, AngularSpeed * Time.fixedDeltaTime));
        } else {
            // When the angle rounds to 0, the unit drives the full prefVelocity with its rotation
            // unchanged.
            stepVel = posDif / Time.fixedDeltaTime;
            endPosition = position + prefVelocity;
            //задать поворот
            endRotation = rotation;
        }
    }

    public override void InterpolateMove(ref Vector3 position, ref Quaternion rotation, float AngularSpeed) {
        float startTime = Time.fixedTime;
        float endTime = Time.time;

        // Rotation has priority: position only changes once the rotation is within
        // MathUtils.CheckPrecision of endRotation.
        if (endRotation != rotation && MathUtils.CheckPrecision(Quaternion.Angle(endRotation, rotation)) != 0)
        {
            rotation = MathUtils.CheckHighPrecision(Quaternion.RotateTowards(
                startRotation, 
                endRotation, 
                AngularSpeed*(endTime-startTime)));
        }
        else if(MathUtils.CheckPrecision(Vector3.Distance(endPosition, position)) != 0) { 
            position = Vector3.MoveTowards(startPosition, endPosition, stepVel * (endTime - startTime));
        }
    }

    public override void FinishInterpolation(ref Vector3 position, ref Quaternion rotation) {
        position = endPosition;
        rotation = endRotation;
    }
}
