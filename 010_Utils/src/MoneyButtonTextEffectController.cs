/*
 * Moves a money text back under the UseCardEffectsController found in the parent canvas when
 * onAnimationBlink runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityExtensions;

public class MoneyButtonTextEffectController : MonoBehaviour 
{
	Text text;
	bool x2Mode = false;
	UseCardEffectsController effectController;

	void Start()
	{
		Canvas canvas = this.gameObject.FindInParents<Canvas>();
		effectController = canvas.GetComponentInChildren<UseCardEffectsController>();
	}

	public void SetText(Text t)
	{
		text = t;
	}

	public void SetX2Mode()
	{
		x2Mode = true;
	}

	public void onAnimationBlink()
	{
		if (text != null)
		{
			text.gameObject.SetActive(false);
			// The text is hidden and placed at sibling index 1 under the effect controller before
			// RestoreText is called.
			text.transform.SetParent(effectController.transform);
			text.transform.position = effectController.transform.position;
			text.transform.SetSiblingIndex(1);
			effectController.RestoreText();
		}
		// x2Mode is only cleared here; nothing else reads it.
		if (x2Mode)
		{
			x2Mode = false;
		}
	}
}
