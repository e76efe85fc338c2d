/*
 * Places one card instance in a preview root and switches which highlight frame surrounds it.
 * Awake creates the card from a prefab and enables or disables its button and drag components
 * according to the serialized flags. It then centres the card at unit scale and starts with no
 * highlight. ShowHighlight keeps at most one of the blue and beige frames active.
 */
using UnityEngine;

public class CardPreviewLoader : MonoBehaviour
{

	public enum HighlightType
	{
		None,
		Blue,
		Beige,
	}

	[SerializeField]
	HudCardController cardPrefab;
	[SerializeField]
	RectTransform cardPreviewRoot;
	[SerializeField]
	RectTransform cardBlueHighlight;
	[SerializeField]
	RectTransform cardBeigeHighlight;
	[SerializeField]
	bool allowCardClick;
	[SerializeField]
	bool allowCardDrag;

	void Awake()
	{
		HudCardController cardInstance = Instantiate<HudCardController>(cardPrefab); ;
		cardInstance.GetComponent<UnityEngine.UI.Button>().enabled = allowCardClick;
		cardInstance.GetComponent<DragMe>().enabled = allowCardDrag;

		RectTransform cardInstanceTransform = cardInstance.GetComponent<RectTransform>();
		// With worldPositionStays false the prefab's local values are kept, and the lines below
		// then reset anchors, pivot, position, rotation and scale to the root's centre.
		cardInstanceTransform.SetParent(cardPreviewRoot, false);

		cardInstanceTransform.anchorMin = new Vector2(0.5f, 0.5f);
		cardInstanceTransform.anchorMax = new Vector2(0.5f, 0.5f);
		cardInstanceTransform.pivot = new Vector2(0.5f, 0.5f);	
		cardInstanceTransform.localRotation = Quaternion.identity;
		cardInstanceTransform.localPosition = new Vector3(0, 0, 0);			
		cardInstanceTransform.localScale = new Vector3(1, 1, 1);

		ShowHighlight(HighlightType.None);
	}

    /// <summary>
    /// A value outside the three cases leaves both frames as they were.
    /// </summary>
    public void ShowHighlight(HighlightType highlight)
    {
	    switch(highlight)
	    {
	        case HighlightType.None:
	            cardBlueHighlight.gameObject.SetActive(false);
                cardBeigeHighlight.gameObject.SetActive(false);
	        break;
	        case HighlightType.Blue:
	            cardBlueHighlight.gameObject.SetActive(true);
                cardBeigeHighlight.gameObject.SetActive(false);
	        break;
	        case HighlightType.Beige:
	            cardBlueHighlight.gameObject.SetActive(false);
                cardBeigeHighlight.gameObject.SetActive(true);
	        break;
	    }
    }

}
