/*
 * One deck slot on the main screen. Awake creates a non-draggable card. SetCardId shows the slot
 * for a known id and hides it otherwise. OnButton detects a double tap with a timer advanced in
 * Update: the first tap zeroes it, and a second tap within 0.5 s reports the card to
 * UIMainScreenDeck.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMainMenuCard : MonoBehaviour {

	[SerializeField]
	private GameObject cardPrefab = null;

	[SerializeField]
	private GameObject cardRoot = null;

	private HudCardController card;

	private float timer;

	private UIMainScreenDeck controller;

	private float timeToDetectDoubletap = 0.5f;

	void Awake()
	{
		GameObject go = UIUtils.CreateUIElementFromPrefab (cardPrefab, cardRoot, string.Empty);

		if (go != null) 
		{
			card = go.GetComponentInChildren<HudCardController>();

			if (card != null) 
			{
				card.SetUndragMode ();
			}
		}
	}

	void Start()
	{
		// Starting above the 0.5 s window means the very first tap can never count as a double
		// tap.
		timer = 1f;
	}

	public void Init(UIMainScreenDeck _controller)
	{
		controller = _controller;
	}

	public void SetCardId(string cardId)
	{
		CardDescription cardDescription = null;

		if (cardId != null) {
			cardDescription = CardDescriptionsController.GetCardDescriptionById (cardId);
		}
		
		if (cardDescription != null) {
			gameObject.SetActive (true);
			card.SetCard (cardDescription);
		} else {
			gameObject.SetActive (false);
		}
	}
	
	public void OnButton()
	{
		if (timer < timeToDetectDoubletap)
		{
			Vector3 coord = card.transform.position;
			controller.DoubleClickDetect(coord, card.cardId);

			// Pushing the timer past the window stops a third quick tap from firing again.
			timer = 1f;
		}
		else
		{
			timer = 0f;
		}
	}

	void Update()
	{
		timer +=  Time.deltaTime;
	}
}
