/*
 * Tutorial condition that compares a tutorial-progress property with an expected string.
 */
using UnityEngine;

public class TActivatorLocalProperty : TutorialActivatorBase
{
	[SerializeField] private string key;
	[SerializeField] private string value;
	[SerializeField] private bool okIfNotSet;

	protected override bool CheckCondition ()
	{
		HCPlayerProfileTutorialProgress tProgress = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTutorialProgress>();
		// With okIfNotSet, value is passed as the fallback to GetProperty, so an unset key can
		// still match. Otherwise null is passed.
		return (tProgress.GetProperty(key, okIfNotSet ? value : null) == value);
	}
}
