/*
 * Tutorial action that hands the Inspector-set scene name, main object name and parameter string
 * to the global level load controller.
 */
using UnityEngine;

public class TActionLoadScene : TutorialActionBase
{
	[SerializeField] private string sceneName;
	[SerializeField] private string mainObjectName;
	[SerializeField] private string parameters;

	public override void Execute ()
	{
		GlobalControllers.Instance.LevelLoadController.LoadLevel(sceneName, mainObjectName, parameters);
	}
}
