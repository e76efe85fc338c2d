using UnityEngine;

/// <summary>
/// Activator class checks if AI cards own timer (since last application) has a value in a certain range.
/// </summary>
public class AIActivatorCardDelayFromSelf : AICardActivatorBase
{
	[SerializeField]
	private bool useMinValue = false;
	[SerializeField]
	private float delayAfterPreviousCardMin = 0;

	[SerializeField]
	private bool useMaxValue = false;
	[SerializeField]
	private float delayAfterPreviousCardMax = 0;

	/// <summary>
	/// ParentHandler field wrapper.
	/// </summary>
	private AICardHandler ParentHandler
	{
		get
		{
			return parentHandler.Target as AICardHandler;
		}
	}

	/// <summary>
	/// Weak reference to Handler script located in the same GameObject as the script of this class.
	/// </summary>
	private System.WeakReference parentHandler;

	protected override void Start()
	{
		base.Start();
		parentHandler = new System.WeakReference(GetComponentInParent<AICardHandler>());
	}

	protected override bool CheckCondition()
	{
		// With neither bound enabled the condition is always false.
		bool useAtLeastOneValue = useMinValue || useMaxValue;

		if (useMinValue)
		{
			// A negative time counts as passing both bounds, so a card that reports a negative
			// time passes regardless of the delay range.
			useAtLeastOneValue = useAtLeastOneValue && useMinValue && (delayAfterPreviousCardMin <= ParentHandler.TimeSinceLastApplication || ParentHandler.TimeSinceLastApplication < 0);
		}
		if (useMaxValue)
		{
			useAtLeastOneValue = useAtLeastOneValue && useMaxValue && (ParentHandler.TimeSinceLastApplication <= delayAfterPreviousCardMax || ParentHandler.TimeSinceLastApplication < 0);
		}

		return useAtLeastOneValue;
	}
}
