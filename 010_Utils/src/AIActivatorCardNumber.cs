using UnityEngine;
using System;

/// <summary>
/// Activator class used to check if an AI card number is in a certain sequence.
/// </summary>
public class AIActivatorCardNumber : AICardActivatorBase
{
	/// <summary>
	/// Sequence of card numbers to check.
	/// </summary>
	[SerializeField]
	private int[] cardNumbersSequence;

	protected override bool CheckCondition()
	{
		int lastCardNumber = AIManager.Instance.CurrentCardNumber;
		// True when the number of cards already applied appears in the sequence; example {0, 3}
		// makes it ready as the first and the fourth card.
		int sequenceId = cardNumbersSequence == null ? -1 : Array.IndexOf<int>(cardNumbersSequence, lastCardNumber);
		return sequenceId >= 0;
	}
}
