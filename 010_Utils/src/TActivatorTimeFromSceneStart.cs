/*
 * Tutorial condition on the time since the scene started, tested against optional inclusive
 * minimum and maximum bounds.
 */
using UnityEngine;

public class TActivatorTimeFromSceneStart : TutorialActivatorBase 
{
	[SerializeField] private bool useMinValue = false;
	[SerializeField] private float delayAfterSceneStartMin;
		
	[SerializeField] private bool useMaxValue = false;
	[SerializeField] private float delayAfterSceneStartMax;
	
	protected override bool CheckCondition()
	{
		bool result = false;
		// With neither bound enabled the result is false. Example: min 3 and max 8 give true at
		// time 5 and false at time 9.
		result = useMinValue || useMaxValue;
		
		if(useMinValue)
		{
			result = result && (useMinValue && delayAfterSceneStartMin <= TutorialManager.Instance.GetTimeFromSceneStart());
		}
		
		if(useMaxValue)
		{
			result = result && (useMaxValue && TutorialManager.Instance.GetTimeFromSceneStart() <= delayAfterSceneStartMax);
		}
		
		return result;
	}
}
