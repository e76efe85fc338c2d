/*
 * Accumulates caller-supplied time against an interval; Normal gives progress and Check gives
 * expiry.
 */
using UnityEngine;

public class SimpleTimer
{
	private float timer;

	public float Interval { get; set; }
	
	/// <summary>
	/// A timer past the interval raises the interval to match, so interval 2 with timer 3 becomes 3
	/// and returns 1.
	/// </summary>
	public float Normal 
    {
        get 
        {
            if (timer > Interval) 
            {
                Interval = timer;
            }

            return timer / Interval;
        }
    }

    public SimpleTimer() 
    {
    	timer = 0;
    }

    public void Reset()
    {
    	timer = 0;
    }

    public void Prepare(float time) 
    {
    	Interval = time;
    	Reset ();
    }

    public void Update (float timePassed) 
    {
        timer += timePassed;
    }

    /// <summary>
    /// The result is taken before the optional reset.
    /// </summary>
    public bool Check(bool reset = false) 
    {
    	bool ret = timer >= Interval;
   
    	if (reset)
    	{
            Reset();
        }
     
        return ret;
    }
}
