/*
 * Runs one tutorial step as a state machine. Start caches condition aggregators and action lists
 * found under named child objects, and each external MyUpdate call then checks the conditions that
 * fit the current state. When those conditions are ready, the entry only asks TutorialManager to
 * activate or deactivate it by id. The state changes, and the action lists run, only when
 * FinishActivation or FinishDeactivation is called.
 */
using UnityEngine;

public class TutorialEntry : MonoBehaviour 
{
	public enum PublicState
	{
		Inactive,
		Active
	}
	
	private enum State
	{
		JustCreated,
		Inactive,
		Active		
	}

	/// <summary>
	/// JustCreated is reported as Inactive, so outside code sees only two states.
	/// </summary>
	public PublicState EntryPublicState
	{
		get
		{
			PublicState name = PublicState.Inactive;
			switch(entryState)
			{
			case State.JustCreated:
			case State.Inactive:
				name = PublicState.Inactive;
				break;
			case State.Active:
				name = PublicState.Active;
				break;
			}
			
			return name;
		}
	}

	private AIActivatorAggregator startConditions;
	private AIActivatorAggregator stopConditions;

	private TutorialActionBase[] onStartActions = new TutorialActionBase[0];
	private TutorialActionBase[] onStopActions = new TutorialActionBase[0];

	/// <summary>
	/// Renaming the GameObject changes the id used in every TutorialManager call and in lookups by
	/// id.
	/// </summary>
	public string EntryId
	{
		get
		{
			return gameObject.name;
		}
	}

	/// <summary>
	/// The guard runs the on-start actions once per activation, whether the entry was JustCreated
	/// or Inactive.
	/// </summary>
	public void FinishActivation()
	{
		if(entryState != State.Active)
		{
			entryState = State.Active;
			
			foreach(TutorialActionBase action in onStartActions)
			{
				action.Execute();
			}
		}
	}
	
	/// <summary>
	/// Only an Active entry deactivates, so calling this earlier runs no stop actions.
	/// </summary>
	public void FinishDeactivation()
	{
		if(entryState == State.Active)
		{
			entryState = State.Inactive;
			
			foreach(TutorialActionBase action in onStopActions)
			{
				action.Execute();
			}
		}
	}

	private static readonly string startConditionsObjectName = "StartConditions";
	private static readonly string stopConditionsObjectName = "StopConditions";
	
	private static readonly string onStartActionsObjectName = "OnStartActions";
	private static readonly string onStopActionsObjectName = "OnStopActions";

	private State entryState;

	void Start () 
	{
		InitComponentsCache();

		SwitchToState(State.JustCreated);
	}

	public void MyUpdate () 
	{
		ProcessState();
	}

	void FixedUpdate()
	{
		//This is some simple trick that would allow tutorial designers to see changes in tutorial entry 
		//editor without play mode.
		if(Application.isEditor && !Application.isPlaying)
		{
			InitComponentsCache();
		}
	}

	/// <summary>
	/// A missing child leaves its field unchanged: null for the aggregators, or the empty arrays
	/// from the declarations, which the Finish loops still accept.
	/// </summary>
	private void InitComponentsCache()
	{
		GameObject child = GameObjectUtils.FindInChildren(gameObject, startConditionsObjectName, true);
		if(child != null)
		{
			startConditions = child.GetComponent<AIActivatorAggregator>();
		}

		child = GameObjectUtils.FindInChildren(gameObject, stopConditionsObjectName, true);
		if(child != null)
		{
			stopConditions = child.GetComponent<AIActivatorAggregator>();
		}

		child = GameObjectUtils.FindInChildren(gameObject, onStartActionsObjectName, true);
		if(child != null)
		{
			onStartActions = child.GetComponentsInChildren<TutorialActionBase>();
		}

		child = GameObjectUtils.FindInChildren(gameObject, onStopActionsObjectName, true);
		if(child != null)
		{
			onStopActions = child.GetComponentsInChildren<TutorialActionBase>();
		}

	}
	
	private void ProcessState()
	{
		switch(entryState)
		{
		case State.JustCreated:
			ProcessJustCreated();
			break;
		case State.Inactive:
			ProcessInactive();
			break;
		case State.Active:
			ProcessActive();
			break;
		}
	}
	
	private void ProcessJustCreated()
	{
		ProcessInactive();
	}
	
	/// <summary>
	/// The state stays Inactive until FinishActivation is called, so every MyUpdate with ready
	/// conditions requests activation again. A null startConditions means activation is never
	/// requested.
	/// </summary>
	private void ProcessInactive()
	{
		if(startConditions != null)
		{
			if(startConditions.IsReady())
			{
				SwitchToState(State.Active);
			}
		}
	}

	private void ProcessActive()
	{
		if(stopConditions != null)
		{
			if(stopConditions.IsReady())
			{
				SwitchToState(State.Inactive);
			}
		}
	}

	private void SwitchToState(State newState)
	{
		switch(newState)
		{
		case State.JustCreated:
			SwitchToJustCreated();
			break;
		case State.Inactive:
			SwitchToInactive();
			break;
		case State.Active:
			SwitchToActive();
			break;
		}
	}
	
	private void SwitchToJustCreated()
	{
		entryState = State.JustCreated;
	}
	
	private void SwitchToInactive()
	{
		TutorialManager.Instance.DeactivateEntry(EntryId);
	}
	
	private void SwitchToActive()
	{
		TutorialManager.Instance.ActivateEntry(EntryId);
	}
}
