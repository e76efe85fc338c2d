/*
 * Base for movers that drive one GameObject's transform toward an optional destination. Attach
 * must come first; it keeps only weak references, so the mover does not keep the object alive.
 * Update runs per frame for interpolation, while PreFixedUpdate, FixedUpdate and PostFixedUpdate
 * form one fixed step in that order; without a destination, only the pre and main steps are
 * skipped. Subclasses supply the move steps, velocity and reachability, and may replace the
 * position accessors.
 */
using System;
using UnityEngine;

public abstract class Mover 
{
	public const float MINIMAL_DISTANCE_TO_DESTINATION = 0.1f;

    #region Fields

    private WeakReference targetObjectRef;
    private WeakReference targetTfRef;

	private Vector3? destination;
	private readonly Observer destinationReachedObserver;
	private readonly Observer movementFailedObserver;

	private float linearSize;

    #endregion

    public abstract bool CanDestinationBeReached();

    protected abstract void InterpolateMove();

    protected abstract void PreProcessMove();

    protected abstract void ProcessMove();

    protected abstract void FinishMoveProcessing();
    
	public abstract Vector3 GetVelocity();

	#region Construction

	protected Mover()
	{
		destinationReachedObserver = new Observer();
		movementFailedObserver = new Observer();
	}

	#endregion

	#region Observer

	public Observer DestinationReachedObserver
	{
		get { return destinationReachedObserver; }
	}

	public Observer MovementFailedObserver
	{
		get { return movementFailedObserver; }
	}

	#endregion

    protected GameObject GetTargetObject()
    {
        return targetObjectRef.Target as GameObject;
    }

    protected Transform GetTargetTransform()
    {
        return targetTfRef.Target as Transform;
    }

	#region Management API

    public virtual void Attach(GameObject targetObject)
	{
        targetObjectRef = new WeakReference(targetObject);
        targetTfRef = new WeakReference(targetObject.transform);
	}

	public virtual void Detach()
	{
	}

    public virtual void SetDestination(Vector3? dest)
	{
		destination = dest;
	}

    /// <summary>
    /// The predicate and user data are ignored here; only subclasses can make use of them.
    /// </summary>
    public virtual void SetDestination(Vector3? dest, WorldGranulationController.GranulationResultQualityPredicate qualityPredicate, object userData = null)
    {
        SetDestination(dest);
    }

    public virtual Vector3? TestDestination(Vector3? dest, WorldGranulationController.GranulationResultQualityPredicate qualityPredicate = null, object userData = null)
    {
        return dest;
    }
	
	public virtual Vector3 GetDestination()
	{
		// A missing destination reads as the origin, so callers cannot tell it apart from a real
		// (0, 0, 0) target.
		if (destination == null)
		{
			return Vector3.zero;
		}
		return destination.Value;
	}
	
	/// <summary>
	/// Compares the full 3D local position with the destination, so a height difference alone can
	/// keep it unreached.
	/// </summary>
	public virtual bool IsDestinationReached()
	{
		Transform tf = GetTargetTransform();

		Vector3 position = tf.localPosition;

		float distance = Vector3.Distance(position, GetDestination());

		return distance <= MINIMAL_DISTANCE_TO_DESTINATION;
	}

	#endregion
	
	#region Update

	public virtual void Update()
	{
		// With updates disabled, no interpolation runs between fixed steps.
		if (BattleControllers.AreUpdatesEnabled)
		{
			// Update transform position with interpolation between simulation steps
			InterpolateMove();
		}
	}
	
	public virtual void PreFixedUpdate()
	{
		if (destination == null)
		{
			return;
		}

		PreProcessMove();
	}
	
	public virtual void FixedUpdate()
	{
		if (destination == null)
		{
			return;
		}
		
		// Failure is checked before arrival, and nothing here clears the destination, so either
		// event is raised again on every later fixed step while its condition holds.
		if (!CanDestinationBeReached())
		{
			movementFailedObserver.RaiseEvent();
			return;
		}
		
		if (IsDestinationReached())
		{
			destinationReachedObserver.RaiseEvent();
			return;
		}
		ProcessMove();
	}
	
	/// <summary>
	/// This runs even without a destination, so per-step state is reset on every fixed step.
	/// </summary>
	public virtual void PostFixedUpdate()
	{
		FinishMoveProcessing();
	}
	
	#endregion

	#region Size

	protected void SetSize (float size)
	{
		linearSize = size;
	}

	public virtual float GetSize ()
	{
		return linearSize;
	}

	#endregion
	
	#region Interpolation API
	
	protected virtual void SetTargetPosition(Vector3 value)
	{
		var tf = (Transform)targetTfRef.Target;
		tf.localPosition = value;
	}
	
	public virtual Vector3 GetTargetPosition()
	{
		var tf = (Transform)targetTfRef.Target;
		return tf.localPosition;
	}
	
	public virtual Vector3 GetSimulationPosition()
	{
		var tf = (Transform)targetTfRef.Target;
		return tf.localPosition;
	}
	
	public virtual Quaternion GetSimulationRotation()
	{
		var tf = (Transform)targetTfRef.Target;
		return tf.rotation;
	}
	
	#endregion

}
