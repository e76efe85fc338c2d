/*
 * Tutorial action that gives one copy per listed card id through TakeCard, so a repeated id
 * repeats the call.
 */
using UnityEngine;

public class TActionAddCardsToLibrary : TutorialActionBase 
{
	[SerializeField]
	HCString[] cardIds;
	public override void Execute()
	{
		HCPlayerProfileCards component = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
		foreach(HCString id in cardIds)
		{
			component.TakeCard(id.internalString, 1);

		}
	}
}
