/*
 * Serializable task list with completion flags; GetTaskID returns the index of the first task
 * whose ID matches, or -1.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AchStorageDescriptor
{
	public List<AchTaskData> tasks = new List<AchTaskData>();

	public bool completed;

	public bool rewardTaken;

	public string ID = string.Empty;

	public int GetTaskID(string tID)
	{
		int num = 0;
		foreach (AchTaskData task in tasks)
		{
			if (task.ID == tID)
			{
				return num;
			}
			num++;
		}
		return -1;
	}
}
