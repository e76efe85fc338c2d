/*
 * Tutorial action that makes the campaign at the configured index the active one.
 */
using UnityEngine;

public class TActionSetActiveCampaign : TutorialActionBase
{
	[SerializeField] private int campaignIndex;

	public override void Execute ()
	{
		CampaignsController.Instance.setActiveCampaign(campaignIndex);
	}
}
