/*
 * Tutorial action that pauses or resumes the game world, depending on the Inspector choice.
 */
using UnityEngine;

public class TActionPausePhysics : TutorialActionBase
{
	private enum PauseAction
	{
		Pause,
		Unpause
	}
	
	[SerializeField] private PauseAction pauseAction;

	public override void Execute ()
	{
		GameWorld.GetInstance().Pause(pauseAction == PauseAction.Pause);
	}
}
