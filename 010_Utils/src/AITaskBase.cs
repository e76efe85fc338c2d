using System;
using UnityEngine;

/// <summary>
/// Base for one entry on a unit's movement task stack; the stack calls Start, Pause, Resume and
/// Stop as tasks are pushed and popped.
/// </summary>
public abstract class AITaskBase
{
    /// <summary>
    /// Weak, so a task held elsewhere does not keep a destroyed owner alive; GetOwner then returns
    /// null.
    /// </summary>
    private WeakReference                 ownerRef;

    public abstract void                Start();
    public abstract void                Suspend();
    /// <summary>
    /// Pause is sent to the task under a newly pushed one; Suspend is sent to lower tasks when a
    /// behavior replaces the stack.
    /// </summary>
    public abstract void                Pause(); // Same as suspend, but might be useful for ITaskWithIntentions and such.
    public abstract void                Resume();
    public abstract void                Stop();
    public abstract void                Update();
    public abstract void                FixedUpdate();

    public AITaskBase(ObvoNexGameObject sgo)
    {
        ownerRef = new WeakReference(sgo);
    }

    protected ObvoNexGameObject        GetOwner()
    {
        return ownerRef.Target as ObvoNexGameObject;
    }

    // This function raises when task detached from behavior. Task may continue work detached from any logic,
    // and even have ability to retach itself (necessary for complex things like formations, or certain tasks
    // which have long duration relative to possible behavior or capabilities changes).
    public virtual void                 Detach()
    {
        // After Detach, GetOwner throws on the null reference, so a detached task must not reach
        // its owner.
        ownerRef = null;
    }
}//AITaskBase
