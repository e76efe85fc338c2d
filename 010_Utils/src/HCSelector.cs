/*
 * Sets the object's world rotation back to identity in every LateUpdate, so it keeps a fixed
 * orientation however its parents rotate.
 */
using UnityEngine;

public class HCSelector : MonoBehaviour 
{
	private Transform		myTransform;

	private Quaternion		fixedAngles;

	void Start() 
	{
		myTransform = GetComponent<Transform>();
		fixedAngles = new Quaternion(0.0f, 0.0f, 0.0f, 1.0f);
	}

	void LateUpdate() 
	{
		if (myTransform != null)
		{
			myTransform.rotation = fixedAngles;
		}
	}
}
