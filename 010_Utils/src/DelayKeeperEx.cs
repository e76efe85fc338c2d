/// <summary>
/// Reload timer of a shooter: Update accumulates time, Check tells how many whole Intervals
/// ("turns") are complete.
/// </summary>
public class DelayKeeperEx
{
	private float elapsed;

	public float Interval { get; set; }

	public void Update(float deltaTime)
	{
		elapsed += deltaTime;
	}

	/// <summary>
	/// The number of complete intervals; with consume set they are taken off and the remainder
	/// is kept. An Interval of zero or less gives 0.
	/// </summary>
	public int Check(bool consume = false)
	{
		if (Interval <= 0f)
			return 0;
		int turns = (int)(elapsed / Interval);
		if (consume)
			elapsed -= turns * Interval;
		return turns;
	}

	/// <summary>
	/// Restarts the wait; with ready set, exactly one interval counts as already complete.
	/// </summary>
	public void Reset(bool ready = false)
	{
		elapsed = ready ? Interval : 0f;
	}
}
