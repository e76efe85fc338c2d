using UnityEngine;

/// <summary>
/// Class designed for selection of an object to apply a card for.
/// </summary>
public abstract class AITargetSelectorBase : MonoBehaviour
{
	/// <summary>
	/// Last search attempt's start time.
	/// </summary>
	protected float LastCheckTime
	{
		get;
		private set;
	}

	/// <summary>
	/// Target of the last search - valid only this iteration or this iteration minus one.
	/// </summary>
	protected AITarget target;

	/// <summary>
	/// Called once after Awake. Resets cache of search attempt times.
	/// </summary>
	protected virtual void Start()
	{
		// -1 is below any level time, so the first HasTarget or GetTarget call always searches.
		LastCheckTime = -1;
		target = null;
	}

	/// <summary>
	/// Checks if target is valid. Implicitly updates field called target.
	/// </summary>
	/// <returns>True if a target is valid.</returns>
	public bool HasTarget()
	{
		// The search runs at most once per distinct level time; later calls at the same time reuse
		// the cached target.
		if (GameWorld.GetInstance().TimeSinceLevelStart > LastCheckTime)
		{
			LastCheckTime = GameWorld.GetInstance().TimeSinceLevelStart;
			SearchForTarget();
		}
		return target != null;
	}

	/// <summary>
	/// Gets last valid target value. Implicitly updates field called target.
	/// </summary>
	/// <returns>AITarget instance corresponding to the selected target.</returns>
	public AITarget GetTarget()
	{
		if (GameWorld.GetInstance().TimeSinceLevelStart > LastCheckTime)
		{
			LastCheckTime = GameWorld.GetInstance().TimeSinceLevelStart;
			SearchForTarget();
		}
		return target;
	}

	/// <summary>
	/// Implements search algorithm and sets score to field called target. Called upon first access of HasTarget/GetTarget per Update cycle.
	/// </summary>
	protected abstract void SearchForTarget();
}
