using UnityEngine;

public class AIActivatorApplicationsCountLimit : AICardActivatorBase
{
	/// <summary>
	/// ParentCardHandler field wrapper.
	/// </summary>
	private AICardHandler ParentCardHandler
	{
		get
		{
			// Null if the handler has been destroyed, and then the check below throws.
			return parentCardHandler.Target as AICardHandler;
		}
	}

	/// <summary>
	/// Weak reference to Handler script located in the same GameObject as the script of this class.
	/// </summary>
	private System.WeakReference parentCardHandler;

	/// <summary>
	/// Maximum applications count.
	/// </summary>
	[SerializeField]
	private int activationsLimit = 1;

	protected override void Start()
	{
		base.Start();
		parentCardHandler = new System.WeakReference(GetComponentInParent<AICardHandler>());
	}

	protected override bool CheckCondition()
	{
		// Example: with a limit of 1, the card is ready only before its first application.
		return ParentCardHandler.ApplicationsCount < activationsLimit;
	}
}
