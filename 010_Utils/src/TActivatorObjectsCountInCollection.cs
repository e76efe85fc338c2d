/*
 * Tutorial condition that compares the number of objects in the tutorial collection with a
 * configured number, using the chosen operator.
 */
using UnityEngine;

public class TActivatorObjectsCountInCollection : TutorialActivatorBase
{

	private enum ComparisionType
	{
		Equals,
		Greater,
		GraterEquals,
		Less,
		LessEquals
	};

	[SerializeField] private ComparisionType comparisionType;
	[SerializeField] private int number;

	protected override bool CheckCondition ()
	{
		bool result = false;
		
		int objectsCnt = TutorialManager.Instance.GetObjectsCountInCollection();
		
		// Example: with 3 objects and number 2, Greater and GraterEquals give true, while Equals,
		// Less and LessEquals give false. Any other enum value leaves the result false.
		switch(comparisionType)
		{
		case ComparisionType.Equals:
			result = objectsCnt == number;
			break;
		case ComparisionType.Greater:
			result = objectsCnt > number;
			break;
		case ComparisionType.GraterEquals:
			result = objectsCnt >= number;
			break;
		case ComparisionType.Less:
			result = objectsCnt < number;
			break;
		case ComparisionType.LessEquals:
			result = objectsCnt <= number;
			break;
		}
		
		return result;
	}
}
