/*
 * Defend behavior that maps each task request to a defend task from AITaskFactory, with the owner
 * cast to Unit. Unlike the attack behavior, its pursuit and intent pursuit builders pass the start
 * point along with the weapon index. The protected converters are reached through
 * UnitBehaviorBase.GetCorrespondingTask and keep the source task's kind.
 */
using UnityEngine;

public class UnitBehaviorDefend : UnitBehaviorBase
{
	public UnitBehaviorDefend()
		: base(TypeString)
	{
	}
	
	/// <summary>
	/// Behavior type key, passed to the base constructor and exposed as BehaviorType.
	/// </summary>
	public static string TypeString { get { return "defend"; } }

	#region Base implementations
	
	public override AITaskBase GetIdleTask()
	{
		return AITaskFactory.AiTaskDefendIdle(Owner as Unit);
	}
	
	public override AITaskBase GetMoveTask(Vector3 destPoint)
	{
		return AITaskFactory.AiTaskDefendMove(Owner as Unit, destPoint);
	}
	
	public override AITaskBase GetPursuitTask(Vector3 startPoint, int weaponIndex)
	{
		// startPoint is forwarded here, so the defend pursuit task receives the point where the
		// pursuit began.
		return AITaskFactory.AiTaskDefendPursuit(Owner as Unit, startPoint, weaponIndex);
	}
	
	public override AITaskBase GetIntentPursuitTask(Vector3 startPoint, int weaponIndex)
	{
		return AITaskFactory.AiTaskDefendIntentPursuit(Owner as Unit, startPoint, weaponIndex);
	}
	
	public override AITaskBase GetRetreatTask(Vector3 startPoint)
	{
		return AITaskFactory.AiTaskDefendRetreat(Owner as Unit, startPoint);
	}
	
	/// <summary>
	/// Converters called from GetCorrespondingTask; each one builds from the existing task instead
	/// of from points.
	/// </summary>
	protected override AITaskBase GetIdleTask(AITaskIdleBase srcTask)
	{
		return AITaskFactory.AiTaskDefendIdle(Owner as Unit, srcTask);
	}
	
	protected override AITaskBase GetMoveTask(AITaskMoveBase srcTask)
	{
		return AITaskFactory.AiTaskDefendMove(Owner as Unit, srcTask);
	}
	
	protected override AITaskBase GetPursuitTask(AITaskPursuitBase srcTask)
	{
		return AITaskFactory.AiTaskDefendPursuit(Owner as Unit, srcTask);
	}
	
	protected override AITaskBase GetIntentPursuitTask(AITaskIntentPursuitBase srcTask)
	{
		return AITaskFactory.AiTaskDefendIntentPursuit(Owner as Unit, srcTask);
	}
	
	protected override AITaskBase GetRetreatTask(AITaskRetreatBase srcTask)
	{
		return AITaskFactory.AiTaskDefendRetreat(Owner as Unit, srcTask);
	}

	#endregion
}
