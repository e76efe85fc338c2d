/*
 * Tutorial action that writes a key and value pair into the player profile's tutorial-progress
 * component.
 */
using UnityEngine;

public class TActionSetLocalProperty : TutorialActionBase
{
	[SerializeField] private string key;
	[SerializeField] private string value;

	public override void Execute ()
	{
		HCPlayerProfileTutorialProgress tProgress = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTutorialProgress>();
		tProgress.SetProperty(key, value);
	}
}
