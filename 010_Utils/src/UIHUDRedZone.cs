/*
 * Marks the HUD area where releasing a card cancels it. It shows or hides a tinted indication and
 * tests screen points by raycasting the UI against its own object. Raycasts are enabled on its
 * canvas group only for the duration of a test, so the zone does not intercept ordinary input.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIHUDRedZone : MonoBehaviour{	
	RectTransform rectTransform;
	CanvasGroup canvasGroup;

	[SerializeField]
	Image tagetImage;
	bool indicationVisible = false;
	GameObject rootGfx;

    [SerializeField]
    float visibleAlpha = 0.35f;

    /// <summary>
    /// Set in Start to the last zone that started.
    /// </summary>
    public static UIHUDRedZone instance = null;
    
    // Use this for initialization
    void Start()
    {
        instance = this;
        rectTransform = GetComponent<RectTransform>();
        canvasGroup = GetComponent<CanvasGroup>();
		// The Root child holds the indication graphics that ShowIndication switches on and off.
		Transform transform = this.transform.FindChild("Root");		
		if (transform != null) {
			rootGfx = transform.gameObject;
		} else {
			DebugExtension.LogError("Root object in RedZone not found");
		}
        ShowIndication(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Reused by each IsInZOne call so the raycast does not allocate a new list.
    /// </summary>
    List<RaycastResult> tempRaycastResults = new List<RaycastResult>(); 

    public bool IsInZOne(Vector2 point)
    {
        bool isInUI = false;

        EventSystem eventSystem = EventSystem.current;
        if (eventSystem != null)
        {
            PointerEventData eventData = new PointerEventData(eventSystem);
            eventData.position = new Vector2(point.x, point.y);

            tempRaycastResults.Clear();

            // The zone normally ignores raycasts; they are switched on just for this raycast and
            // switched off again right after.
            canvasGroup.blocksRaycasts = true;
            canvasGroup.interactable = true;

            eventSystem.RaycastAll(eventData, tempRaycastResults);

            canvasGroup.blocksRaycasts = false;
            canvasGroup.interactable = false;
            
            foreach (RaycastResult raycastResult in tempRaycastResults)
            {
                // A result in Red Zone is found.
                if (raycastResult.gameObject == this.gameObject)
                {
                    // Only a hit on this object counts, so hits on its children do not.
                    isInUI = true;
                }
            }
        }
        return isInUI;
    }

	public bool IsIndicationVisible() {
		return indicationVisible;
	}

    public void ShowIndication(bool show)
	{
		if (tagetImage != null) {
			if (show) 	{
				// Only the alpha changes, so the image keeps its colour and fades between
				// visibleAlpha and fully transparent.
				Color newCol = new Color (tagetImage.color.r, tagetImage.color.g, tagetImage.color.b,visibleAlpha);
				tagetImage.color = newCol;
			} else {
				Color newCol = new Color (tagetImage.color.r, tagetImage.color.g, tagetImage.color.b, 0);
				tagetImage.color = newCol;	
			}

			if (rootGfx != null) {
				rootGfx.SetActive(show);
			}

			// With no image assigned, this method does nothing, and indicationVisible keeps its
			// value.
			indicationVisible = show;
		}
	}
}
