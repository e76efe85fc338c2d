using System;
using System.Collections.Generic;

/// <summary>
/// A container that represent an ordered list of an unit's actions
/// </summary>
public class ActionContainer
{
	/// <summary>
	/// Holding the actions while keeping them ordered.
	/// </summary>
    private readonly List<string> actionSet = new List<string>();     
	
	/// <summary>
	/// Holding the actions with their action id as key
	/// </summary>
    private readonly Dictionary<string, Action> actions = new Dictionary<string, Action>(); 


	/// <summary>
	/// Used for notifying the ability button menu that some action has been changed (for example on switch of mode)
	/// </summary>
	private readonly Observer<Action> nestedActionModifiedObserver = new Observer<Action>();
	/// <summary>
	/// Observer for notifying the ability button menu that some action has been changed (for example on switch of mode)
	/// </summary>
	public Observer<Action> NestedActionModifiedObserver { get { return nestedActionModifiedObserver; } }

	/// <summary>
	/// Adds action to be located at the end of the actions list.
	/// </summary>
	/// <param name="actionName">The action id of the action.</param>
	/// <param name="actionGroup">The action group belong.</param>
	/// <param name="del">The function to call when the action is activated on press.</param>
	/// <param name="activateOnDrag">True if the action should be activated on drag.</param>
	/// <param name="status">The action status initial value.</param>
	public void AddAction(string actionName, string actionGroup, WeakDelegate._Delegate del, bool activateOnDrag = false,
	                      Action.ActionStatus status = Action.ActionStatus.Normal)
    {
        // The id goes into both actionSet, which keeps the order, and actions, which maps it to
        // its Action. Every method below changes both together. A duplicate actionName makes
        // Dictionary.Add throw ArgumentException.
        actionSet.Add(actionName);
		Action action = new Action(actionName, actionGroup, del, status, activateOnDrag);
		// This subscription is how a mode switch inside the action reaches OnActionModified, which
		// re-keys it under its new name.
		action.ActionModifiedObserver.Subscribe(new WeakDelegate<Action>._Delegate(OnActionModified)); // Used for notifying that the action has been changed (for example on switch of mode)
        actions.Add(actionName, action);
    }

	/// <summary>
	/// Removes the action (if exists).
	/// </summary>
	/// <param name="actionName">The action id of the action to remove.</param>
	public void RemoveAction(string actionName)
    {
        // Only the first matching id is removed. An unknown id leaves both collections unchanged.
        actionSet.Remove(actionName);
        if (actions.ContainsKey(actionName))
        {
            // A fresh wrapper can unsubscribe the original one because WeakDelegate equality
            // compares target object and method, not wrapper identity.
            Action action = actions[actionName];
			// Prevent holding an action that we want to delete
			action.ActionModifiedObserver.UnSubscribe(new WeakDelegate<Action>._Delegate(OnActionModified));
        }
        actions.Remove(actionName);
    }
	
	/// <summary>
	/// Removes all the actions, making the collaction empty.
	/// </summary>
	public void RemoveAll()
	{
		actionSet.Clear();
		foreach (Action action in actions.Values)
		{
			action.ActionModifiedObserver.UnSubscribe(new WeakDelegate<Action>._Delegate(OnActionModified)); // Prevent holding an action that we want to delete
		}
		actions.Clear();
	}

	/// <summary>
	/// Gets the action with the specified id.
	/// </summary>
	/// <returns>The action.</returns>
	/// <param name="name">The action id of the wanted action.</param>
	public Action GetAction(string name)
	{
		// Unknown ids give null. A null name throws ArgumentNullException from the dictionary.
		return actions.ContainsKey(name) ? actions[name] : null;
	}

	/// <summary>
	/// Gets a HashSet of ids of the unit's actions.
	/// </summary>
	/// <returns>The actions I ds.</returns>
	public HashSet<string> GetActionsIDs()
	{
		// This returns a copy, so callers may change it freely, but a HashSet does not keep the
		// action order.
		return new HashSet<string>(actionSet);
	}
	
	/// <summary>
	/// Gets the action with the specified action id.
	/// </summary>
	/// <returns>The action by ID.</returns>
	/// <param name="id">The action id of the wanted action.</param>
	public Action GetActionByID(string id)
	{
		Action action = null;
		// This gives the same result as GetAction, found by scanning every entry, and null when no
		// key matches.
		foreach (var item in actions)
		{
			if (item.Key == id)
			{												
				action = item.Value;
			}
		}
		return action;
	}
	
	/// <summary>
	/// Finds the intersection between the unit's actions and the given set of action. The intersection may not be ordered.
	/// </summary>
	/// <returns>The set of intersected actions ids.</returns>
	/// <param name="actionsIds">The given set of action ids to check the intersection with.</param>
	public HashSet<string> Intersect(HashSet<string> actionsIds)
	{
		// The given set is changed in place and returned, so the caller's set loses every id this
		// unit lacks.
		actionsIds.IntersectWith(actionSet);	
		return actionsIds;
	}

	/// <summary>
	/// Called when some action has been modified and we need to notify that to the ability button menu as the actionId may have been changed, so fires an event.
	/// </summary>
	/// <param name="action">A reference to the action that has been modified.</param>
	private void OnActionModified(Action action)
	{			
		// The values are compared as object so only this exact instance matches. That gives the
		// key it is stored under now, which differs from action.Name after a rename. The loop
		// breaks before the dictionary is changed below, so the enumeration is never disturbed.
		string id = null;
		foreach (var item in actions)
		{
			if ((object)item.Value == (object)action)
			{
				id = item.Key;
				break;
			}
		}
		if(id == null)
		{
			throw new Exception("Got wrong action in callback");
		}

		// (ActionId of the action is "searchString", while the actualNameOfTheAction is "action.Name")
		if (!id.Equals(action.Name)) // need to reflact the change in the actions, change ActionId to the current action name
		{
			// need to "re-hash" using the new ActionId
			actionSet.Remove(id); 
			// Re-keying appends the new id at the end of actionSet, so a renamed action moves to
			// the end of the order.
			actions.Remove(id);
			
			// hash using the NEW ActionId
			actionSet.Add(action.Name);
			// This throws ArgumentException if another action already uses the new name.
			actions.Add(action.Name, action);
		}

		// Notify that the action has been changed (for example on switch of mode)
		nestedActionModifiedObserver.RaiseEvent(action);
	}
}
