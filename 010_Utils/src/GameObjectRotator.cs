/*
 * Turns a transform about one local axis toward a target angle at a set angular speed. The angle
 * is tracked in currentAngle, which starts at 0, and Rotate and FinishRotation write it to the
 * transform. Process moves it one step per call using Time.deltaTime, and SetRotationTowardsAngle
 * can limit how far ahead the target lies. The completion checks compare currentAngle, not the
 * transform.
 */
using UnityEngine;

public class GameObjectRotator
{
    /// <summary>
    /// A difference at or below this many degrees is finished by snapping to the target in Process,
    /// and counts as done in IsRotationDone.
    /// </summary>
    private const float ROTATION_ANGLE_THRESHOLD = 0.5f;

    private readonly Transform rotationTarget;

    private float targetAngle;
    private float currentAngle;
    private float angularVelocity;
    private float nearlyDoneThreshold;

    private readonly MathUtils.CartesianAxis rotationAxis;

    public GameObjectRotator(Transform target, MathUtils.CartesianAxis rotationAxis)
    {
        this.rotationTarget = target;

        this.currentAngle = 0;
        this.targetAngle = 0;
        this.angularVelocity = 0;

        this.nearlyDoneThreshold = ROTATION_ANGLE_THRESHOLD;
        this.rotationAxis = rotationAxis;
    }

    public float TargetAngle
    {
        get { return targetAngle; }
        set
        {
            targetAngle = MathUtils.SimpifyAngle(value);
            if (targetAngle < MathUtils.Precision)
                targetAngle = 0; // rotate to zero exactly
        }
    }

    public void SetRotationTowardsAngle(float angle, float deltaTime)
    {
        // DeltaAngle takes the shortest signed way round. With current 10, angle 100, velocity 90
        // and deltaTime 0.5, the step is capped at 45, so the target becomes 55.
        float angleDif = MathUtils.CheckHighPrecision(Mathf.DeltaAngle(this.currentAngle, angle));
        float maxRotationAngle = this.angularVelocity * deltaTime;
        if (Mathf.Abs(angleDif) < maxRotationAngle)
        {
            this.TargetAngle = this.currentAngle + angleDif;
        }
        else
        {
            this.TargetAngle = this.currentAngle + Mathf.Sign(angleDif) * maxRotationAngle;
        }
    }

    public float AngularVelocity
    {
        get { return angularVelocity; }
        set { angularVelocity = value; }
    }

    public float NearlyDoneThreshold
    {
        get { return nearlyDoneThreshold; }
        set { nearlyDoneThreshold = value; }
    }

    /// <summary>
    /// Uses the fixed 0.5° threshold; NearlyDoneThreshold applies only to IsRotationAngleNearTo.
    /// </summary>
    public bool IsRotationDone()
    {
        return CheckRotationState(targetAngle, ROTATION_ANGLE_THRESHOLD);
    }

    public bool IsRotationAngleNearTo(float angle)
    {
        return CheckRotationState(angle, nearlyDoneThreshold);
    }

    private bool CheckRotationState(float angle, float angleThreshold)
    {
        float angleDifference = Mathf.DeltaAngle(this.currentAngle, angle);
        return Mathf.Abs(angleDifference) <= angleThreshold;
    }

    public void Process()
    {
        float angleDifference = MathUtils.CheckHighPrecision(Mathf.DeltaAngle(currentAngle, targetAngle));
        float absAngleDif = Mathf.Abs(angleDifference);

        // With velocity 90 and deltaTime 0.02, each step is 1.8°. Once the remaining difference is
        // within one step, or within 0.5°, the angle snaps to the target, so it never overshoots.
        // With an AngularVelocity of zero the angle does not change unless the difference is
        // already within 0.5°.
        if (absAngleDif > ROTATION_ANGLE_THRESHOLD)
        {
            float angleStep = this.angularVelocity * Time.deltaTime * Mathf.Sign(angleDifference);
            float absAngleStep = Mathf.Abs(angleStep);
            if (absAngleStep < absAngleDif)
            {
                this.Rotate(angleStep);
            }
            else
            {
                this.FinishRotation();
            }
        }
        else
        {
            this.FinishRotation();
        }
    }

    public void Finish()
    {
        FinishRotation();
    }

    private float RetriveCurrentAngle()
    {
        // Reads the local Euler angle of the configured axis and normalizes it with SimpifyAngle.
        Vector3 vector = MathUtils.CheckHighPrecision(rotationTarget.localEulerAngles);
        float angle = 0f;

        switch (this.rotationAxis)
        {
            case MathUtils.CartesianAxis.X_Axis:
                angle = vector.x;
                break;
            case MathUtils.CartesianAxis.Y_Axis:
                angle = vector.y;
                break;
            case MathUtils.CartesianAxis.Z_Axis:
                angle = vector.z;
                break;
        }

        return MathUtils.SimpifyAngle(angle);
    }

    private void Rotate(float angle)
    {
        currentAngle += angle;
        TransformUtils.SetLocalRotationAroundAxis(rotationTarget, currentAngle, rotationAxis);
    }

    private void FinishRotation()
    {
        currentAngle = targetAngle;
        TransformUtils.SetLocalRotationAroundAxis(rotationTarget, targetAngle, rotationAxis);
    }

    public float CurrentAngle
    {
        get { return currentAngle; }
    }
}
