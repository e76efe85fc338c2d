/*
 * Holds an object at its destination until a fixed delay has run out; arrival is decided by the
 * timer, not by position.
 */
using UnityEngine;


/// <summary>
/// It is a mover that allows an actor that it has to wait for a specific delay
/// </summary>
public class WaitForDelayMover : Mover
{
    private readonly FixedDelayProcessor delayProcessor;

    public WaitForDelayMover()
    {
        // Starts with a zero delay until Delay is set.
        delayProcessor = new FixedDelayProcessor(0.0f);
    }

    public float Delay
    {
        get
        {
            return delayProcessor.Delay; 
        }
        
        set
        {
            delayProcessor.Delay = value;
        }
    }

    public void ResetTimer()
    {
        delayProcessor.Reset();
    }

    public override bool IsDestinationReached()
    {
        return delayProcessor.Check(false);
    }
	
	public override bool CanDestinationBeReached() { return true; }

    protected override void PreProcessMove()
    {
    }

    protected override void ProcessMove()
    {
        // The timer advances once per move step and the object is snapped to its destination each
        // time, so it never moves gradually.
        delayProcessor.FixedUpdate();

        SetTargetPosition(GetDestination());
    }

    protected override void InterpolateMove()
    {
    }
    protected override void FinishMoveProcessing()
    {
    }
    
    public override Vector3 GetVelocity()
    {
        return Vector3.zero;
    }
}
