/*
 * Tutorial action that moves the battle camera to a fixed serialized terrain point.
 */
using UnityEngine;

public class TActionCenterCameraOnPoint : TutorialActionBase 
{
	[SerializeField]
	Vector3 pointOnTerrain;
	public override void Execute()
	{
		BattleControllers.GetCameraController().MoveToPointOnTerrain(pointOnTerrain);
	}
}
