/*
 * Flies this text to the HudMoneyButton found in the parent canvas over 0.6 seconds with ease-out
 * quad. It then enlarges the font to 120 and gives the Text to the button's add-money animation.
 */
using UnityEngine;
using UnityExtensions;
#pragma warning disable 0618

public class TextEffectController : MonoBehaviour
{
	private HudMoneyButton button;

	void Start()
	{
		Canvas canvas = this.gameObject.FindInParents<Canvas>();
		button = canvas.GetComponentInChildren<HudMoneyButton>();
	}

	public void onStartTextMoving()
	{
		LeanTween.move(this.gameObject, button.transform.position, 0.6f).setOnComplete(this.onEndTextMoving).setEase(LeanTweenType.easeOutQuad);
	}

	private void onEndTextMoving()
	{
		this.GetComponent<UnityEngine.UI.Text>().fontSize = 120;
		button.PlayAddMoneyAnimation(this.GetComponent<UnityEngine.UI.Text>());

	}
}
