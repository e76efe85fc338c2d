/*
 * Tutorial condition on the time passed since the configured entry was deactivated. The time is
 * scene time minus the deactivation time, tested against optional minimum and maximum bounds.
 */
using UnityEngine;

public class TActivatorTimeFromEntryStop : TutorialActivatorBase
{
	[SerializeField] private HCString entryId;
	
	[SerializeField] private bool useMinValue = false;
	[SerializeField] private float delayAfterEntryStopMin;
	
	[SerializeField] private bool useMaxValue = false;
	[SerializeField] private float delayAfterEntryStopMax;

	protected override bool CheckCondition()
	{
		float delayAfterEntryStart = TutorialManager.Instance.GetTimeFromSceneStart() - TutorialManager.Instance.GetEntryDeactivationTime(entryId.internalString);
		
		// With neither bound enabled the result is false. Example: deactivation at 4 and scene
		// time 6 give a delay of 2. A min of 3 then gives false.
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
