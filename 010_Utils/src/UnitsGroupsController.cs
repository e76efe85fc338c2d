/*
 * Keeps numbered groups of units for quick selection. Adding a unit subscribes OnUnitDeath to its
 * out-of-order observer, and removing it unsubscribes. Any such notification prunes dead units
 * from every group. A group left empty is deleted and its id is raised through
 * GroupRemovedUnintentionally. That includes groups emptied by explicit removal or by UniteGroups.
 */
using System.Collections.Generic;

public class UnitsGroupsController
{
	private readonly Observer<int> groupRemovedUnintentionally = new Observer<int>();

	private readonly Dictionary<int, List<ObvoNexGameObject>> groups = new Dictionary<int, List<ObvoNexGameObject>>();

	public Observer<int> GroupRemovedUnintentionally
	{
		get
		{
			return groupRemovedUnintentionally;
		}
	}

	public void Init()
	{
	}

	public void DeInit()
	{
		// Keys are copied because RemoveGroup deletes entries during the loop, and each key is
		// rechecked before removal.
		foreach (int key in new List<int>(groups.Keys))
		{
			if (groups.ContainsKey(key))
			{
				RemoveGroup(key);
			}
		}
	}

	public void AddUnitsToGroup(List<ObvoNexGameObject> units, int group)
	{
		foreach (ObvoNexGameObject unit in units)
		{
			AddUnitToGroup(unit, group);
		}
	}

	public void RemoveUnitsFromGroup(List<ObvoNexGameObject> units, int group)
	{
		// Iterates backwards because callers pass the group's own list, which RemoveUnitFromGroup
		// shrinks as it goes.
		for (int num = units.Count - 1; num >= 0; num--)
		{
			RemoveUnitFromGroup(units[num], group);
		}
	}

	public void SelectGroup(int group)
	{
		Player localPlayer = BattleControllers.GetPlayersController().GetLocalPlayer();
		// Notifications are blocked while everything is deselected and the group members are
		// selected, then allowed again.
		localPlayer.BlockSelectionNotify();
		localPlayer.SelectAllUnits(false);
		// The group must exist; the dictionary indexer throws KeyNotFoundException otherwise.
		List<ObvoNexGameObject> list = groups[group];
		foreach (ObvoNexGameObject item in list)
		{
			localPlayer.SelectSGO(item, true);
		}
		localPlayer.AllowSelectionNotify();
	}

	public void RemoveGroup(int group)
	{
		List<ObvoNexGameObject> units = groups[group];
		RemoveUnitsFromGroup(units, group);
	}

	public void UniteGroups(int receiver, int emitter)
	{
		DebugExtension.Log("UniteGroups: " + receiver + ", " + emitter);
		List<ObvoNexGameObject> units = groups[emitter];
		// The emitter is added first and then emptied, so its entry is deleted and reported.
		AddUnitsToGroup(units, receiver);
		RemoveUnitsFromGroup(units, emitter);
	}

	private void AddUnitToGroup(ObvoNexGameObject unit, int group)
	{
		List<ObvoNexGameObject> value;
		if (groups.ContainsKey(group))
		{
			value = groups[group];
		}
		else
		{
			value = new List<ObvoNexGameObject>();
			groups.Add(group, value);
		}
		// Duplicates are ignored, so a unit is subscribed once per group it joins.
		if (!value.Contains(unit))
		{
			value.Add(unit);
			unit.OutOfOrderObserver.Subscribe(new WeakDelegate<ObvoNexGameObject>._Delegate(OnUnitDeath));
		}
	}

	private void RemoveUnitFromGroup(ObvoNexGameObject unit, int group)
	{
		List<ObvoNexGameObject> list = groups[group];
		unit.OutOfOrderObserver.UnSubscribe(new WeakDelegate<ObvoNexGameObject>._Delegate(OnUnitDeath));
		list.Remove(unit);
		// This also prunes dead members and deletes the group once it is empty.
		EnsureGroupConsistency(group);
	}

	private void EnsureConsistency()
	{
		// Ids are snapshotted because EnsureGroupConsistency can remove dictionary entries.
		int[] groupIds = new int[groups.Count];
		groups.Keys.CopyTo(groupIds, 0);
		int[] groupIdsSnapshot = groupIds;
		foreach (int group in groupIdsSnapshot)
		{
			EnsureGroupConsistency(group);
		}
	}

	private void EnsureGroupConsistency(int group)
	{
		List<ObvoNexGameObject> list = groups[group];
		// Walks backwards so that removals do not skip the next element.
		for (int num = list.Count - 1; num >= 0; num--)
		{
			ObvoNexGameObject obvoNexGameObject = list[num];
			if (!obvoNexGameObject.IsAlive())
			{
				list.Remove(obvoNexGameObject);
			}
		}
		if (list.Count == 0)
		{
			groups.Remove(group);
			groupRemovedUnintentionally.RaiseEvent(group);
		}
	}

	private void OnUnitDeath(ObvoNexGameObject sgo)
	{
		// Any single death rechecks every group, not only those containing the unit.
		EnsureConsistency();
	}
}
