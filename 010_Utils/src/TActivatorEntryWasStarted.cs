/*
 * Tutorial condition that treats the configured entry as started when TutorialManager returns a
 * finite activation time for it.
 */
using UnityEngine;

public class TActivatorEntryWasStarted : TutorialActivatorBase
{
	[SerializeField] private HCString entryId;
	
	protected override bool CheckCondition ()
	{
		float activationTime = TutorialManager.Instance.GetEntryActivationTime(entryId.internalString);
		return !float.IsInfinity(activationTime);
	}
}
