using UnityEngine;

/// <summary>
/// Lose condition that tallies deaths of the local player's turrets, plain or combined, and is met
/// once the tally reaches a target. Init subscribes DeathEcho to the local player's death observer
/// only, and DeInit removes that subscription. The target is resolved through Count from
/// RemoteConfigurationCore, with the serialized count passed in.
/// </summary>
public class GCLostTurrets : GCLoseBase, IRemoteConfigurationSeriazable
{
	public GCLostTurrets() : base() {}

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
		// With Count 3, the third turret lost makes this true. A Count of 0 is met at once.
		return reached >= Count;
	}


	public override void ResetValue()
	{
		reached = 0;
	}

	public void Reset()
	{
		ResetValue();		
		description = "LEVEL_TASK_LOST_TURRETS";
	}

	public override void Clone(GCBase other)
	{
		base.Clone (other);
		// other must be a GCLostTurrets, or the as-cast yields null and reading count throws.
		count = (other as GCLostTurrets).count;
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
		TurretBuildingObject checker = sgo as TurretBuildingObject;
		CombinedTurretBuildingObject combinedTurretChecker = sgo as CombinedTurretBuildingObject;
		// An object that matches both turret types still adds only one.
		if(checker != null ||combinedTurretChecker != null){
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
		// Tokens are the target, then the tally: {3, 2} after two of three turrets are lost.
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
		count = Count;
	}
}
