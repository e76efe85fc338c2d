/*
 * Moves a unit either in a straight line by its preferred velocity or along a quadratic or cubic
 * Bezier curve taken from the path. PathPart starts a curve when the first supplied point is
 * marked 3 or 4, storing the control points and an estimated length. CalculateEndParams then
 * advances the curve parameter by one step's share of that length on each call. Once the parameter
 * passes 1, bezierMode returns to 0 and straight movement resumes. InterpolateMove evaluates the
 * curve, or the straight segment, at the time elapsed within the step.
 */
using UnityEngine;

public class MovementProviderBezier : MovementProviderBase {

    private float stepVel;
    private Vector3 point1;
    private Vector3 point2;
    private Vector3 point3;
    private Vector3 point4;
    private float length;
    private float startT;
    private float endT;
    /// <summary>
    /// Holds 0 for straight movement, and 3 or 4 while a curve with that many control points is
    /// being followed.
    /// </summary>
    int bezierMode;

    public override void CalculateEndParams(Vector3 position, Vector3 endPos, Quaternion rotation, Vector3 prefVelocity, float AngularSpeed) {
        // A zero angular speed leaves every stored value untouched.
        if(AngularSpeed == 0) {
            return;
        }
        if(MathUtils.CheckHighPrecision(prefVelocity.magnitude) == 0) {
            endPosition = position;
            endRotation = rotation;
            return;
        }
        startPosition = position;
        startRotation = rotation;

        if(bezierMode == 3 || bezierMode == 4) {
            // prefVelocity is a per-step displacement, so length over its magnitude is the number
            // of steps the curve takes. Length 10 and speed 2 give 5 steps, with t rising by 0.2
            // per call.
            float pathTime = length / prefVelocity.magnitude;
            startT = endT;
            endT += 1/pathTime;

            if(endT <= 1) {
                if(bezierMode == 3) Bezier3Params(endT, out endPosition, out endRotation);
                else Bezier4Params(endT, out endPosition, out endRotation);
                // stepVel here is in curve parameter per second, which InterpolateMove adds to
                // startT.
                stepVel = (endT - startT) / Time.fixedDeltaTime;
            } else {
                // Once t passes 1 the curve is dropped, and the same call falls through to
                // straight movement below.
                bezierMode = 0;
            }
        }

        if(bezierMode == 0) {
            // This speed makes MoveTowards cover the whole of prefVelocity after one
            // Time.fixedDeltaTime.
            stepVel = prefVelocity.magnitude / Time.fixedDeltaTime;
            endPosition = position + prefVelocity;

            //задать поворот
            Quaternion needRotation = MathUtils.CheckHighPrecision(Quaternion.LookRotation(prefVelocity));
            endRotation = MathUtils.CheckHighPrecision(Quaternion.RotateTowards(rotation, needRotation, AngularSpeed * Time.fixedDeltaTime));
        }
    }

    public override int PathPart(PPoint? p1, PPoint? p2, PPoint? p3, PPoint? p4) {
        // Without a second and third point no curve can start, so 0 is returned with nothing
        // changed.
        if(!p2.HasValue || !p3.HasValue ) {
            return 0;
        }
        // The parameter restarts at 0 only when no curve is active. While a curve is active, both
        // branches below are skipped and the current mode is returned, so new points are ignored
        // until it finishes.
        if(bezierMode == 0) endT = 0;
        if(p1.Value.isBezier == 3 && bezierMode == 0) {
            bezierMode = 3;
            point1 = p1.Value.p;
            point2 = p2.Value.p;
            point3 = p3.Value.p;
            length = Bezier3Length(point1, point2, point3);
        } else if(p1.Value.isBezier == 4 && bezierMode == 0) {
            bezierMode = 4;
            point1 = p1.Value.p;
            point2 = p2.Value.p;
            point3 = p3.Value.p;
            point4 = p4.Value.p;
            length = Bezier4Length(point1, point2, point3, point4);
        }
        return bezierMode;
    }

    /// <summary>
    /// Approximates the curve length by the straight distance from the first to the last control
    /// point.
    /// </summary>
    private float Bezier3Length(Vector3 p1, Vector3 p2, Vector3 p3) {
        return Vector3.Distance(p3, p1);
    }

    private float Bezier4Length(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4) {
        // mid is the midpoint of p2 and p3. The cubic's length is estimated as the sum of the
        // chords p1 to mid and mid to p4.
        Vector3 mid = p3 - p2;
        mid.Normalize();
        mid *= Vector3.Distance(p3, p2) / 2;
        mid += p2;

        return Bezier3Length(p1, p2, mid) + Bezier3Length(mid, p3, p4);
    }

    private void Bezier3Params(float t, out Vector3 p, out Quaternion r) {
        // De Casteljau evaluation: points are interpolated between neighbours at t, then between
        // those results. The last difference is the tangent, so the unit faces along the curve.
        Vector3 p12 = (point2 - point1) * t + point1;
        Vector3 p23 = (point3 - point2) * t + point2;
        r = Quaternion.LookRotation(p23 - p12);
        p = (p23 - p12) * t + p12;
    }

    private void Bezier4Params(float t, out Vector3 p, out Quaternion r) {
        Vector3 p12 = (point2 - point1) * t + point1;
        Vector3 p23 = (point3 - point2) * t + point2;
        Vector3 p34 = (point4 - point3) * t + point3;
        Vector3 p123 = (p23 - p12) * t + p12;
        Vector3 p234 = (p34 - p23) * t + p23;

        r = Quaternion.LookRotation(p234 - p123);
        p = (p234 - p123) * t + p123;
    }

    public override void InterpolateMove(ref Vector3 position, ref Quaternion rotation, float AngularSpeed) {
        float startTime = Time.fixedTime;
        // endTime - startTime is the time since the current fixed step began. Positions are
        // therefore recomputed from the start pose each frame instead of being accumulated.
        float endTime = Time.time;

        if (bezierMode == 3) {
            Bezier3Params(startT + stepVel * (endTime - startTime), out position, out rotation);
        } else if (bezierMode == 4) {
            Bezier4Params(startT + stepVel * (endTime - startTime), out position, out rotation);
        } else {
            if(endPosition != position) {
                position = Vector3.MoveTowards(startPosition, endPosition, stepVel * (endTime - startTime));
            }
            if(endRotation != rotation) {
                rotation = MathUtils.CheckHighPrecision(Quaternion.RotateTowards(
                            startRotation,
                            endRotation,
                            AngularSpeed * (endTime - startTime)));
            }
        }
    }

    public override void FinishInterpolation(ref Vector3 position, ref Quaternion rotation) {
        // Snaps to the step's target so the next step starts exactly from it.
        position = endPosition;
        rotation = endRotation;
    }
}
