/*
 * Emits pooled HCParticle objects at a randomized rate and runs the modifier components on the
 * same GameObject over them. Start collects the modifiers, keeps the start/stop ones aside as
 * emission gates, and registers the system with the battle particle system controller. Each
 * UpdateSystem call ticks the gates, may birth a particle when the birth timer runs out, and then
 * lets modifiers update particles and flag them for release. Particles are taken from and returned
 * to the shared particle controller, keyed by particlePrefab. SetParam and GetParam pass
 * descriptors to the modifiers, and only modifiers of the matching type act on them.
 */
using UnityEngine;
using System.Collections.Generic;

public class HCParticleSystem : MonoBehaviour
{

    /*********************************************************
    *			new-Public
    *********************************************************/
    public int							maxParticleCount;

    /// <summary>
    /// Births per second; the delay between births is drawn between 1/(bornFrequency -
    /// scatterBornFrequency) and 1/(bornFrequency + scatterBornFrequency).
    /// </summary>
    public float						bornFrequency;

    public float						scatterBornFrequency;

    public string						particlePrefab;

    public ObvoNexGameObject			visibleSignalObject;

    /// <summary>
    /// When false, new particles are moved under the game world after being placed at the emitter,
    /// so they stay where they were born instead of following the emitter.
    /// </summary>
    public bool							localParticles;

    /*********************************************************
    *			new-Protected/Private
    *********************************************************/
    private Transform					myTransform;

    private List<HCParticle>			myParticles;

    /// <summary>
    /// Seconds left until the next birth.
    /// </summary>
    private float						myTimer;

    private Vector3						startParticlePosition			= new Vector3(0.0f, 0.0f, 0.0f);
    private Quaternion					startParticleAngles				= Quaternion.Euler(0.0f, 0.0f, 0.0f);
    private Vector3						startParticleScale				= new Vector3(1.0f, 1.0f, 1.0f);

    /// <summary>
    /// Cleared by Stop, which halts births only; live particles keep updating until they are
    /// released.
    /// </summary>
    private bool						isPlaying;

    private ParticlesController			particleController;

    private List<PSModifierStartStopBase> startStopModifiers;

    private PSModifierBase[]			myModifiers;

    // Use this for initialization
    void Start()
    {
        startStopModifiers = new List<PSModifierStartStopBase>();

        myTransform = gameObject.transform;
        particleController = null;

        myParticles = new List<HCParticle>();

        // The first birth waits one random interval instead of happening on the first update.
        myTimer = GetNewBornTime();

        isPlaying = true;

        if (bornFrequency < scatterBornFrequency)
        {
            DebugExtension.LogError("scatterBornFrequency can't lower as bornFrequency");
        }

        if (bornFrequency <= 0.0f)
        {
            DebugExtension.LogError("bornFrequency must be greater than 0");
        }

        // Every PSModifierBase component on this GameObject, in GetComponents order, which is also
        // the order in which they initialize and update particles.
        myModifiers = GetComponents<PSModifierBase>();
        for (int i = 0; i < myModifiers.Length; i++)
        {
            PSModifierStartStopBase tempStartStop = myModifiers[i] as PSModifierStartStopBase;
            if (tempStartStop != null)
            {
                startStopModifiers.Add(tempStartStop);
            }
        }

        ParticleSystemController psControler = BattleControllers.GetPSController();
        if (psControler != null)
        {
            psControler.RegisterParticleSystem(this);
        }
    }

    private bool IsVisibleGranted()
    {
        bool result = true;
        if (visibleSignalObject != null)
        {
            result = visibleSignalObject.IsVisible() && visibleSignalObject.gameObject.activeSelf;
        }

        return result;
    }

    public void ExternalUpdate()
    {
        UpdateSystem(Time.deltaTime);
    }

    public void UpdateSystem(float deltaTime)
    {
        bool isActive = true;

        // If there are start/stop modifiers and the system is playing, births need at least one of
        // them to grant; otherwise the gate stays open and the isPlaying check below decides.
        if (startStopModifiers.Count > 0 && isPlaying)
        {
            isActive = false;
            for (int i = 0; i < startStopModifiers.Count; i++)
            {
                startStopModifiers[i].UpdateSystem(this, deltaTime);
                isActive = isActive || startStopModifiers[i].IsGranted();
            }
        }

        if (isActive)
        {
            if (CanCreateNewParticle() && isPlaying && IsVisibleGranted() && bornFrequency != 0.0f)
            {
                // The overshoot is discarded because the timer is reset to 0 before the next
                // interval is added. A timer at 0.05 with a 0.25 s frame drops to -0.2, births one
                // particle and restarts at the new interval, so positive intervals allow one birth
                // per update at most.
                myTimer -= deltaTime;
                while (myTimer < 0.0f)
                {
                    myTimer = 0.0f;
                    if (TryBornNewParticle())
                    {
                        myTimer += GetNewBornTime();
                    }
                    else
                    {
                        // When no particle can be had, the timer stays at 0 and the birth is
                        // retried on the next update.
                        break;
                    }
                }
            }
        }
        // Particles keep updating even while emission is gated off or stopped.
        UpdateParticles();	
    }

