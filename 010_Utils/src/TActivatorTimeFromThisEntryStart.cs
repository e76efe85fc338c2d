/*
 * Tutorial condition on the time since the enclosing TutorialEntry was activated, tested against
 * optional minimum and maximum bounds. The entry is found once in Start and kept through a weak
 * reference.
 */
using UnityEngine;

public class TActivatorTimeFromThisEntryStart : TutorialActivatorBase
{
	[SerializeField] private bool useMinValue = false;
	[SerializeField] private float delayAfterEntryStartMin;
	
	[SerializeField] private bool useMaxValue = false;
	[SerializeField] private float delayAfterEntryStartMax;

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
		float delayAfterEntryStart = TutorialManager.Instance.GetTimeFromSceneStart() - TutorialManager.Instance.GetEntryActivationTime(GetParentEntry().EntryId);
		
		// With neither bound enabled the result is false. Example: activation at 2 and scene time
		// 10 give a delay of 8. A max of 6 then gives false.
		bool activationFlag = useMinValue || useMaxValue;
		
		if(useMinValue)
		{
			activationFlag = activationFlag && (useMinValue && delayAfterEntryStartMin <= delayAfterEntryStart);
		}
		
		if(useMaxValue)
		{
			activationFlag = activationFlag && (useMaxValue && delayAfterEntryStart <= delayAfterEntryStartMax);
		}
		
		return activationFlag;		
	}

}
