/*
 * Attack behavior that turns each task request into an attack task from AITaskFactory, with the
 * owner cast to Unit. The public overloads build new tasks from points and a weapon index. The
 * protected ones build from an existing task and are reached through
 * UnitBehaviorBase.GetCorrespondingTask. The pursuit builders drop startPoint and pass only the
 * weapon index, while the retreat builder keeps it.
 */
using UnityEngine;

public class UnitBehaviorAttack : UnitBehaviorBase
{
	public UnitBehaviorAttack()
		: base(TypeString)
	{
	}
	
	/// <summary>
	/// Behavior type key, passed to the base constructor and exposed as BehaviorType.
	/// </summary>
	public static string TypeString { get { return "attack"; } }

	#region Base implementations
	
	public override AITaskBase GetIdleTask()
	{
		// Owner as Unit yields null when the owner is not a Unit or has been collected, and that
		// null is what the factory receives.
		return AITaskFactory.AiTaskAttackIdle(Owner as Unit);
	}
	
	public override AITaskBase GetMoveTask(Vector3 destPoint)
	{
		return AITaskFactory.AiTaskAttackMove(Owner as Unit, destPoint);
	}
	
	public override AITaskBase GetPursuitTask(Vector3 startPoint, int weaponIndex)
	{
		return AITaskFactory.AiTaskAttackPursuit(Owner as Unit, weaponIndex);
	}
	
	public override AITaskBase GetIntentPursuitTask(Vector3 startPoint, int weaponIndex)
	{
		return AITaskFactory.AiTaskAttackIntentPursuit(Owner as Unit, weaponIndex);
	}
	
	public override AITaskBase GetRetreatTask(Vector3 startPoint)
	{
		return AITaskFactory.AiTaskAttackRetreat(Owner as Unit, startPoint);
	}
	
	protected override AITaskBase GetIdleTask(AITaskIdleBase srcTask)
	{
		return AITaskFactory.AiTaskAttackIdle(Owner as Unit, srcTask);
	}
	
	protected override AITaskBase GetMoveTask(AITaskMoveBase srcTask)
	{
		return AITaskFactory.AiTaskAttackMove(Owner as Unit, srcTask);
	}
	
	protected override AITaskBase GetPursuitTask(AITaskPursuitBase srcTask)
	{
		return AITaskFactory.AiTaskAttackPursuit(Owner as Unit, srcTask);
	}
	
	protected override AITaskBase GetIntentPursuitTask(AITaskIntentPursuitBase srcTask)
	{
		return AITaskFactory.AiTaskAttackIntentPursuit(Owner as Unit, srcTask);
	}
	
	protected override AITaskBase GetRetreatTask(AITaskRetreatBase srcTask)
	{
		return AITaskFactory.AiTaskAttackRetreat(Owner as Unit, srcTask);
	}

	#endregion
}
