using UnityEngine;

/// <summary>
/// Activator class used to check if an object's (explicitly specified by marker) health is lower than some specified threshold.
/// </summary>
public class AIActivatorObjectHealth : AICardActivatorBase
{
	/// <summary>
	/// Object tracking link.
	/// </summary>
	[SerializeField]
	private WeakObjectMarkerLink objectToTrackMarkerLink;

	/// <summary>
	/// Object to track its health.
	/// </summary>
	private ObvoNexGameObject objectToTrack;

	/// <summary>
	/// Health threshold to check.
	/// </summary>
	[SerializeField]
	private float healthThreshold;

	protected override void Start()
	{
		base.Start();
		// The object is resolved once at start; a missing component leaves it null and the check
		// throws.
		objectToTrack = objectToTrackMarkerLink.LinkedMarker.GetComponent<ObvoNexGameObject>();
	}

	protected override bool CheckCondition()
	{
		// Inclusive: at exactly the threshold the condition holds.
		return objectToTrack.Health <= healthThreshold;
	}
}
