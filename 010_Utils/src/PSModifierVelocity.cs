/*
 * Moves particles each frame with a speed model. InitParticle gives each particle a random unit
 * direction, a start speed, a target speed along that same direction and an acceleration.
 * UpdateParticles then steps the speed toward the target and adds velocity × deltaTime to
 * localPosition. With StartInPSDimension set, the localToWorldMatrix captured at spawn rotates
 * each step's offset. The nested descriptor classes pass settings between a descriptor object and
 * a PSModifierVelocity.
 */
using UnityEngine;
using System.Collections.Generic;



public class PSModifierVelocity : PSModifierBase
{
    
    
    /// <summary>
    /// Apply copies the acceleration pair into a PSModifierVelocity and GetValue copies it back;
    /// neither method transfers the targetVelocity fields.
    /// </summary>
    public new class HCPSVelocityDesc : HCPSBaseDesc
    {
        public Vector3 targetVelocity;
        public Vector3 targetVelocityScatter;

        public float acceleration;
        public float accelerationScatter;

        public HCPSVelocityDesc ()
        {
            targetVelocity = Vector3.zero;
            targetVelocityScatter = Vector3.zero;

            acceleration = 0.0f;
            accelerationScatter = 0.0f;
        }

        public HCPSVelocityDesc ( Vector3 _targetVelocity, Vector3 _targetVelocityScatter, float _acceleration, float _accelerationScatter)
        {
            targetVelocity = _targetVelocity;
            targetVelocityScatter = _targetVelocityScatter;

            acceleration = _acceleration;
            accelerationScatter = _accelerationScatter;
        }


        public void Apply( PSModifierBase target )
        {
            PSModifierVelocity psMod = target as PSModifierVelocity;

            if (psMod != null)
            {
                psMod.acceleration = acceleration;
                psMod.accelerationScatter = accelerationScatter;
            }
        }

        /// <summary>
        /// Returns false, and leaves this descriptor unchanged, when target is null or is another
        /// modifier type.
        /// </summary>
        public bool GetValue( PSModifierBase target )
        {
            bool successfully = false;

            PSModifierVelocity psMod = target as PSModifierVelocity;

            if (psMod != null)
            {
                successfully = true;

                acceleration = psMod.acceleration;
                accelerationScatter = psMod.accelerationScatter;
            }

            return successfully;
        }
    };

    public class HCPSVelocityDesc_Velocity : HCPSBaseDesc
    {
        public Vector3 targetVelocity;
        public Vector3 targetVelocityScatter;

        public HCPSVelocityDesc_Velocity()
        {
            targetVelocity = Vector3.zero;
            targetVelocityScatter = Vector3.zero;
        }

        public HCPSVelocityDesc_Velocity(Vector3 _targetVelocity, Vector3 _targetVelocityScatter)
        {
            targetVelocity = _targetVelocity;
            targetVelocityScatter = _targetVelocityScatter;
        }


        public void Apply(PSModifierBase target)
        {
            PSModifierVelocity psMod = target as PSModifierVelocity;

            if (psMod != null)
            {
            }
        }

        /// <summary>
        /// Reads no fields; the result is true exactly when target is a PSModifierVelocity.
        /// </summary>
        public bool GetValue(PSModifierBase target)
        {
            bool successfully = false;

            PSModifierVelocity psMod = target as PSModifierVelocity;

            if (psMod != null)
            {
                successfully = true;
            }

            return successfully;
        }
    };

    public class HCPSVelocityDesc_Acceleration : HCPSBaseDesc
    {
        public float acceleration;
        public float accelerationScatter;

        public HCPSVelocityDesc_Acceleration()
        {
            acceleration = 0.0f;
            accelerationScatter = 0.0f;
        }

        public HCPSVelocityDesc_Acceleration(float _acceleration, float _accelerationScatter)
        {
            acceleration = _acceleration;
            accelerationScatter = _accelerationScatter;
        }


        public void Apply(PSModifierBase target)
        {
            PSModifierVelocity psMod = target as PSModifierVelocity;

            if (psMod != null)
            {
            }
        }

        /// <summary>
        /// As in the velocity descriptor, only the type check decides the result.
        /// </summary>
        public bool GetValue(PSModifierBase target)
        {
            bool successfully = false;

            PSModifierVelocity psMod = target as PSModifierVelocity;

            if (psMod != null)
            {
                successfully = true;
            }

            return successfully;
        }
    };

    /// <summary>
    /// Per-axis centre and half-width for the random start direction; each component is drawn from
    /// centre ± scatter before the vector is normalized.
    /// </summary>
    public Vector3 velocityDirection;
    public Vector3 velocityDirectionScatter;

    /// <summary>
    /// When set, each particle captures its localToWorldMatrix at init, and that matrix rotates its
    /// per-frame offsets.
    /// </summary>
    public bool StartInPSDimension;

    /// <summary>
    /// Start and target speeds are scalars; InitParticle multiplies the unit direction by a
    /// scattered value of each.
    /// </summary>
    public float startVelocity;
    public float startVelocityScatter;

    public float targetVelocity;
    public float targetVelocityScatter;

    /// <summary>
    /// Speed change per second; its sign picks the speed-up or the slow-down branch in
    /// UpdateParticles.
    /// </summary>
    public float acceleration;
    public float accelerationScatter;

