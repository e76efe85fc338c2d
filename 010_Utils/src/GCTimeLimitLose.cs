/*
 * Lose condition that adds up the elapsed time passed to ConditionUpdate and is met once it
 * reaches a limit resolved through RemoteConfigurationCore. ModifyConditionRT and GetConditionRT
 * let other code shift and read the counter by attribute name at run time.
 */
using UnityEngine;
using System;

public class GCTimeLimitLose : GCLoseBase, IRemoteConfigurationSeriazable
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
		// With a limit of 120 and updates of 0.5 seconds, this is true from the 240th update. A
		// limit of 0 is met at once.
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
		timeLimit = (other as GCTimeLimitLose).timeLimit;
	}
	
	public void Reset()
	{
		ResetValue();
		description = "LEVEL_TASK_LOSE_TIME_LIMIT";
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
		// Only the minutes and seconds components are formatted, so 90 seconds gives "01:30" and
		// 3700 seconds gives "01:40".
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

	public override bool ModifyConditionRT(string attribute, float value)
	{
		bool result = false;
		
		if(attribute == "timeCounter")
		{
			timeCounter += value;
			// Negative values wind the clock back, but not below zero: a counter of 10 plus -15
			// gives -5, which is clamped to 0.
			if(timeCounter < 0.0f)
			{
				timeCounter = 0;
			}

			result = true;
		}

		return result;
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
		
		// -1 marks an unrecognised attribute name.
		return -1;
	}
}
