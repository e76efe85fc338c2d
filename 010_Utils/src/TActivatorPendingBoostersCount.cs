/*
 * Tutorial condition that is true only when the player's unopened booster count exactly equals the
 * configured count.
 */
using UnityEngine;

public class TActivatorPendingBoostersCount : TutorialActivatorBase
{
	[SerializeField] private int count;

	protected override bool CheckCondition()
	{
		HCPlayerprofileBooster boosterProfile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerprofileBooster>();
		return boosterProfile.GetUnopenedBoostersCnt() == count;
	}
}