    /// <summary>
    /// Scratch vector shared by all InitParticle calls; each call overwrites all three components.
    /// </summary>
    private Vector3 startVelocityDirection = new Vector3(0.0f, 0.0f, 0.0f);
    
    public override void Init()
    {
        base.Init();
    }
    
    public override void UpdateParticles(System.Collections.Generic.List<HCParticle> _particles, float deltaTime)
    {
        base.UpdateParticles(_particles, deltaTime);

        for (int i = 0; i < _particles.Count; i++)
        {
            
            var lenCurVelocity = _particles[i].currentVelocity.magnitude;
            var lenTargetVelocity = _particles[i].targetVelocity.magnitude;

            // Positive acceleration raises the speed by acceleration × deltaTime, clamped at the
            // target speed. Example: speed 2, target 5, acceleration 4, deltaTime 0.5 gives 4; the
            // next step gives 6, which is clamped to 5.
            if (_particles[i].acceleration > 0.0f)
            {
                if (lenCurVelocity < lenTargetVelocity)
                {
                    float ftmp = _particles[i].acceleration * deltaTime;
                    float dif = ftmp + lenCurVelocity;
                    if (dif > lenTargetVelocity)
                    {
                        dif = lenTargetVelocity;
                    }

                    // Velocity is rebuilt along the target direction, so the direction follows
                    // targetVelocity whenever the speed changes.
                    _particles[i].currentVelocity = Vector3.Normalize(_particles[i].targetVelocity) * dif;
                }
            }
            else
            {
                // With zero or negative acceleration, and only while the target speed is below the
                // current speed, the non-positive step is added and clamped so speed stops at the
                // target. Example: speed 5, target 1, acceleration -6, deltaTime 0.5 gives 2; the
                // next step gives -1, clamped to 1. Zero acceleration leaves the speed unchanged.
                if (lenTargetVelocity < lenCurVelocity)
                {
                    float ftmp = _particles[i].acceleration * deltaTime;
                    float dif = ftmp + lenCurVelocity;
                    if (dif < lenTargetVelocity)
                    {
                        dif = lenTargetVelocity;
                    }

                    _particles[i].currentVelocity = Vector3.Normalize(_particles[i].targetVelocity) * dif;
                }
            }

            Vector3 tmpVal = _particles[i].currentVelocity * deltaTime;

            if (StartInPSDimension)
            {
                // Builds a pure translation by the offset and clears startedMatrix's translation,
                // so the product's last column is the offset transformed by the captured rotation
                // and scale alone.
                Matrix4x4 obj1mtx = Matrix4x4.identity;
                obj1mtx[0, 3] = tmpVal.x;
                obj1mtx[1, 3] = tmpVal.y;
                obj1mtx[2, 3] = tmpVal.z;
                obj1mtx[3, 3] = 1.0f;

                _particles[i].startedMatrix[0, 3] = 0.0f;
                _particles[i].startedMatrix[1, 3] = 0.0f;
                _particles[i].startedMatrix[2, 3] = 0.0f;
                _particles[i].startedMatrix[3, 3] = 1.0f;

                obj1mtx = _particles[i].startedMatrix * obj1mtx;

                tmpVal.x = obj1mtx.GetColumn(3).x;
                tmpVal.y = obj1mtx.GetColumn(3).y;
                tmpVal.z = obj1mtx.GetColumn(3).z;
            }

            // The offset is added to local position, so movement accumulates frame by frame.
            _particles[i].gameObject.transform.localPosition += tmpVal;
        }

    }

    public override void InitParticle(HCParticle particle)
    {
        base.InitParticle(particle);

        // The matrix is captured only here, and the StartInPSDimension branch of UpdateParticles
        // reads it.
        if (StartInPSDimension)
        {
            particle.startedMatrix = particle.gameObject.transform.localToWorldMatrix;
        }
        
        particle.acceleration = MathUtils.GetScatteredRand(acceleration, accelerationScatter);

        // Each axis is drawn independently within centre ± scatter. Example: direction (0,1,0)
        // with zero scatter gives (0,1,0), and a start speed of 2 then yields velocity (0,2,0).
        startVelocityDirection.x = UnityEngine.Random.Range(velocityDirection.x - velocityDirectionScatter.x, velocityDirection.x + velocityDirectionScatter.x);
        startVelocityDirection.y = UnityEngine.Random.Range(velocityDirection.y - velocityDirectionScatter.y, velocityDirection.y + velocityDirectionScatter.y);
        startVelocityDirection.z = UnityEngine.Random.Range(velocityDirection.z - velocityDirectionScatter.z, velocityDirection.z + velocityDirectionScatter.z);

        particle.currentVelocity = startVelocityDirection;
        particle.currentVelocity.Normalize();

        // The target starts in the same direction as the current velocity; the two speed
        // multipliers below give them different magnitudes.
        particle.targetVelocity = particle.currentVelocity;

        particle.currentVelocity = particle.currentVelocity * MathUtils.GetScatteredRand(startVelocity, startVelocityScatter);
        particle.targetVelocity = particle.targetVelocity * MathUtils.GetScatteredRand(targetVelocity, targetVelocityScatter);
    }
};
