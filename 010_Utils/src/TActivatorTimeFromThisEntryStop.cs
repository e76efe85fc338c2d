/*
 * Tutorial condition on the time since the enclosing TutorialEntry was deactivated, tested against
 * optional minimum and maximum bounds. The entry is found once in Start and kept through a weak
 * reference.
 */
using UnityEngine;

public class TActivatorTimeFromThisEntryStop : TutorialActivatorBase
{
	[SerializeField] private bool useMinValue = false;
	[SerializeField] private float delayAfterEntryStopMin;
	
	[SerializeField] private bool useMaxValue = false;
	[SerializeField] private float delayAfterEntryStopMax;

	private System.WeakReference entryRef;

	protected override void Start ()
	{
		base.Start();
		entryRef = new System.WeakReference(GetComponentInParent<TutorialEntry>());
	}
	
	/// <summary>
	/// Gives the cached entry while the weak reference is alive, and null otherwise.
	/// </summary>
	private TutorialEntry GetParentEntry()
	{
		if(entryRef.IsAlive)
		{
			return entryRef.Target as TutorialEntry;
		}
		//should never happen
		return null;
	}
	
	protected override bool CheckCondition()
	{
		float delayAfterEntryStart = TutorialManager.Instance.GetTimeFromSceneStart() - TutorialManager.Instance.GetEntryDeactivationTime(GetParentEntry().EntryId);
		
		// With neither bound enabled the result is false. Example: deactivation at 3 and scene
		// time 4.5 give a delay of 1.5. A min of 1 then gives true.
		bool activationFlag = useMinValue || useMaxValue;
		
		if(useMinValue)
		{
			activationFlag = activationFlag && (useMinValue && delayAfterEntryStopMin <= delayAfterEntryStart);
		}
		
		if(useMaxValue)
		{
			activationFlag = activationFlag && (useMaxValue && delayAfterEntryStart <= delayAfterEntryStopMax);
		}
		
		return activationFlag;		
	}

}
