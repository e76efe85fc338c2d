/*
 * Lose condition that counts deaths of the local player's Unit objects and is met when the count
 * reaches a target. Init subscribes to the local player's death observer and DeInit unsubscribes.
 * Both skip the step when there is no controller or local player. Count resolves the target
 * through RemoteConfigurationCore.
 */
using UnityEngine;

public class GCLostUnits : GCLoseBase, IRemoteConfigurationSeriazable
{
	public GCLostUnits() : base() {}
	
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
		// With Count 5, the fifth unit lost makes this true. A Count of 0 is met before any loss.
		return reached >= Count;
	}


	public override void ResetValue()
	{
		reached = 0;
	}

	public void Reset()
	{
		ResetValue();		
		description = "LEVEL_TASK_LOST_UNITS";
	}

	public override void Clone(GCBase other)
	{
		base.Clone (other);
		// other must be a GCLostUnits, or the as-cast yields null and reading count throws.
		count = (other as GCLostUnits).count;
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
		// Deaths of objects that are not Unit are ignored.
		Unit checker = sgo as Unit;
		if(checker != null){
			reached++;
		}
	}
	
	public int ReturnDeathEcho()
	{
		return reached;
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

	public override object[] GetTokens()
	{
		object[] tokens = new object[2];
		tokens[0] = Count;
		tokens[1] = reached;
		
		return tokens;
	}

	public void StoreToRemoteConfiguration()
	{
		RemoteConfigurationCore.BeginMatchConditionConfigurator(this);
		RemoteConfigurationCore.StoreMatchConditionConfiguratorValue(countKey, count.ToString());
		RemoteConfigurationCore.EndMatchConditionConfigurator();
	}
	
	public void ReadFromRemoteConfiguration()
	{
		// Copies the value resolved by Count into the serialized field that
		// StoreToRemoteConfiguration writes.
		count = Count;
	}
}
