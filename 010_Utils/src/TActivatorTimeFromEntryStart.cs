/*
 * Tutorial condition on the time passed since the configured entry was activated. The time is
 * scene time minus the entry's activation time, tested against optional minimum and maximum
 * bounds.
 */
using UnityEngine;

public class TActivatorTimeFromEntryStart : TutorialActivatorBase
{
	[SerializeField] private HCString entryId;
	
	[SerializeField] private bool useMinValue = false;
	[SerializeField] private float delayAfterEntryStartMin;
	
	[SerializeField] private bool useMaxValue = false;
	[SerializeField] private float delayAfterEntryStartMax;

	protected override bool CheckCondition()
	{
		float delayAfterEntryStart = TutorialManager.Instance.GetTimeFromSceneStart() - TutorialManager.Instance.GetEntryActivationTime(entryId.internalString);
		
		// With neither bound enabled the result is false. Example: activation at 5 and scene time
		// 12 give a delay of 7. A min of 5 and a max of 10 then give true.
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
