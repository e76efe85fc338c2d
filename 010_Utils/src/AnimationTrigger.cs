/*
 * Toggles the assigned Animation when this object's collider is clicked: a playing animation
 * stops, otherwise it starts.
 */
using UnityEngine;

public class AnimationTrigger : MonoBehaviour {

	public Animation animationToControl;
	
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnMouseUpAsButton()
	{
		if (animationToControl.isPlaying)
		{
			animationToControl.Stop();
		}
		else
		{
			animationToControl.Play();
		}
	}
}
