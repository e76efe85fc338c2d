/*
 * Fades the light's intensity linearly from 1 to 0 over fadeTime seconds.
 */
using UnityEngine;
using System.Collections;

public class PPFXLightFlare : MonoBehaviour //DEMO
{
	public Light li;
	public float fadeTime;
	float t = 0;

	void Start()
	{
		StartCoroutine(Fade());
	}

	IEnumerator Fade()
	{
		t = 0;
		while(t < fadeTime)
		{
			t += Time.deltaTime;
			// Lerp clamps t/fadeTime, so the last frame sets exactly 0, and halfway through the
			// value is 0.5.
			li.intensity = Mathf.Lerp(1, 0, t/fadeTime);
			yield return null;
		}
	}
}
