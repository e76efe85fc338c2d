/*
 * Lose condition that counts destroyed DeliveryBaseObject buildings owned by the local player and
 * is met once that tally reaches a target. Only the local player's death observer is used. Init
 * hooks it and DeInit unhooks it, and both do nothing when there is no controller or local player.
 * The target is resolved through RemoteConfigurationCore, which is passed the serialized count.
 */
using UnityEngine;


public class GCLostBaraks : GCLoseBase
{
	[SerializeField]
	private int count;
	
	private int reached = 0;

	private static string countKey = "Count";
	
	public int Count
	{
		get
		{
			return RemoteConfigurationCore.Instance.GetMatchConditionConfigurationValue(this, countKey, count);
		}
	}

	public override bool CheckCondition()
	{
		// With Count 2, losing the second building trips it.
		return reached >= Count;
	}


	public override void ResetValue()
	{
		reached = 0;
	}

	public void Reset()
	{
		ResetValue();		
		description = "LEVEL_TASK_LOST_BARRAKS";
	}

	public override void Clone(GCBase other)
	{
		base.Clone (other);
		// other must be a GCLostBaraks, or the as-cast yields null and reading count throws.
		count = (other as GCLostBaraks).count;
	}
	
	public override void Init ()
	{
		base.Init();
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
		DeliveryBaseObject checker = sgo as DeliveryBaseObject;
		if(checker != null){
			reached++;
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

	public override void ConditionUpdate (float timepassed)
	{
		base.ConditionUpdate(timepassed);
	}

	public override bool OnGui ()
	{
		return false;
	}

	public override object[] GetTokens()
	{
		object[] tokens = new object[2];
		tokens[0] = Count;
		tokens[1] = reached;
		return tokens;
	}
	
	public void StoreToRemoteConfiguration()
	{
		// The serialized count is written as text, between the Begin and End calls that scope it
		// to this condition.
		RemoteConfigurationCore.BeginMatchConditionConfigurator(this);
		RemoteConfigurationCore.StoreMatchConditionConfiguratorValue(countKey, count.ToString());
		RemoteConfigurationCore.EndMatchConditionConfigurator();
	}
}
