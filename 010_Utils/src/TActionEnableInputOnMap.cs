/*
 * Tutorial action that enables or disables the battle input controller component as configured.
 */
using UnityEngine;
public class TActionEnableInputOnMap : TutorialActionBase 
{
	enum EnableAction
	{
		Enable,
		Disable
	}
	[SerializeField]
	EnableAction enableAction;

	public override void Execute()
	{
		BattleControllers.GetInputController().enabled = enableAction == EnableAction.Enable;
	}
}
