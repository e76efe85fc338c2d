/// <summary>
/// A unit's or building's ability as held by ActionContainer: its name (which is also its id in
/// the container), its group, the handler run on press and how it is activated. Renaming it
/// notifies ActionModifiedObserver, so the container can re-key it (a mode switch, for example).
/// </summary>
public class Action
{
	public enum ActionStatus
	{
		Normal
	}

	private readonly Observer<Action> actionModifiedObserver = new Observer<Action>();
	private readonly WeakDelegate._Delegate handler;
	private readonly ActionStatus status;
	private readonly bool activateOnDrag;
	private string name;

	public Action(string name, string group, WeakDelegate._Delegate handler, ActionStatus status, bool activateOnDrag)
	{
		this.name = name;
		Group = group;
		this.handler = handler;
		this.status = status;
		this.activateOnDrag = activateOnDrag;
	}

	public string Group { get; private set; }

	public Observer<Action> ActionModifiedObserver { get { return actionModifiedObserver; } }

	/// <summary>
	/// Setting a different name raises ActionModifiedObserver; setting the same name does nothing.
	/// </summary>
	public string Name
	{
		get { return name; }
		set
		{
			if (name == value)
				return;
			name = value;
			actionModifiedObserver.RaiseEvent(this);
		}
	}
}
