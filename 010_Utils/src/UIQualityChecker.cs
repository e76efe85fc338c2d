/*
 * Destroys this GameObject at Awake when its non-empty quality setting fails the UI quality check.
 */
using UnityEngine;

public class UIQualityChecker : MonoBehaviour {

	public string qualityEnabler;

	void Awake()
	{
		if(qualityEnabler.Length > 0)
		{
			if(!Utils.Quality.QualityController.Instance.CheckPrefereseVal ("ui_quality", qualityEnabler, "quality"))
			{
				Destroy(gameObject);
			}
		}
	}
}
