/*
 * Displays one deck slot that is either empty or holds a card, with the background tinted to
 * match. Awake builds the card view and finds the child input interceptor. Init clears the slot
 * and connects that interceptor, and SetCard fills or empties the slot depending on whether the id
 * resolves to a card description.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDeckCell : MonoBehaviour
{

	[SerializeField]
	private GameObject cardPrefab;
	[SerializeField]
	private GameObject rootCard;
	[SerializeField]
	private Image backImage;
	[SerializeField]
	private Color inactiveColor;
	[SerializeField]
	private Color activeColor;
	
	private HudCardController cardController;
	private UIDEInputInterceptor inputInterceptor;

	/// <summary>
	/// Keeps the last id passed to SetCard even when it did not resolve, so GetCardId can return an
	/// id while the slot shows empty.
	/// </summary>
	private string bufferedCardId = string.Empty;

	private void Awake()
	{
		//Create Card Prefab
		GameObject cardGO = UIUtils.CreateUIElementFromPrefab(this.cardPrefab, this.rootCard);
		this.cardController = cardGO.GetComponent<HudCardController>();
		this.cardController.SetUndragMode();
		this.inputInterceptor = this.gameObject.GetComponentInChildren<UIDEInputInterceptor>();
	}

	public void Init(UIDeckEditorEx _deckEditor, ScrollRect _redirectScrollRect, float _sensitivity)
	{
		this.rootCard.SetActive(false);
		this.backImage.color = this.inactiveColor;
		this.inputInterceptor.Init(_deckEditor, _redirectScrollRect, _sensitivity);
	}

	public Vector3 GetCardControllerGlobalPosotion()
	{
		return this.cardController.transform.position;
	}

	public void SetCard(string cardId)
	{
		this.bufferedCardId = cardId;
		CardDescription cardDescr = CardDescriptionsController.GetCardDescriptionById(cardId);
		this.SetActiveBorder(cardDescr != null);
		if(cardDescr != null)
		{
			// The interceptor receives only ids that resolve; after an unresolved id it keeps the
			// previous one.
			this.inputInterceptor.SetCardId(cardId);
			this.cardController.SetCard(cardDescr);
			this.SetCardVisibility(true);
		}
		else
		{
			this.SetCardVisibility(false);
			this.backImage.color = this.inactiveColor;
		}
	}

	public string GetCardId()
	{
		return this.bufferedCardId;
	}

	public void SetCardVisibility(bool visibility)
	{
		if(this.rootCard.activeSelf != visibility)
		{
			this.rootCard.SetActive(visibility);
		}
	}

	public bool IsCardFree()
	{
		// Emptiness is read from the card root's visibility, not from the stored id.
		return !this.rootCard.activeSelf;
	}

	public void SetActiveBorder(bool active)
	{
		if(active)
		{
			this.backImage.color = this.activeColor;
		}
		else
		{
			this.backImage.color = this.inactiveColor;
		}
	}

	public Vector2 GetCardPosition()
	{
		Vector2 pos = Vector2.zero;
		if(this.cardController != null)
		{
			pos = new Vector2(this.cardController.transform.position.x, this.cardController.transform.position.y);
		}
		return pos;
	}

	// Update is called once per frame
	void Update()
	{
	
	}
}
