/*
 * Card view that follows the pointer during a drag, with an optional flashing marker. Awake builds
 * the view from a prefab and deactivates this object, so it stays hidden until activated
 * elsewhere. SetCardId loads a card and clears the marker.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIDeckDraggingCart : MonoBehaviour
{
	[SerializeField]
	private GameObject cardPrefab;
	[SerializeField]
	private GameObject cardRoot;
	[SerializeField]
	private GameObject marker;

	private HudCardController cardController;

	private void Awake()
	{
		GameObject cardGO = UIUtils.CreateUIElementFromPrefab(this.cardPrefab, this.cardRoot);
		this.cardController = cardGO.GetComponent<HudCardController>();
		this.cardController.SetUndragMode();
		this.gameObject.SetActive(false);
	}

	public void SetCardId(string cardId)
	{
		CardDescription cardDescr = CardDescriptionsController.GetCardDescriptionById(cardId);
		// An id that does not resolve keeps the previous card, and GetCardId keeps returning that
		// card's id.
		if(cardDescr != null && this.cardController != null)
		{
			this.cardController.SetCard(cardDescr);
		}

		this.SetMarked(false);
	}

	public string GetCardId()
	{
		return this.cardController.cardId;
	}

	public void SetMarked(bool mode)
	{
		// Only a change of state acts, so the flash is queued once for each switch to marked, not
		// on every call.
		if(this.marker.activeSelf != mode)
		{
			this.marker.SetActive(mode);
			if(mode)
			{
				Animation marker_flash_anim = this.marker.GetComponent<Animation>();
				if( marker_flash_anim )
				{
					marker_flash_anim.Play("MarkerFlash", AnimationPlayMode.Queue);
				}
			}
		}
	}
	// Use this for initialization
	void Start()
	{
	}

}
