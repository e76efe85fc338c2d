/*
 * Answers queries across every player's units. It collects their game objects, finds a unit by id,
 * finds an object under a point where the first player returning a match wins, and picks a capture
 * unit by type priority and then by distance to a destination.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitsController
{
	private List<string> priorityForCapture;

	public UnitsController()
	{
		// List order sets capture preference, with the first entry highest. Entries are matched
		// against each unit's ToString().
		priorityForCapture = new List<string>();
		priorityForCapture.Add("Buggy");
		priorityForCapture.Add("HeavyTank");
		priorityForCapture.Add("ExtraTank");
		priorityForCapture.Add("BuggyAa");
		priorityForCapture.Add("MissileLauncher");
		priorityForCapture.Add("Healer");
		priorityForCapture.Add("Artillery");
	}

	public List<GameObject> GetObjects()
	{
		List<GameObject> list = new List<GameObject>();
		PlayersController playersController = BattleControllers.GetPlayersController();
		foreach (Player player in playersController.GetPlayers())
		{
			foreach (Unit item in player.GetUnitsOnMap())
			{
				list.Add(item.GetGameObject());
			}
		}
		return list;
	}

	public Unit GetUnitById(int id)
	{
		Unit unit = null;
		PlayersController playersController = BattleControllers.GetPlayersController();
		foreach (Player player in playersController.GetPlayers())
		{
			unit = player.GetUnitById(id);
			if (unit != null)
			{
				break;
			}
		}
		return unit;
	}

	public ObvoNexGameObject GetSGOByPoint(Vector2 point, bool fittingMode)
	{
		ObvoNexGameObject result = null;
		string linkId;
		// The mode only changes the link id passed to each player's point lookup.
		if (fittingMode)
		{
			linkId = "Fitting";
		}
		else
		{
			linkId = "Units";
		}
		PlayersController playersController = BattleControllers.GetPlayersController();
		if (playersController == null)
		{
			// With no players controller, the result is null.
			return result;
		}
		ICollection<Player> players = (ICollection<Player>)playersController.GetPlayers();
		foreach (Player item in (IEnumerable<Player>)players)
		{
			result = item.GetSimpleGameObjectByPoint(point, linkId);
			if (result != null)
			{
				break;
			}
		}
		return result;
	}

	public ObvoNexGameObject GetCaptureUnitFromGroup(List<ObvoNexGameObject> units, Vector3 TargetdDestination)
	{
		ObvoNexGameObject obvoNexGameObject = null;
		List<Unit> list = new List<Unit>();
		foreach (string priorityUnit in priorityForCapture)
		{
			foreach (ObvoNexGameObject unit in units)
			{
				Unit unit2 = unit as Unit;
				if (unit2 != null && unit2.ToString() == priorityUnit)
				{
					list.Add(unit2);
				}
			}
			// Types with no matching unit are skipped. The first type with any match decides, and
			// the outer loop then stops. With no match at all, the result is null.
			if (list.Count <= 0)
			{
				continue;
			}
			obvoNexGameObject = list[0];
			// Nearest to the destination wins. For example, Buggies at distances 10 and 4 yield
			// the one at 4. On a tie, the earlier unit is kept.
			Vector3 vector = obvoNexGameObject.GetSimulationPosition() - TargetdDestination;
			float magnitude = vector.magnitude;
			if (list.Count > 1)
			{
				for (int i = 1; i < list.Count; i++)
				{
					vector = list[i].GetSimulationPosition() - TargetdDestination;
					if (vector.magnitude < magnitude)
					{
						magnitude = vector.magnitude;
						obvoNexGameObject = list[i];
					}
				}
			}
			break;
		}
		return obvoNexGameObject;
	}
}
