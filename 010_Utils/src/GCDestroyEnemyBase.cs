using UnityEngine;
using System.Collections;


/// <summary>
/// Win condition met when some enemy player has no living ControlPointObject left among their
/// buildings on the map. It does not listen for deaths. Instead, ConditionUpdate rescans the
/// players on each call until the flag latches, and only ResetValue clears it again.
/// </summary>
[System.Serializable]
public class GCDestroyEnemyBase : GCWinBase
{
	private bool completed = false;
	
	public GCDestroyEnemyBase() : base() {}
	
	
	public override bool CheckCondition()
	{
		return completed;
	}

	public void Reset()
	{
		ResetValue();		
		description = "LEVEL_TASK_DESTROY_BASE";
	}

	public override void ResetValue()
	{
		completed = false;
	}

	public override void Init ()
	{
	}

	public override void DeInit ()
	{
	}

	public override void ConditionUpdate (float timepassed)
	{
		base.ConditionUpdate (timepassed);
		if(!completed)
		{
			// The count is reset per hostile player, so each player's living bases are counted
			// on their own.
			int count = 0;
			PlayersController playersController = BattleControllers.GetPlayersController();
			if(playersController != null)
			{
				IEnumerable players = playersController.GetPlayers();
				foreach (Player p in players)
				{
					if(p == null)
					{
						continue;
					}
					
					if(!p.IsFreedomPlayer() && !playersController.AreAllies(playersController.GetLocalPlayer().GetId(), p.GetId()))
					{						
						count = 0;
						IEnumerable buildings = p.GetBuildingsOnMap();
						foreach (StaticGameObject building in buildings)
						{
							ControlPointObject controlPointSGO = building as ControlPointObject;
							// Control points that are still listed but no longer alive are not
							// counted.
							if(controlPointSGO != null && controlPointSGO.IsAlive())
							{
								count++;
							}
						}
						
						// One enemy player without control points is enough: if A still has one
						// and B has none, the condition completes.
						if(count == 0)
						{
							completed = true;
						}
					}
				}
			}
		}
	}

	public override bool OnGui ()
	{
		return false;
	}
}
