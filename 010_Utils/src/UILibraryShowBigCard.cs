/*
 * Enlarges a card from its spot on screen. ShowDialog records the start point, loads the card
 * description, plays a sound and activates the dialog. OnShow stretches the dialog over its
 * parent, places the card at the start point and tweens it to cardAnchor while scaling it to 2x.
 * Exit stays blocked until that move completes. OnExitButton tweens the card back to normal size
 * and calls CloseWindow when the return finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILibraryShowBigCard : UIDialogBase
{
	public GameObject cardPrefab;
	public GameObject cardAnchor;
	public GameObject cardRoot;
	public float timeAnimation;
	
	protected HudCardController cardController;

	private Vector2 fromPosition;

	/// <summary>
	/// This flag stays set during both the opening and the closing tween, so a press mid-animation
	/// cannot start a second return.
	/// </summary>
	private bool blockedExitButton;

	protected override void OnAwake()
	{ 
		// The card instance is created once and hidden until OnShow places it.
		GameObject go = (GameObject)Instantiate(this.cardPrefab.gameObject, Vector3.zero, Quaternion.Euler(0, 0, 0));
		go.transform.SetParent(this.cardRoot.transform);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = new Vector3(1, 1, 1);
		this.cardController = go.GetComponent<HudCardController>();
		go.SetActive(false);
	}

	protected override void OnShow()
	{ 
		RectTransform rt = this.GetComponent<RectTransform>();
		if (rt != null)
		{ 
			rt.offsetMin = Vector2.zero;
			rt.offsetMax = Vector2.zero;
		}
		
		// The card keeps its own z so only x and y come from the stored position.
		Vector3 startPos = new Vector3(fromPosition.x, fromPosition.y, this.cardController.transform.position.z);

		cardController.gameObject.SetActive(true);
		cardController.transform.position = startPos;

		// Only the moveX tween has the completion callback. moveY runs for the same time, so both
		// axes finish together.
		LTDescr tween = LeanTween.moveX(cardController.gameObject, cardAnchor.transform.position.x, timeAnimation);
		LeanTween.moveY (cardController.gameObject, cardAnchor.transform.position.y, timeAnimation).tweenType = LeanTweenType.easeInOutCubic;
		tween.setOnComplete(ActivateButton);
		tween.tweenType = LeanTweenType.easeInOutCubic;

		// The scale is reset before growing, so each opening starts from 1 and ends at 2.
		cardController.gameObject.transform.localScale = new Vector3(1,1,1);
				
		LeanTween.scaleX(cardController.gameObject, 2f, timeAnimation).tweenType = LeanTweenType.easeInOutCubic;
		LeanTween.scaleY(cardController.gameObject, 2f, timeAnimation).tweenType = LeanTweenType.easeInOutCubic;
	}

	private void ActivateButton(){
		blockedExitButton = false;
	}

	public void OnExitButton()
	{ 
		if (!blockedExitButton)
		{ 
			blockedExitButton = true;
			LTDescr tween = LeanTween.moveX(cardController.gameObject, fromPosition.x, timeAnimation);
			LeanTween.moveY (cardController.gameObject, fromPosition.y, timeAnimation);
			tween.setOnComplete(OnEndAction);

			LeanTween.scaleX(cardController.gameObject, 1f, timeAnimation);
			LeanTween.scaleY(cardController.gameObject, 1f, timeAnimation);
		}
	}

	private void OnEndAction(){ 
		CloseWindow();
	}

	/// <summary>
	/// Exit is blocked before activation and unblocked only by ActivateButton after the opening
	/// move.
	/// </summary>
	public void ShowDialog(Vector2 FormPosition, string CardId){
		blockedExitButton = true;
		fromPosition = FormPosition;
		CardDescription card = CardDescriptionsController.GetCardDescriptionById (CardId);
		AudioController.Play ("scroll");
		cardController.SetCard (card);
		gameObject.SetActive (true);
	}

	public void SetGrayscaleMode(bool mode){
		cardController.SetGrayscaleMode (mode);
	}
}
