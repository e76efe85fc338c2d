/*
 * Tutorial condition that reports whether the game world is paused, and gives false when there is
 * no world instance.
 */
using UnityEngine;

public class TActivatorPhysicsIsPaused : TutorialActivatorBase
{
	protected override bool CheckCondition()
	{
		bool result = false;
		
		if(GameWorld.GetInstance() != null)
		{
			result = GameWorld.GetInstance().IsPaused;
		}
		
		return result;
	}
}
