/*
 * Tutorial action that calls Reset on the profile's card component.
 */
using UnityEngine;
public class TActionClearLibrary : TutorialActionBase 
{
	public override void Execute()
	{
		HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>().Reset();
	}
}
