/*
 * Tutorial action that starts the named level in the currently active campaign.
 */
using UnityEngine;

public class TActionStartLevel : TutorialActionBase
{
	[SerializeField] private HCString levelName;

	public override void Execute ()
	{
		CampaignsController.Instance.getActiveCampaign().StartLevel(levelName.internalString);
	}
}
