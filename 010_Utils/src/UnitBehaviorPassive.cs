/*
 * Passive behavior in which idle requests produce a plain idle task, while every move, pursuit,
 * intent pursuit and retreat request, new or converted, produces a do-nothing task. Owner is
 * passed without a Unit cast, so the factory receives the game object as it is.
 */
using UnityEngine;

public class UnitBehaviorPassive : UnitBehaviorBase
{
	public UnitBehaviorPassive()
		: base(TypeString)
	{
	}
	
	public static string TypeString { get { return "passive"; } }

	#region Base implementations
	
	public override AITaskBase GetIdleTask()
	{
		return AITaskFactory.AiTaskIdle(Owner);
	}
	
	public override AITaskBase GetMoveTask(Vector3 destPoint)
	{
		// The destination point is ignored; a move request becomes a do-nothing task.
		return AITaskFactory.AiTaskDoNothingTask(Owner);
	}
	
	public override AITaskBase GetPursuitTask(Vector3 startPoint, int weaponIndex)
	{
		return AITaskFactory.AiTaskDoNothingTask(Owner);
	}
	
	public override AITaskBase GetIntentPursuitTask(Vector3 startPoint, int weaponIndex)
	{
		return AITaskFactory.AiTaskDoNothingTask(Owner);
	}
	
	public override AITaskBase GetRetreatTask(Vector3 startPoint)
	{
		return AITaskFactory.AiTaskDoNothingTask(Owner);
	}
	
	protected override AITaskBase GetIdleTask(AITaskIdleBase srcTask)
	{
		return AITaskFactory.AiTaskIdle(Owner, srcTask);
	}
	
	/// <summary>
	/// Converting a move, pursuit, intent pursuit or retreat task also yields a do-nothing task, so
	/// GetCorrespondingTask keeps only idle tasks of their own kind.
	/// </summary>
	protected override AITaskBase GetMoveTask(AITaskMoveBase srcTask)
	{
		return AITaskFactory.AiTaskDoNothingTask(Owner, srcTask);
	}
	
	protected override AITaskBase GetPursuitTask(AITaskPursuitBase srcTask)
	{
		return AITaskFactory.AiTaskDoNothingTask(Owner, srcTask);
	}
	
	protected override AITaskBase GetIntentPursuitTask(AITaskIntentPursuitBase srcTask)
	{
		return AITaskFactory.AiTaskDoNothingTask(Owner, srcTask);
	}
	
	protected override AITaskBase GetRetreatTask(AITaskRetreatBase srcTask)
	{
		return AITaskFactory.AiTaskDoNothingTask(Owner, srcTask);
	}

	#endregion
}
