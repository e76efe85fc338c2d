using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out child transforms as spawn points in the order given by a parsed index sequence,
/// wrapping around at the end.
/// </summary>
public class ScatteringFieldWithObjectsCollection 
	: MonoBehaviour 
{
	private List<Transform> availablePoints;

	// each element is an index within object pool
	private List<int> objectsIndicesList;
	
	// index within objectsIndicesList, not the pool
	private int currentIndex;
	
	[SerializeField]
	// contains all the indices within object pool to use
	private string objectsSequence;
	
	private void Init()
	{
		if (this.availablePoints == null)
		{
			// Starts at -1 so the first GetNextIndex returns list position 0.
			currentIndex = -1;
			this.availablePoints = new List<Transform>();
			for (int i = 0; i < this.transform.childCount; ++i)
			{
				this.availablePoints.Add(this.transform.GetChild(i));
			}
			
			// The sequence is parsed once, with indices limited to the range of existing children.
			this.objectsIndicesList = NumberSequenceParser.Parse(objectsSequence, 0, availablePoints.Count - 1);
		}
	}
	
	public int GetNextIndex()
	{
		this.Init();
		
		// With three entries, successive calls use positions 0, 1, 2, 0 and so on.
		currentIndex = (currentIndex + 1) % objectsIndicesList.Count;
		return objectsIndicesList[currentIndex];
	}
	
	public Vector3 GetNextPoint(Vector3 translation, Vector3 eulerRotation = default)
	{
		int objectIndex = this.GetNextIndex();
		return this.GetPointByIndex(objectIndex, translation, eulerRotation);
	}

	/// <summary>
	/// index is a child index, as GetNextIndex returns; the child's world position is rotated
	/// about the world origin, then translated.
	/// </summary>
	public Vector3 GetPointByIndex(int index, Vector3 translation, Vector3 eulerRotation)
	{
		return Quaternion.Euler(eulerRotation) * availablePoints[index].position + translation;
	}
}
