/*
 * Shows a marker at a map position. PlayAnimation makes the renderers under the "point_selector"
 * child visible and starts the animation. Update hides the renderers again once the animation
 * stops playing.
 */
using UnityEngine;

public class MapPointMarkerController : MonoBehaviour
{
	private Transform ownTf;

	private AtlasAnimationController childAnim;
	private Renderer[] childRenderers;

	bool renderersAreEnabled;
	
	// Use this for initialization
	void Start ()
	{
		ownTf = transform;
		
		Transform childSelectorTransform = ownTf.FindChild("point_selector");
		if(childSelectorTransform != null)
		{
			GameObject childSelectorObj = childSelectorTransform.gameObject;
			childAnim = GetComponent<AtlasAnimationController>();
			childRenderers = childSelectorObj.GetComponentsInChildren<Renderer>();
		}
		
		// Fails at start when the prefab lacks the child or the components, because Update and
		// EnableRenderers use them without null checks.
		if(childAnim == null || childRenderers == null)
		{
			throw new System.NullReferenceException("MapPointMarkerController: wrong prefab structure");
		}
		
		EnableRenderers(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The flag keeps idle frames from disabling the renderers again every frame.
		if(!childAnim.IsPlaying() && renderersAreEnabled)
		{
			EnableRenderers(false);
		}
	}
	
	public void SetPosition(Vector3 pos)
	{
		ownTf.position = pos;
	}
	
	public void PlayAnimation()
	{
		EnableRenderers(true);
		childAnim.Play();
	
	}
	
	private void EnableRenderers(bool enable)
	{
		renderersAreEnabled = enable;
		
		foreach(Renderer rend in childRenderers)
		{
			rend.enabled = enable;
		}
	}
}
