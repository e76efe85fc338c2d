/*
 * Tutorial condition that compares the booster screen's current state with the state chosen in the
 * Inspector.
 */
using UnityEngine;

public class TActivatorBoosterScreenState : TutorialActivatorBase
{
	[SerializeField] private BoosterScreen.BSState screenState;
	private BoosterScreen boosterScreen;
	
	/// <summary>
	/// The screen is found once here, so it must exist in the scene when Start runs.
	/// </summary>
	protected override void Start ()
	{
		boosterScreen = GameObject.FindObjectOfType<BoosterScreen>(); 
	}

	protected override bool CheckCondition()
	{
		return (boosterScreen.State == screenState);
	}
}
