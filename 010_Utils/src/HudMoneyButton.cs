/*
 * Gives visual feedback on the HUD money button. It toggles an error highlight in response to
 * global money-error events and plays an add-money animation. PlayAddMoneyAnimation stores either
 * a text object or an x2 flag. When onAnimationBlink runs, it uses up that stored state: it hands
 * the text back to the card-effects controller and shows the x2 marker. Subscriptions made in
 * Start are removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityExtensions;

public class HudMoneyButton : MonoBehaviour
{
    [SerializeField]
    private RectTransform errorAnimation;
    [SerializeField]
    private RectTransform moneyAdd;
    [SerializeField]
    private GameObject moneyX2;
    private UseCardEffectsController effectController;

    private Text text;
    private bool x2Mode = false;

	void Start()
	{
		// The effects controller is found under the nearest parent canvas, so this button must sit
		// inside the same canvas as that controller.
		var parentCanvas = this.gameObject.FindInParents<Canvas>();
        effectController = parentCanvas.GetComponentInChildren<UseCardEffectsController>();
        EventManager.Subsribe(GlobalEvents.MoneyErrorActivate, this.ActivateErrorAnimation);
        EventManager.Subsribe(GlobalEvents.MoneyErrorDeactivate, this.DeactivateErrorAnimation);
    }

    void OnDestroy()
    {
        EventManager.Unsubsribe(GlobalEvents.MoneyErrorActivate, this.ActivateErrorAnimation);
        EventManager.Unsubsribe(GlobalEvents.MoneyErrorDeactivate, this.DeactivateErrorAnimation);
    }

    private void ActivateErrorAnimation(object param) 
    {
        if (!this.errorAnimation.gameObject.activeSelf) 
            this.errorAnimation.gameObject.SetActive(true);
    }

    private void DeactivateErrorAnimation(object param) 
    {
        if (this.errorAnimation.gameObject.activeSelf) 
            this.errorAnimation.gameObject.SetActive(false);
    }

    public void PlayAddMoneyAnimation(Text t)
    {
        GetComponent<Animation>().Play("MoneyButtonAnimation");
        // A null text means x2 mode. A non-null text is kept until onAnimationBlink.
        if (t != null) 
        {
            this.text = t;
        }
        else
        {
            x2Mode = true;
        }
    }

    public void onAnimationBlink()
    {
        if (text != null)
        {
            text.gameObject.SetActive(false);
            // The text is hidden, reparented to the effects controller at its position and sibling
            // index 1, and then RestoreText is called. Clearing the field afterwards stops a
            // second blink from repeating this.
            text.transform.SetParent(effectController.transform);
            text.transform.position = effectController.transform.position;
            text.transform.SetSiblingIndex(1);
            effectController.RestoreText();
            text = null;
        }

        if (x2Mode)
        {
            moneyX2.SetActive(true);
            x2Mode = false;
        }
    }
}
