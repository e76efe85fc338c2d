/*
 * Win condition that counts destroyed DeliveryBaseObject buildings of enemy players and is met
 * once that tally reaches a target. Init subscribes DeathEcho to the death observer of each player
 * who is neither a freedom player nor allied with the local player. DeathEcho raises the tally,
 * and DeInit removes the same subscriptions. The target is resolved through Count on every read.
 */
using UnityEngine;
using System.Collections;


[System.Serializable]
public class GCDestroyEnemyBarraks : GCWinBase, IRemoteConfigurationSeriazable
{
	public GCDestroyEnemyBarraks() : base() {}
	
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
		// Met once the tally reaches the target. With Count 3, the third destroyed building makes
		// it true, and a Count of 0 is met before anything dies.
		return reached >= Count;
	}


	public override void ResetValue()
	{
		reached = 0;
	}

	public void Reset()
	{
		ResetValue();
		description = "LEVEL_TASK_DESTROY_BARRAKS";	
	}

	public override void Clone(GCBase other)
	{
		base.Clone(other);
		// other must be a GCDestroyEnemyBarraks, or the as-cast yields null and reading count
		// throws. Only count is copied, not reached.
		count = (other as GCDestroyEnemyBarraks).count;
	}
	

	public override void Init ()
	{
		base.Init();
		PlayersController playersController = BattleControllers.GetPlayersController();
		if(playersController != null)
		{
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
		DeliveryBaseObject checker = sgo as DeliveryBaseObject;
		if(checker != null){
			reached++;
		}
	}

	public override void DeInit ()
	{
		base.DeInit();
		PlayersController playersController = BattleControllers.GetPlayersController();
		if(playersController != null)
		{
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
		// Copies whatever Count resolves into the serialized field, so later uses of count, such
		// as StoreToRemoteConfiguration, see that value.
		count = Count;
	}
}
