/*
 * Tutorial condition that is true while GameObject.Find locates an active object with the
 * configured name.
 */
using UnityEngine;

public class TActivatorObjectIsActive : TutorialActivatorBase
{
	[SerializeField] private HCString nameInScene;

	protected override bool CheckCondition ()
	{
		bool result = GameObject.Find(nameInScene.internalString) != null;
		
		return result;
	}
}
