/*
 * Abstract base for tutorial actions. Subclasses implement Execute, which TutorialEntry calls when
 * the entry becomes active or inactive.
 */
using UnityEngine;

public abstract class TutorialActionBase : MonoBehaviour 
{
	public bool IsRunning { get; private set; }
	
	public abstract void Execute();
	
	protected virtual void Start () 
	{

	}
	
	protected virtual void Update () 
	{
	
	}

	/// <summary>
	/// IsRunning is reset to false here, and only this class can set it.
	/// </summary>
	void Awake()
	{
		IsRunning = false;
	}
}
