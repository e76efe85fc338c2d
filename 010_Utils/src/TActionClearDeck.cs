/*
 * Tutorial action that saves an empty list as the player's deck.
 */
using UnityEngine;
using System.Collections.Generic;
public class TActionClearDeck : TutorialActionBase 
{
	public override void Execute()
	{
		HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>().SavePlayerDeck(new List<string>());
	}
}
