using System.Collections.Generic;

/// <summary>
/// Actions of several objects grouped by Action.Group, then by Action.Name; Count is the number
/// of groups. Actions with the same group and name from different objects share one list.
/// </summary>
public class ActionsGroups : Dictionary<string, Dictionary<string, List<Action>>>
{
	public void Populate(ObvoNexGameObject obj)
	{
		HashSet<string> actionIds = obj.GetActionsIDs();
		if (actionIds == null)
			return;
		foreach (string actionId in actionIds)
		{
			Action action = obj.GetActionByID(actionId);
			Dictionary<string, List<Action>> byName;
			if (!TryGetValue(action.Group, out byName))
				Add(action.Group, byName = new Dictionary<string, List<Action>>());
			List<Action> actions;
			if (!byName.TryGetValue(action.Name, out actions))
				byName.Add(action.Name, actions = new List<Action>());
			actions.Add(action);
		}
	}
}
