using UnityEngine;

/// <summary>
/// Activator class used to check if an object explicitly specified by a marker has taken damage.
/// </summary>
public class AIActivatorObjectWasAttacked : AICardActivatorBase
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
	/// Used to remember damage taken by the object.
	/// </summary>
	private bool checkMemory;

	protected override void Start()
	{
		base.Start();
		objectToTrack = objectToTrackMarkerLink.LinkedMarker.GetComponent<ObvoNexGameObject>();
	}

	protected override bool CheckCondition()
	{
		// Once the object has been below max health the result stays true, even after healing.
		if (!checkMemory)
		{
			checkMemory = objectToTrack.Health < objectToTrack.MaxHealth;
		}
		return checkMemory;
	}
}
