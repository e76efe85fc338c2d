/*
 * Slides a UI panel off one edge of its parent canvas and back again. Awake stores the panel's
 * anchored position as the on-screen target. Hide tweens to a point computed from the canvas pixel
 * size, the panel size and the chosen anchor side, then deactivates the panel. Show cancels that
 * tween, reactivates the panel and tweens it back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityExtensions;

namespace UI
{
	public class UIVisibilityElement : MonoBehaviour
	{
		private enum AnimationAnchor
		{
			Left,
			Right,
			Top,
			Bottom
		}

		[SerializeField]
		private UIVisibilityElementType type;

		[SerializeField]
		private AnimationAnchor animationAnchor;

		[SerializeField]
		private LeanTweenType showAnimationType;

		[SerializeField]
		private LeanTweenType hideAnimationType;

		[SerializeField]
		private float hideTime;

		/// <summary>
		/// Anchored position captured in Awake; Show always returns the panel here.
		/// </summary>
		private Vector3 startPosition;

		private RectTransform rect;

		public UIVisibilityElementType Type => type;

		private void Awake()
		{
			rect = ((Component)this).GetComponent<RectTransform>();
			startPosition = (Vector3)rect.anchoredPosition;
		}

		/// <summary>
		/// Moves the panel along one axis and keeps the other axis unchanged. Example for Left on a
		/// 1920-pixel canvas, with anchored x 100 and width 200: x = -960 - 100 - 200 = -1260.
		/// </summary>
		private Vector3 CaculateHidePosition()
		{
			Canvas component = ((Component)this).gameObject.FindInParents<Canvas>();
			Rect pixelRect = component.pixelRect;
			Vector2 sizeDelta = rect.sizeDelta;
			Vector3 vector = (Vector3)rect.anchoredPosition;
			Vector3 result = Vector3.zero;
			switch (animationAnchor)
			{
			case AnimationAnchor.Left:
				// Uses pixelRect.width and .height, the canvas size in pixels.
				result.x = (0f - pixelRect.width) / 2f - vector.x - sizeDelta.x;
				result.y = vector.y;
				break;
			case AnimationAnchor.Right:
				result.x = pixelRect.width / 2f + vector.x + sizeDelta.x;
				result.y = vector.y;
				break;
			case AnimationAnchor.Bottom:
				result.y = (0f - pixelRect.height) / 2f - vector.y - sizeDelta.y;
				result.x = vector.x;
				break;
			case AnimationAnchor.Top:
				result.y = pixelRect.height / 2f + vector.y + sizeDelta.y;
				result.x = vector.x;
				break;
			}
			return result;
		}

		/// <summary>
		/// The show tween cancels a running hide tween, so its completion callback does not
		/// deactivate the panel after Show.
		/// </summary>
		public void Show()
		{
			LeanTween.cancel(((Component)rect).gameObject);
			((Component)rect).gameObject.SetActive(true);
			LeanTween.move(rect, startPosition, hideTime).setEase(showAnimationType);
		}

		/// <summary>
		/// Uses hideTime and hideAnimationType. onHideComplete deactivates the panel only when the
		/// tween finishes.
		/// </summary>
		public void Hide()
		{
			LeanTween.move(rect, CaculateHidePosition(), hideTime).setEase(hideAnimationType).setOnComplete((System.Action)onHideComplete);
		}

		private void onHideComplete()
		{
			((Component)rect).gameObject.SetActive(false);
		}
	}
}
