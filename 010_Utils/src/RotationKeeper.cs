using UnityEngine;

/// <summary>
/// Simple script that keeps one's rotation on awake
/// </summary>
public class RotationKeeper : MonoBehaviour 
{
	#region Serializable fields
	
	[SerializeField]
	private bool runOnlyOnFixedUpdates;
	
	[SerializeField]
	private bool initWithLocalRotation;
	
	[SerializeField]
	private Vector3 fixedGlobalEulerAngles;
	
	#endregion
	
	#region Components
	
	private Transform cachedTransform;
	
	#endregion
	
	#region MonoBehaviour methods
	
	/// <summary>
	/// Forces a fixed world rotation on this object every frame or every physics step.
	/// </summary>
	private void Awake()
	{
		// cache the transform
		this.cachedTransform = this.transform;

		// store rotation if needed
		if (this.initWithLocalRotation)
		{
			// The local angles are then applied as world angles in FixRotation; they agree only
			// while the parent has no rotation.
			this.fixedGlobalEulerAngles = this.cachedTransform.localEulerAngles;
		}
	}
	
	private void Update()
	{
		if (!this.runOnlyOnFixedUpdates)
		{
			this.FixRotation();
		}
	}

	private void FixedUpdate()
	{
		if (this.runOnlyOnFixedUpdates)
		{
			this.FixRotation();
		}
	}
	
	#endregion
	
	#region Other methods
	
	private void FixRotation()
	{
		// on update simply reset the rotation
		this.cachedTransform.eulerAngles = this.fixedGlobalEulerAngles;
	}
	
	#endregion
}
