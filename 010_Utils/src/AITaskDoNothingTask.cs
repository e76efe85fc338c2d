/*
 * Task whose lifecycle handlers do nothing; it removes itself from its owner's movement stack on
 * its first FixedUpdate. Its owner may be any ObvoNexGameObject, not only a Unit.
 */
using UnityEngine;

public class AITaskDoNothingTask : AITaskBase
{
    public AITaskDoNothingTask(ObvoNexGameObject sgo)
        : base(sgo)
    { }
    //---------------------------------------------------------
    public override void Start()
    {
    }
    //---------------------------------------------------------
    public override void Pause()
    {
        Suspend();
    }
    //---------------------------------------------------------
    public override void Suspend()
    {
    }
    //---------------------------------------------------------
    public override void Resume()
    {
    }
    //---------------------------------------------------------
    public override void Stop()
    {
    }
    //---------------------------------------------------------
    public override void Update()
    {
    }
    //---------------------------------------------------------
    public override void FixedUpdate()
    {
        // Pops whichever task is on top, so this relies on the task still being the top when
        // FixedUpdate runs.
        ObvoNexGameObject o = GetOwner();
        o.PopMovementTask();
    }
}//AITaskDoNothingTask
