/*
 * Lose condition that latches as soon as any ControlPointObject owned by the local player dies.
 * Init clears the flag and subscribes DeathEcho to the local player's death observer, and DeInit
 * unsubscribes.
 */
using UnityEngine;

public class GCLostHeadBase : GCLoseBase
{
	public GCLostHeadBase()
	{}
	
	private bool trigger_set;
	
	public override bool CheckCondition()
	{
		return trigger_set;
	}
	
	public void Reset()
	{
		ResetValue();
		description = "LEVEL_TASK_LOST_BASE";
	}
	
	public override void ResetValue()
	{
		trigger_set = false;
	}
	
	public override void Init ()
	{
		base.Init();
		// The flag is cleared here as well as in ResetValue, so a condition that is re-initialised
		// without a reset still starts unset.
		trigger_set = false;
		PlayersController playersController = BattleControllers.GetPlayersController();
		if(playersController != null){
			Player player = playersController.GetLocalPlayer();
			if(player != null){				
				player.SgoDeathObserver.Subscribe(DeathEcho);
			}
		}
	}
	
	private void DeathEcho(Player player, ObvoNexGameObject sgo)
	{
		ControlPointObject checker = sgo as ControlPointObject;
		if(checker != null){
			// Stays true until ResetValue or Init clears it.
			trigger_set = true;
		}
	}
	
	public override void DeInit ()
	{
		base.DeInit();
		PlayersController playersController = BattleControllers.GetPlayersController();
		if(playersController != null){
			Player player = playersController.GetLocalPlayer();
			if(player != null){
				player.SgoDeathObserver.UnSubscribe(DeathEcho);
			}
		}
	}
	
	public override bool OnGui ()
	{
		return false;
	}
}
