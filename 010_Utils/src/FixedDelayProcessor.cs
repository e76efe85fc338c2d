/*
 * Counts a delay down in fixed or variable steps and reports when it has run out. Reset must run
 * before Check, because the constructor sets LastUpdateTime to -1 and Check throws on that. After
 * that, FixedUpdate or Update subtract time from DelayRest and record the current time.
 */
using UnityEngine;

public class FixedDelayProcessor
{
    public FixedDelayProcessor(float delay)
    {
        this.Delay = delay;
        this.LastUpdateTime = -1.0f;
        this.FixedDelta = Time.fixedDeltaTime;
    }

    public float LastUpdateTime { get; private set; }
    public float Delay { get; set; }
    public float FixedDelta { get; private set; }
    public float DelayRest { get; private set; }

    public bool Check(bool autoReset = true)
    {
        if (LastUpdateTime < 0)
        {
            throw new System.Exception("Reset was not called after object creation");
        }

        bool retValue = false;

        // Fires only once less than one fixed step is left. With Delay 1 and FixedDelta 0.02, that
        // takes about 50 FixedUpdate calls, and then Check waits until Time.time passes the last
        // recorded time plus the leftover.
        if (LastUpdateTime > 0 && DelayRest < FixedDelta)
        {
            float currentTime = Time.time;
            if (LastUpdateTime + DelayRest <= currentTime)
            {
                retValue = true;
                if (autoReset)
                {
                    this.Reset();
                }
            }
        }

        return retValue;
    }

    public void FixedUpdate()
    {
        DelayRest -= FixedDelta;
        LastUpdateTime = Time.time;
    }

    public void Update(float deltaTime)
    {
        DelayRest -= deltaTime;
        LastUpdateTime = Time.time;
    }

    public float TimeLeft()
    {
        return DelayRest;
    }

    public void Reset()
    {
        LastUpdateTime = Time.fixedTime;
        DelayRest = Delay;
    }
}
