using UnityEngine;
using System.Collections;


/// <summary>
/// Win condition that tallies deaths of enemy Unit objects and is met once the tally reaches a
/// target. Init subscribes DeathEcho to the death observer of each player who is neither a freedom
/// player nor allied with the local player, and DeInit unsubscribes with the same filter. The
/// target is resolved through RemoteConfigurationCore on each read of Count.
/// </summary>
[System.Serializable]
public class GCDestroyEnemyUnits : GCWinBase, IRemoteConfigurationSeriazable
{
	public GCDestroyEnemyUnits() : base() {}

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
		// With Count 10, the tenth enemy unit death makes this true. A Count of 0 is met
		// immediately.
		return reached >= Count;
	}


	public override void ResetValue()
	{
		reached = 0;
	}

	public void Reset()
	{
		ResetValue();
		description = "LEVEL_TASK_DESTROY_UNITS";
	}

	public override void Clone(GCBase other)
	{
		base.Clone (other);
		// other must be a GCDestroyEnemyUnits, or the as-cast yields null and reading count
		// throws. The tally is not copied.
		count = (other as GCDestroyEnemyUnits).count;
	}
	
	public override void Init ()
	{
		base.Init();
		PlayersController playersController = BattleControllers.GetPlayersController();
		if(playersController != null){
			IEnumerable players = playersController.GetPlayers();
			foreach (Player p in players)
			{
				if(!p.IsFreedomPlayer() && !playersController.AreAllies(playersController.GetLocalPlayer().GetId(), p.GetId())){					
					p.SgoDeathObserver.Subscribe(DeathEcho);
				}
			}
		}
	}

	private void DeathEcho(Player player, ObvoNexGameObject sgo)
	{
		// Only objects that are Unit count; other object types reported by the same observer are
		// skipped.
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
			IEnumerable players = playersController.GetPlayers();
			foreach (Player p in players)
			{
				if(!p.IsFreedomPlayer() && !playersController.AreAllies(playersController.GetLocalPlayer().GetId(), p.GetId())){					
					p.SgoDeathObserver.UnSubscribe(DeathEcho);
				}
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
		// Stores the value resolved by Count back into the serialized field, so
		// StoreToRemoteConfiguration writes it out later.
		count = Count;
	}
}
