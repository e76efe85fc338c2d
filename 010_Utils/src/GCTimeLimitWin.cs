/*
 * Win condition that adds up the elapsed time from ConditionUpdate and is met once it reaches a
 * limit resolved through RemoteConfigurationCore. GetConditionRT exposes the counter and the limit
 * by name.
 */
using UnityEngine;
using System;

public class GCTimeLimitWin : GCWinBase, IRemoteConfigurationSeriazable
{
	[SerializeField]
	private float timeLimit;
	private float timeCounter = 0;
	
	private static string timeLimitKey = "TimeLimit";

	public float TimeLimit
	{
		get
		{
			return RemoteConfigurationCore.Instance.GetMatchConditionConfigurationValue(this, timeLimitKey, timeLimit);
		}
	}

	public override bool CheckCondition ()
	{
		// With a limit of 60 and updates of 0.02 seconds, this is true after about 3000 updates. A
		// limit of 0 is met immediately.
		bool timeout = timeCounter >= TimeLimit;
		return timeout;
	}

	public override void ResetValue()
	{
		timeCounter = 0;
	}

	public override void Clone(GCBase other)
	{
		base.Clone(other);
		timeLimit = (other as GCTimeLimitWin).timeLimit;
	}
	
	public void Reset()
	{
		ResetValue();
		description = "LEVEL_TASK_WIN_TIME_LIMIT";
	}
	
	public override void ConditionUpdate (float timepassed)
	{
		base.ConditionUpdate(timepassed);
		timeCounter += timepassed;
	}

	public override bool OnGui ()
	{
		return false;
	}
	
	public override object[] GetTokens()
	{
		object[] tokens = new object[2];
		TimeSpan time = TimeSpan.FromSeconds(TimeLimit);
		// Only the minutes and seconds components are formatted: 75 seconds gives "01:15", and any
		// whole hours are dropped.
		tokens[0] = String.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
		tokens[1] = timeCounter;
		
		return tokens;
	}
	
	public void StoreToRemoteConfiguration()
	{
		RemoteConfigurationCore.BeginMatchConditionConfigurator(this);
		RemoteConfigurationCore.StoreMatchConditionConfiguratorValue(timeLimitKey, timeLimit.ToString());
		RemoteConfigurationCore.EndMatchConditionConfigurator();
	}
	
	public void ReadFromRemoteConfiguration()
	{
		timeLimit = TimeLimit;
	}

	public override float GetConditionRT(string attribute)
	{
		if(attribute == "timeCounter")
		{
			return timeCounter;
		}
		else if(attribute == "timeLimit")
		{
			return timeLimit;
		}
		
		// Names are compared exactly, so any other spelling or casing returns -1.
		return -1;
	}
}
