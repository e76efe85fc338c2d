/// <summary>
/// Counts whole ticks of TickTime in the time fed to it; the part of a tick not yet complete
/// carries over to the next call.
/// </summary>
public class DelayKeeper
{
	private float elapsed;

	public float TickTime { get; set; }

	/// <summary>
	/// Adds deltaTime and returns how many whole ticks are complete, consuming them. With
	/// TickTime 1, calls with 0.6 and 0.6 return 0 and then 1 (0.2 is kept). A TickTime of zero
	/// or less never ticks.
	/// </summary>
	public int GetTicksCountAndKeepDelay(float deltaTime)
	{
		elapsed += deltaTime;
		if (TickTime <= 0f)
			return 0;
		int ticks = (int)(elapsed / TickTime);
		elapsed -= ticks * TickTime;
		return ticks;
	}

	public void Reset()
	{
		elapsed = 0f;
	}
}
