using UnityEngine;

/// <summary>
/// Delay measured on the game clock (Time.time): Reset starts it, Check is true once Delay
/// seconds have passed since then. Unlike FixedDelayProcessor it needs no Update calls.
/// </summary>
public class DelayProcessor
{
	private float startTime;

	public DelayProcessor(float delay)
	{
		Delay = delay;
	}

	public float Delay { get; set; }

	public void Reset()
	{
		startTime = Time.time;
	}

	/// <summary>
	/// True once the delay has passed; with autoReset the delay then starts again.
	/// </summary>
	public bool Check(bool autoReset = true)
	{
		if (Time.time - startTime < Delay)
			return false;
		if (autoReset)
			Reset();
		return true;
	}
}
