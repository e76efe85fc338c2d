/*
 * Shared state and call contract for per-unit movement strategies. CalculateEndParams sets a start
 * and end position and rotation for one fixed step. InterpolateMove places the unit between them
 * using the time elapsed since Time.fixedTime, and FinishInterpolation snaps it to the end pose.
 */
using UnityEngine;

public abstract class MovementProviderBase {
    protected Quaternion endRotation;
    protected Vector3 endPosition;
    protected Quaternion startRotation;
    protected Vector3 startPosition;

    /// <summary>
    /// Index of the last path corner passed: -1 until NewPath restarts it at 1. NextPathPoint moves
    /// it forward by one or jumps to a given id.
    /// </summary>
    public int lastPassedCorner = -1;

    /// <summary>
    /// Only the end pose changes here; the unit reaches it as InterpolateMove heads there or on the
    /// next FinishInterpolation.
    /// </summary>
    public void ForcePosition(Vector3 position) {
        endPosition = position;
    }

    public void ForceRotation(Quaternion rotation) {
        endRotation = rotation;
    }

    public void NextPathPoint(int id = -1) {
        if(id == -1) {
            lastPassedCorner++;
        } else {
            lastPassedCorner = id;
        }
    }

    public void NewPath() {
        lastPassedCorner = 1;
    }

    public abstract void CalculateEndParams(Vector3 position, Vector3 endPosition, Quaternion rotation, Vector3 prefVelocity, float AngularSpeed);

    public abstract void InterpolateMove(ref Vector3 position, ref Quaternion rotation, float AngularSpeed);
    public abstract void FinishInterpolation(ref Vector3 position, ref Quaternion rotation);

    public virtual int PathPart(PPoint? p1, PPoint? p2, PPoint? p3, PPoint? p4) {
        return 0;
    }
}
