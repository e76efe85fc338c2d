/*
 * Hold behavior that maps each task request to a hold task from AITaskFactory, with the owner cast
 * to Unit. Like the defend behavior, its pursuit and intent pursuit builders pass both the start
 * point and the weapon index. The protected converters are reached through
 * UnitBehaviorBase.GetCorrespondingTask and keep the source task's kind.
 */
using UnityEngine;

public class UnitBehaviorHold : UnitBehaviorBase
{
	public UnitBehaviorHold()
		: base(TypeString)
	{
	}
	
	/// <summary>
	/// Behavior type key, passed to the base constructor and exposed as BehaviorType.
	/// </summary>
	public static string TypeString { get { return "hold"; } }

	#region Base implementations
	
	public override AITaskBase GetIdleTask()
	{
		return AITaskFactory.AiTaskHoldIdle(Owner as Unit);
	}
	
	public override AITaskBase GetMoveTask(Vector3 destPoint)
	{
		return AITaskFactory.AiTaskHoldMove(Owner as Unit, destPoint);
	}
	
	public override AITaskBase GetPursuitTask(Vector3 startPoint, int weaponIndex)
	{
		// startPoint is forwarded along with the weapon index to the hold pursuit task.
		return AITaskFactory.AiTaskHoldPursuit(Owner as Unit, startPoint, weaponIndex);
	}
	
	public override AITaskBase GetIntentPursuitTask(Vector3 startPoint, int weaponIndex)
	{
		return AITaskFactory.AiTaskHoldIntentPursuit(Owner as Unit, startPoint, weaponIndex);
	}
	
	public override AITaskBase GetRetreatTask(Vector3 startPoint)
	{
		return AITaskFactory.AiTaskHoldRetreat(Owner as Unit, startPoint);
	}
	
	/// <summary>
	/// Converters called from GetCorrespondingTask; each one builds from the existing task instead
	/// of from points.
	/// </summary>
	protected override AITaskBase GetIdleTask(AITaskIdleBase srcTask)
	{
		return AITaskFactory.AiTaskHoldIdle(Owner as Unit, srcTask);
	}
	
	protected override AITaskBase GetMoveTask(AITaskMoveBase srcTask)
	{
		return AITaskFactory.AiTaskHoldMove(Owner as Unit, srcTask);
	}
	
	protected override AITaskBase GetPursuitTask(AITaskPursuitBase srcTask)
	{
		return AITaskFactory.AiTaskHoldPursuit(Owner as Unit, srcTask);
	}
	
	protected override AITaskBase GetIntentPursuitTask(AITaskIntentPursuitBase srcTask)
	{
		return AITaskFactory.AiTaskHoldIntentPursuit(Owner as Unit, srcTask);
	}
	
	protected override AITaskBase GetRetreatTask(AITaskRetreatBase srcTask)
	{
		return AITaskFactory.AiTaskHoldRetreat(Owner as Unit, srcTask);
	}

	#endregion
}
