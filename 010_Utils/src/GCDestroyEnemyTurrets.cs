using UnityEngine;
using System.Collections;


/// <summary>
/// Win condition that tallies destroyed enemy turrets, plain or combined, and is met once the tally
/// reaches a target. Init hooks DeathEcho into the death observer of each player who is neither a
/// freedom player nor allied with the local player. DeInit unhooks it using the same filter. The
/// target comes from RemoteConfigurationCore through Count, which passes in the serialized count.
/// </summary>
[System.Serializable]
public class GCDestroyEnemyTurrets : GCWinBase, IRemoteConfigurationSeriazable
{
	public GCDestroyEnemyTurrets() : base() {}
	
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
		// With Count 4 this is true from the fourth turret death on, and with Count 0 it is true
		// at once.
		return reached >= Count;
	}


	public override void ResetValue()
	{
		reached = 0;
	}

	public void Reset()
	{
		ResetValue();		
		description = "LEVEL_TASK_DESTROY_TURRETS";
	}

	public override void Clone(GCBase other)
	{
		base.Clone (other);
		// other must be a GCDestroyEnemyTurrets, or the as-cast yields null and reading count
		// throws. The tally is not copied.
		count = (other as GCDestroyEnemyTurrets).count;
	}

	public override void Init ()
	{
		base.Init();
		PlayersController playersController = BattleControllers.GetPlayersController();
		if(playersController != null){
			IEnumerable players = playersController.GetPlayers();
			foreach (Player p in players)
			{
				// DeInit applies this same filter, so the handler is removed from the same players
				// it was added to.
				if(!p.IsFreedomPlayer() && !playersController.AreAllies(playersController.GetLocalPlayer().GetId(), p.GetId())){					
					p.SgoDeathObserver.Subscribe(DeathEcho);
				}
			}
		}
	}

	private void DeathEcho(Player player, ObvoNexGameObject sgo)
	{
		TurretBuildingObject checker = sgo as TurretBuildingObject;
		CombinedTurretBuildingObject combinedTurretChecker = sgo as CombinedTurretBuildingObject;
		// An object that matches both types still adds only one.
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
			IEnumerable players = playersController.GetPlayers();
			foreach (Player p in players)
			{
				if(!p.IsFreedomPlayer() && !playersController.AreAllies(playersController.GetLocalPlayer().GetId(), p.GetId())){					
					p.SgoDeathObserver.UnSubscribe(DeathEcho);
				}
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
		// Tokens are the target, then the tally: {4, 1} after one turret of four.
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
