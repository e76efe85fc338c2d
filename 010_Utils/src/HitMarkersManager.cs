/*
 * Places hit markers at dock points given by this object's child transforms. AddHitIndicator picks
 * the child nearest the shot and a random prefab name, gets an indicator from the battle's
 * HitMarkersAllocator, then sets its delay and enables it at that point plus a random horizontal
 * offset.
 */
using UnityEngine;

public class HitMarkersManager : MonoBehaviour
{
	public float markersScatter = 1.0f;
	
	/// <summary>
	/// Requiring at least one child here is what lets GetDockMarkerIndex read markers[0] without a
	/// check.
	/// </summary>
	void Start()
	{
		Transform selfTransform = transform;
		if(selfTransform.childCount == 0)
		{
			throw new System.Exception("HitMarkersManager needs at least one child");
		}
		
		markers = new Transform[selfTransform.childCount];
		for (int markerIndex = 0; markerIndex < markers.Length; ++markerIndex)
		{
			markers[markerIndex] = selfTransform.GetChild(markerIndex);
		}
	}
	
	public void AddHitIndicator(Vector3 pointOfShot, string[] prefabNames, float delay)
	{
		if (prefabNames == null || prefabNames.Length == 0)
		{
			return;
		}
		
		int markerIndex = GetDockMarkerIndex(pointOfShot);
		// Integer Random.Range excludes the upper bound, so with three names the index is 0, 1 or
		// 2.
		int prefabIndex = Random.Range(0, prefabNames.Length);
		if (prefabIndex == prefabNames.Length)
		{
			--prefabIndex;
		}
		
		HitIndicator hitIndicator = BattleControllers.GetHitMarkersAllocator().GetHitMarker(prefabNames[prefabIndex]);
		hitIndicator.SetDelay(delay);
		hitIndicator.enabled = true;
		
		GameObject hitIndicatorGameObject = hitIndicator.gameObject;
		hitIndicator.transform.position = markers[markerIndex].position;
		
		// The offset lies within radius markersScatter on the X and Z axes; with the default 1.0
		// the marker moves at most 1 unit sideways, in the parent's local space.
		Vector2 circlePoint = Random.insideUnitCircle * markersScatter;		
		Vector3 shift = new Vector3(circlePoint.x, 0, circlePoint.y);
		hitIndicatorGameObject.transform.localPosition += shift;
	}
	
	/// <summary>
	/// Squared distances give the same ordering without a square root; on a tie the lower index is
	/// kept because the comparison is strict.
	/// </summary>
	private int GetDockMarkerIndex(Vector3 pointOfShot)
	{
		int retVal = 0;
		float minSquareMagnitude = (markers[0].position - pointOfShot).sqrMagnitude;
		
		for (int markerIndex = 1; markerIndex < markers.Length; ++markerIndex)
		{
			float squareMagnitude = (markers[markerIndex].position - pointOfShot).sqrMagnitude;
			if (squareMagnitude < minSquareMagnitude)
			{
				retVal = markerIndex;
				minSquareMagnitude = squareMagnitude;
			}
		}
		
		return retVal;
	}
	
	private Transform[] markers;
}
