using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class designed to aggregate value of several activators into a single value.
/// </summary>
public class AIActivatorAggregator : AICardActivatorBase
{
	/// <summary>
	/// Possible actions.
	/// </summary>
	public enum AggregationAction
	{
		And,
		Or
	}

	/// <summary>
	/// Type of the aggregation to be done.
	/// </summary>
	[SerializeField]
	protected AggregationAction aggregationType = AggregationAction.And;

	/// <summary>
	/// Aggregation type (And/Or operation on child activator values).
	/// </summary>
	public AggregationAction AggregationType
	{
		get
		{
			return aggregationType;
		}
	}

	/// <summary>
	/// All ready child activators.
	/// </summary>
	private AICardActivatorBase[] childActivators;

	/// <summary>
	/// Called once after Awake. Caches child components.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		var activatorList = new List<AICardActivatorBase>();
		// Only direct children are collected, each once; grandchildren are reached through nested
		// aggregators.
		foreach (Transform childTransform in transform)
		{
			AICardActivatorBase aicab = childTransform.GetComponent<AICardActivatorBase>();
			if (aicab != null)
			{
				activatorList.Add(aicab);
			}
		}
		childActivators = activatorList.ToArray();
	}

	/// <summary>
	/// Implementation of AICardActivatorBase's CheckCondition method.
	/// </summary>
	/// <returns>True if condition is met.</returns>
	protected override bool CheckCondition()
	{
		bool v;
		switch (aggregationType)
		{
			case AggregationAction.And:
				v = AggregateWithAnd();
				break;
			case AggregationAction.Or:
				v = AggregateWithOr();
				break;
			default:
				throw new System.Exception("Unknown aggregation type");
		}
		return v;
	}

	/// <summary>
	/// Implements And aggregation.
	/// </summary>
	private bool AggregateWithAnd()
	{
		// Without this check an empty list would pass the loop and return true.
		if (childActivators.Length == 0)
		{
			return false; // Empty And operation cannot return anything but false.
		}

		foreach (AICardActivatorBase activator in childActivators)
		{
			if (!activator.IsReady())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Implements Or aggregation.
	/// </summary>
	private bool AggregateWithOr()
	{
		bool result = false;
		// Stops at the first ready child, so later children are not evaluated; with no children
		// the result is false.
		for (int i = 0; i < childActivators.Length && !result; i++)
		{
			if (childActivators[i] != null)
			{
				result |= childActivators[i].IsReady();
			}
		}
		return result;
	}
}
