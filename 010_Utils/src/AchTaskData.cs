/*
 * Serializable task record: a completion flag, int and float counts, and an ID.
 */
using System;

[Serializable]
public class AchTaskData
{
	public bool completed;

	public int collectedInt;

	public float collectedFloat;

	public string ID = string.Empty;
}
