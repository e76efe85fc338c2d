/*
 * Idle task for fighters that pushes a new fighter attack task whenever the owner acquires a
 * target. The acquisition handler is subscribed in Start and Resume, and removed in Suspend
 * (through Pause) and Stop. It therefore fires only while this task is active. Resume also applies
 * damage equal to the owner's maximum health.
 */
using UnityEngine;

public class AITaskFighterIdle : AITaskBase
{

	//=========================================================================
    public AITaskFighterIdle(Unit dgo) : base(dgo)
    {
    }

    protected Unit GetOwner()
    {
        return base.GetOwner() as Unit;
    }

    //=========================================================================
    public override void Start()
    {
        GetOwner().TargetAcquiredObserver.Subscribe(OnTargetAcquired);
    }

    public override void Pause()
    {
        Suspend();
    }

    public override void Suspend()
    {
        GetOwner().TargetAcquiredObserver.UnSubscribe(OnTargetAcquired);
    }

    public override void Resume()
    {
        Unit owner = GetOwner();
        owner.TargetAcquiredObserver.Subscribe(OnTargetAcquired);

        // Hack for drone attack: destroy the unit once the attack is done
        owner.TakeDamage(owner.MaxHealth, null);
    }

    public override void Stop()
    {
        GetOwner().TargetAcquiredObserver.UnSubscribe(OnTargetAcquired);
    }

    public override void Update()
    {
    }

    public override void FixedUpdate()
    {
    }

    //=========================================================================
    private void OnTargetAcquired(ObvoNexGameObject target, int weaponControllerIndex)
    {
        // The weapon index is ignored; the attack task always dives at target 0.
        GetOwner().PushMovementTask(AITaskFactory.AiTaskFighterAttack(GetOwner()));
    }
    
}
