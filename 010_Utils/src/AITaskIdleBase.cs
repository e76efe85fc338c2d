/*
 * ITaskWithIntentPursuit lets a task pop itself and pass an intent target on to the task below.
 * AITaskIdleBase implements it by forwarding to the abstract OnTargetAcquired, and keeps a
 * nullable pointOfReturn for subclasses. Its lifecycle methods are empty, and Pause delegates to
 * Suspend.
 */
using UnityEngine;

public interface ITaskWithIntentPursuit
{
    // This method is called by child tasks which serving for approaching target using intent by another task that has information about intent.
    void NotifyTargetAcquired(ObvoNexGameObject targetSeeker, int weaponIndex);
}


public abstract class AITaskIdleBase : AITaskBase, ITaskWithIntentPursuit
{
	//=========================================================================
    protected Vector3? pointOfReturn;
	
	//=========================================================================
    protected abstract void OnTargetAcquired(ObvoNexGameObject targetSeeker, int weaponIndex);

	//=========================================================================
    public AITaskIdleBase(ObvoNexGameObject dgo) : base(dgo)
    {
    }

    //=========================================================================
    public virtual void Assign(AITaskIdleBase src)
    {
        // Only the return point is copied; subscriptions are left to the subclasses.
        pointOfReturn = src.pointOfReturn;
    }
    
    //=========================================================================
    public override void Detach()
    {
        base.Detach();   
    }

    public override void Start()
    {
    }

    public override void Pause()
    {
        Suspend();
    }

    public override void Suspend()
    {
    }

    public override void Resume()
    {
    }

    public override void Stop()
    {
    }

    public override void Update()
    {
    }

    public override void FixedUpdate()
    {
    }

    //=========================================================================
    public void NotifyTargetAcquired(ObvoNexGameObject targetSeeker, int weaponIndex)
    {
        // Calls the subclass handler directly, whether or not the task is subscribed to the
        // owner's observer.
        OnTargetAcquired(targetSeeker, weaponIndex);
    }
}
