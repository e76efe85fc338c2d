/*
 * Animates a per-Image copy of the material. It first fades _Alpha from 0 to 1 while moving
 * _Offset from FadeInBegin to FadeInEnd. It then loops a sweep of _Offset from animBegin to
 * animEnd, waiting delayTime before each pass.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlickAnimator : MonoBehaviour
{
	[SerializeField] private float animBegin;
	[SerializeField] private float animEnd;
	[SerializeField] private float time;
	[SerializeField] private float FadeInTime;
	[SerializeField] private float FadeInBegin;
	[SerializeField] private float FadeInEnd;
	[SerializeField] private float delayTime;
	private Material m;

    // Use this for initialization
    void Start () 
	{
		var image = GetComponent<Image>();
		if(image != null)
		{
			// Uses its own copy, so these shader values leave other users of the material
			// untouched.
			m = Instantiate(image.material);
			image.material = m;
			m.SetFloat("_Alpha", 0);

			LeanTween.value(gameObject, OnFadeIn, 0, 1, FadeInTime).setOnComplete(OnFadeInEnd);
		}
	}
	
	private void OnFadeIn(float value)
	{
		var res = (FadeInEnd - FadeInBegin) * value + FadeInBegin;
		m.SetFloat("_Offset", res);
		m.SetFloat("_Alpha", value);
	}

	private void OnFadeInEnd()
	{
		LeanTween.value(gameObject, OnAnimationValue, 0, 1, time).setDelay(delayTime).setOnComplete(OnFadeInEnd);
	}
	
    private void OnAnimationValue(float value)
    {
		var res = (animEnd - animBegin) * value + animBegin;
		m.SetFloat("_Offset", res);
    }
}
