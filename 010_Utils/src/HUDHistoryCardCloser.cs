/*
 * Each frame, hides the used-card preview on any left mouse press or on any touch that began this
 * frame.
 */
using UnityEngine;

public class HUDHistoryCardCloser : MonoBehaviour
{
	[SerializeField]
	private HudUsedCardsLogController controller;

	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			this.controller.HidePreviewCard();
		}
		if (Input.touchCount > 0)
		{
			foreach (Touch touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Began)
				{
					this.controller.HidePreviewCard();
					// One began touch is enough, so the rest are skipped.
					break;
				}
			}
		}
	}
}
