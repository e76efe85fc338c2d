/*
 * Abstract unit behavior that produces AI tasks for its owner. Subclasses supply two families of
 * builders: one creates idle, move, pursuit, intent pursuit and retreat tasks from scratch, and
 * the other converts an existing task of the same kind. GetCorrespondingTask picks the converter
 * from the source task's type. The owner is held through a weak reference, and an observer typed
 * on behaviors is exposed to subscribers.
 */
using UnityEngine;
using System;

public abstract class UnitBehaviorBase
{
	// Basic
	private WeakReference owner;
	
	// Operations
	public abstract AITaskBase GetIdleTask();
	public abstract AITaskBase GetMoveTask(Vector3 destPoint);
	public abstract AITaskBase GetPursuitTask(Vector3 startPoint, int weaponIndex);
	public abstract AITaskBase GetIntentPursuitTask(Vector3 startPoint, int weaponIndex);
	public abstract AITaskBase GetRetreatTask(Vector3 startPoint);
	
	// Operations
	protected abstract AITaskBase GetIdleTask(AITaskIdleBase srcTask);
	protected abstract AITaskBase GetMoveTask(AITaskMoveBase srcTask);
	protected abstract AITaskBase GetPursuitTask(AITaskPursuitBase srcTask);
	protected abstract AITaskBase GetIntentPursuitTask(AITaskIntentPursuitBase srcTask);
	protected abstract AITaskBase GetRetreatTask(AITaskRetreatBase srcTask);
	
	// Observers
	protected readonly Observer<UnitBehaviorBase> changeUnitBehaviorObserver = new Observer<UnitBehaviorBase>();
	
	protected UnitBehaviorBase(string behaviorType)
	{
		BehaviorType = behaviorType;
	}
	
	public Observer<UnitBehaviorBase> ChangeUnitBehaviorObserver { get { return changeUnitBehaviorObserver; } }
	
	public string BehaviorType { get; private set; }
	
	/// <summary>
	/// The weak reference means the behavior does not keep its owner alive, and the getter returns
	/// null once the owner is collected. Reading Owner before it has been set throws, because owner
	/// is still null.
	/// </summary>
	public ObvoNexGameObject Owner { get { return owner.Target as ObvoNexGameObject; } set { owner = new WeakReference(value); } }
	
	/// <summary>
	/// Converts srcTask into this behavior's task of the same kind; the checks run in a fixed order
	/// and the first matching cast wins.
	/// </summary>
	public AITaskBase GetCorrespondingTask(AITaskBase srcTask)
	{
		AITaskBase newTask = null;
		
		// Idle
		AITaskIdleBase idleTask = srcTask as AITaskIdleBase;
		if (idleTask != null && newTask == null)
		{
			newTask = GetIdleTask(idleTask);
		}

		// Move
		AITaskMoveBase moveTask = srcTask as AITaskMoveBase;
		if (moveTask != null && newTask == null)
		{
			newTask = GetMoveTask(moveTask);
		}
		
		// Intent Pursuit
		AITaskIntentPursuitBase intentPursuitTask = srcTask as AITaskIntentPursuitBase;
		// Intent pursuit is tested before pursuit, so a task type that matches both goes to
		// GetIntentPursuitTask.
		if (intentPursuitTask != null && newTask == null)
		{
			newTask = GetIntentPursuitTask(intentPursuitTask);
		}
		
		// Pursuit
		AITaskPursuitBase pursuitTask = srcTask as AITaskPursuitBase;
		if (pursuitTask != null && newTask == null)
		{
			newTask = GetPursuitTask(pursuitTask);
		}
		
		// Retreat
		AITaskRetreatBase retreatTask = srcTask as AITaskRetreatBase;
		if (retreatTask != null && newTask == null)
		{
			newTask = GetRetreatTask(retreatTask);
		}
		
		// Also thrown when a matching override returns null, because a null result cannot be told
		// apart from no match.
		if (newTask == null)
		{
			throw new Exception("Unknown base type for incoming AITaskBase");
		}
		
		return newTask;
	}
}