    private void UpdateParticles()
    {
        for (int i = 0; i < myModifiers.Length; i++)
        {
            // Modifiers receive Time.deltaTime here, not the deltaTime passed to UpdateSystem.
            myModifiers[i].UpdateParticles(myParticles, Time.deltaTime);
        }

        int index = 0;

        // Released particles are removed in place, so index only advances past a particle that
        // stays; each remaining particle then rebuilds its vertices if its scale or rotation
        // changed.
        while (index < myParticles.Count)
        {
            if (myParticles[index].needRelease)
            {
                HCParticle tempParticle = myParticles[index];
                GameObjectUtils.SetVisibleRecursively(tempParticle.gameObject, false);
                // Hidden before it goes back to the pool, so it is not drawn until it is born
                // again.
                particleController.ReturnParticle(particlePrefab, tempParticle);
                myParticles.RemoveAt(index);
            }
            else
            {
                myParticles[index].CalculateTransform();
                index++;
            }
        }
    }

    private bool CanCreateNewParticle()
    {
        return myParticles.Count < maxParticleCount;
    }

    private bool TryBornNewParticle()
    {
        bool result = false;
        // The particle controller is fetched on the first birth attempt after the battle
        // controllers report ready; until then every birth attempt fails.
        if (particleController == null && BattleControllers.IsInited())
        {
            particleController = BattleControllers.GetParticleController();
        }

        if (myParticles.Count < maxParticleCount && particleController != null)
        {
            HCParticle newParticle = particleController.GetParticle(particlePrefab);
            if (newParticle != null)
            {
                // Parenting to the emitter first makes the local position, rotation and scale
                // reset place the particle exactly at the emitter.
                newParticle.transform.parent = myTransform;
                newParticle.transform.localPosition = startParticlePosition;
                newParticle.transform.localRotation = startParticleAngles;
                newParticle.transform.localScale = startParticleScale;
                if (!localParticles)
                {
                    newParticle.transform.parent = GameWorld.GetInstance().gameObject.transform;
                }

                myParticles.Add(newParticle);
                newParticle.SetParticleSystem(this);

                GameObjectUtils.SetVisibleRecursively(newParticle.gameObject, true);
                // Init runs before the modifiers' InitParticle, so the release flag is cleared
                // before lifetime, scale and rotation values are drawn.
                newParticle.Init();
                for (int i = 0; i < myModifiers.Length; i++)
                {
                    myModifiers[i].InitParticle(newParticle);
                }

                result = true;
            }
        }

        return result;
    }

    private float GetNewBornTime()
    {
        // For bornFrequency 10 and scatterBornFrequency 2, the delay falls between 1/8 = 0.125 s
        // and 1/12, about 0.083 s.
        return Random.Range(1.0f / (bornFrequency - scatterBornFrequency), 1.0f / (bornFrequency + scatterBornFrequency));		
    }

    public void SetParam(PSModifierBase.HCPSBaseDesc componentParam)
    {
        for (int i = 0; i < myModifiers.Length; i++)
        {
            myModifiers[i].SetParam(componentParam);
        }
    }

    public bool GetParam(PSModifierBase.HCPSBaseDesc componentParam)
    {
        bool result = false;
        for (int i = 0; i < myModifiers.Length; i++)
        {
            // Stops at the first modifier whose type matches the descriptor, which then holds that
            // modifier's current values.
            if (myModifiers[i].GetParam(componentParam))
            {
                result = true;
                break;
            }
        }

        return result;
    }

    public void Play()
    {
        // Start/stop modifiers are reset only when a stopped system starts playing, so calling
        // Play while already playing does not restart their timers.
        if (!isPlaying)
        {
            for (int i = 0; i < startStopModifiers.Count; i++)
            {
                startStopModifiers[i].Init();
            }
        }
        isPlaying = true;
    }

    public void Stop()
    {
        isPlaying = false;
    }

    public bool IsNeedUpdate()
    {
        // A stopped system still needs updates while it has live particles, so that they keep
        // ageing and get released.
        return (isPlaying || myParticles.Count > 0);
    }

    //==========================================

    public float BornFrequency
    {
        get
        {
            return bornFrequency;
        }
        set
        {
            bornFrequency = value;
        }
    }

    public float ScatterBornFrequency
    {
        get
        {
            return scatterBornFrequency;
        }
        set
        {
            scatterBornFrequency = value;
        }
    }

    public int MaxParticleCount
    {
        get
        {
            return maxParticleCount;
        }
        set
        {
            maxParticleCount = value;
        }
    }
}
