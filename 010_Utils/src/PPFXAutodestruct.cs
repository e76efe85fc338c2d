/*
 * Deactivates a non-looping particle object once its particles should have finished, and restarts
 * the timer each time the object is enabled.
 */
using UnityEngine;
using System.Collections;

public class PPFXAutodestruct : MonoBehaviour //SHARE
{
	ParticleSystem ps;

	void OnEnable()
	{
		ps = GetComponent<ParticleSystem>();
		// The delay is duration plus start lifetime, so 2 s plus 1.5 s hides the object after 3.5
		// s.
		if(ps && !ps.loop)
		StartCoroutine(HideAfterDelay(gameObject, ps.duration + ps.startLifetime));
	}

	public void DestroyPSystem(GameObject _ps)
	{
		ParticleSystem _pemit = _ps.GetComponent<ParticleSystem>();
		StartCoroutine(HideAfterDelay(_ps, _pemit.duration + _pemit.startLifetime));
	}

	IEnumerator HideAfterDelay(GameObject go, float delay)
	{
		yield return new WaitForSeconds(delay);
		go.SetActive(false);
		yield return null;
	}
}
