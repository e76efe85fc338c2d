/*
 * Shows the active campaign's levels as a carousel: a full-size centre panel between two scaled,
 * faded side panels, plus a spare panel that brings in the next neighbour during a scroll. Start
 * picks the campaign, clones the panels from the serialized template and wires the swipe
 * controller's callbacks. Dragging shifts the panels sideways. A finished swipe calls ScrollLeft
 * or ScrollRight, which tween every panel one slot over, and OnScrollEnd then rotates the four
 * panel references. The scrolling flag blocks new input until the tweens report completion, and
 * each scroll refreshes the reward card from the level the campaign has selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LeddersPanelController : MonoBehaviour, IPointerDownHandler
{
	/// <summary>
	/// A gesture starts as click. The first axis whose drag passes scrollEdge fixes it: vertical
	/// gives scroll, horizontal gives swipe.
	/// </summary>
	public enum LedderMode
	{
		click,
		scroll,
		swipe,
	}
	/// <summary>
	/// Share of the drag distance applied to panel x, so 0.5 moves the panels half as far as the
	/// pointer.
	/// </summary>
	[SerializeField]
	private float moveRatio = 0.5f;

	/// <summary>
	/// Optional. When the component is absent, no drag or swipe callbacks are wired.
	/// </summary>
	private UISwipeController swiper;
	/// <summary>
	/// Holds the prefab template until Start swaps in the centre clone. After that, OnScrollEnd
	/// reassigns it to whichever panel sits in the middle.
	/// </summary>
	[SerializeField]
	private LedderPanel ledder;
	[SerializeField]
	private RectTransform leftPanel;
	[SerializeField]
	private RectTransform rightPanel;
	[SerializeField]
	private LedderCardReward cardRewardPanel;
	/// <summary>
	/// Local position of the centre panel under this transform, and the tween target for a side
	/// panel that becomes the centre.
	/// </summary>
	[SerializeField]
	private Vector3 center;
	[SerializeField]
	private LeanTweenType scrollTween;

	[SerializeField]
	private float sidePanelsScale = 0.88f;
	[SerializeField]
	private float sidePanelsAlpha = 0.5f;
	public LedderMode mode;

	/// <summary>
	/// Dead zone in drag units. Movement inside it is ignored, and the first axis to exceed it
	/// decides the mode.
	/// </summary>
	public float scrollEdge = 100f;

	[SerializeField]
	private LedderScrollButton scrollLeftButton;
	[SerializeField]
	private LedderScrollButton scrollRightButton;

	/// <summary>
	/// Left and right neighbours, which stay null when that side has no panel (for example, a
	/// single level).
	/// </summary>
	private LedderPanel leftLedder;
	private LedderPanel rightLedder;
	private Vector3 mainOriginalPos;
	private Vector3 leftOriginalPos;
	private Vector3 rightOriginalPos;
	/// <summary>
	/// Offsets between each side panel and the centre. Their length is the distance a parked panel
	/// waits offscreen, and their direction tilts side panels while dragging.
	/// </summary>
	private Vector3 leftPanelPath;
	private Vector3 rightPanelPath;

	private float scrollTime;
	/// <summary>
	/// Spare panel kept parked. A scroll loads the incoming neighbour level into it, and
	/// OnScrollEnd swaps it back into rotation.
	/// </summary>
	private LedderPanel tmpLedder;

	/// <summary>
	/// Index into campaign.levels of the centre panel. Start leaves it at 0, and only OnScrollEnd
	/// changes it.
	/// </summary>
	private int currentLedderID = 0;
	private int leddersCount = 5;
	private bool scrolling = false;

	public bool isScrolling
	{
		get
		{
			return scrolling;
		}
	}


	public int maxMatchesCount
	{
		get;
		private set;
	}

	private LevelSequenceDescriptor campaign;

	/// <summary>
	/// Clones the template under parent and makes it the first sibling, so it draws behind the
	/// other children. Sets uniform scale and position, zeroes sizeDelta.y so height follows the
	/// anchors, and sets alpha. The template must carry a CanvasGroup and a LedderPanel.
	/// </summary>
	private LedderPanel LoadLedder(Transform parent, float scale, Vector3 Position, float alpha)
	{
		GameObject go = GameObject.Instantiate(ledder.gameObject) as GameObject;
		go.transform.SetParent(parent);
		go.transform.SetAsFirstSibling();
		go.transform.localScale = new Vector3(scale, scale, 1F);
		go.transform.localPosition = Position;	
		Vector2 sizeDelta = (go.transform as RectTransform).sizeDelta;
		sizeDelta.y = 0F;
		(go.transform as RectTransform).sizeDelta = sizeDelta;
		go.GetComponent<CanvasGroup>().alpha = alpha;
		return go.GetComponent<LedderPanel>();
	}

	// Use this for initialization
	void Start () 
	{
		// A non-empty Parameters string is parsed as the campaign id to activate. int.Parse throws
		// on text that is not a number.
		if (GlobalControllers.Instance.LevelLoadController.Parameters != string.Empty)
		{
			int campaignID = int.Parse(GlobalControllers.Instance.LevelLoadController.Parameters);
			SingletonMonoBehaviour<CampaignsController>.Instance.setActiveCampaign(campaignID);
		}
		campaign = SingletonMonoBehaviour<CampaignsController>.Instance.getActiveCampaign();

		leddersCount = campaign.levels.Count;

		// Largest avaliableMatches count over all levels. For example, levels with 3, 5 and 4
		// matches give 5.
		maxMatchesCount = 0;
		foreach (LevelDescriptor descriptor in campaign.levels)
		{
			if (descriptor.avaliableMatches.Count > maxMatchesCount)
				maxMatchesCount = descriptor.avaliableMatches.Count;
		}

		leftPanelPath = leftPanel.transform.localPosition - center;
		rightPanelPath = center - rightPanel.transform.localPosition;

		// With one level, both scroll buttons are hidden and no side panels are built.
		if (leddersCount == 1)
		{
			scrollLeftButton.SetHide(true);
			scrollLeftButton.ApplySetCard();
			scrollRightButton.SetHide(true);
			scrollRightButton.ApplySetCard();
		}
		if (leddersCount == 2)
		{
			if (currentLedderID == 0)
			{
				leftLedder = null;
				scrollLeftButton.SetHide(true);
				scrollLeftButton.ApplySetCard();
				rightLedder = LoadLedder(rightPanel,sidePanelsScale,Vector3.zero, sidePanelsAlpha);
				rightLedder.SetLedder(campaign.levels[ 1 ]);
			}
			else
			{
				leftLedder = LoadLedder(leftPanel, sidePanelsScale, Vector3.zero, sidePanelsAlpha);
				leftLedder.SetLedder(campaign.levels[0] );
				rightLedder = null;
				scrollRightButton.SetHide(true);
				scrollRightButton.ApplySetCard();
			}
		}
		else if(leddersCount > 2)
		{
			// With three or more levels, both side panels are built. On the first level, the empty
			// left panel is parked one path length further left, ready for a later scroll.
			leftLedder = LoadLedder(leftPanel, sidePanelsScale, Vector3.zero, sidePanelsAlpha);
			rightLedder = LoadLedder(rightPanel,sidePanelsScale, Vector3.zero, sidePanelsAlpha);
			if (currentLedderID == 0)
			{
				leftLedder.transform.localPosition = Vector2.right * leftPanelPath.magnitude * -1F;
				rightLedder.SetLedder(campaign.levels[1]);
                scrollLeftButton.SetHide(true);
				scrollLeftButton.ApplySetCard();
			}
			else if (currentLedderID == leddersCount - 1)
			{
				// On the last level, the unused right panel is parked one path length to the right
				// instead.
				rightLedder.transform.localPosition = Vector2.right * leftPanelPath.magnitude ;
				leftLedder.SetLedder(campaign.levels[leddersCount - 2]);
                scrollRightButton.SetHide(true);
				scrollRightButton.ApplySetCard();
			}
			else
			{
				rightLedder.SetLedder(campaign.levels[currentLedderID + 1] );
				leftLedder.SetLedder(campaign.levels[currentLedderID - 1] );
			}
		}
		// The full-size centre clone replaces the template reference, so every later use of ledder
		// means the clone.
		ledder = LoadLedder(transform,1F,center, 1F);
		ledder.SetLedder(campaign.levels[currentLedderID]);

		// selectLevel makes this level current in the campaign. The reward card shows the last
		// entry of its avaliableMatches and whether the level is passed.
		LevelDescriptor levelDesc = campaign.selectLevel(campaign.levels[currentLedderID].name);
		cardRewardPanel.onSetCard(levelDesc.avaliableMatches[levelDesc.avaliableMatches.Count - 1]);
		cardRewardPanel.SetCompleted(levelDesc.locationType == LocationType.Passed);
        cardRewardPanel.ApplySetCard();

		swiper = GetComponent<UISwipeController>();
		if (swiper != null)
		{
			swiper.onPointerDown = OnPointerBeginMove;
			swiper.onPointerMove = OnPointerMove;
			swiper.onPointerUp = OnPointerUp;
			swiper.onSwipe = OnSwipe;
			// The swipe threshold is a quarter of the centre panel's width.
			swiper.WorldEdge = (ledder.transform as RectTransform).sizeDelta.x / 4F;
		}
		
		// Tweens use the ScrollAnimation clip length, so panel movement and the clip end together.
		scrollTime = ledder.GetComponent<Animation>().GetClip("ScrollAnimation").length;
		// The spare starts parked one path length right of rightPanel.
		tmpLedder = LoadLedder(rightPanel, sidePanelsScale, Vector2.right * leftPanelPath.magnitude, sidePanelsAlpha);

	}

	public void OnPointerDown( PointerEventData eventData )
	{
		mode = LedderMode.click;
	}

	/// <summary>
	/// Snapshots resting positions. Drag offsets and the spring-back in AnimateToOriginalPos are
	/// measured from them. Ignored while a scroll runs.
	/// </summary>
	private void OnPointerBeginMove(PointerEventData data)
	{
		if (scrolling)
			return;
		mainOriginalPos = (ledder.transform as RectTransform).anchoredPosition3D;
		if (leftLedder != null)
			leftOriginalPos = (leftLedder.transform as RectTransform).anchoredPosition3D;
		if (rightLedder != null)
			rightOriginalPos = (rightLedder.transform as RectTransform).anchoredPosition3D;
		mode = LedderMode.click;
	}

	private void OnPointerMove(Vector3 drag)
	{
		if (scrolling)
			return;
		// A vertical move past the edge locks the gesture into scroll mode. Later horizontal
		// movement is then skipped, because the mode is no longer click or swipe.
		if (Mathf.Abs(drag.y) > scrollEdge && mode == LedderMode.click)
		{
			mode = LedderMode.scroll;
			return;
		}

		if (Mathf.Abs(drag.x) > scrollEdge && mode == LedderMode.click)
		{
			mode = LedderMode.swipe;
		}

		// Removes the dead zone, so panels start from zero at the edge. With scrollEdge 100,
		// drag.x 160 and moveRatio 0.5, panels shift 30 to the right.
		if (drag.x > scrollEdge)
		{
			drag.x -= scrollEdge;
		}
		else if (drag.x < -scrollEdge)
		{
			drag.x += scrollEdge;
		}
		else return;
		if (mode != LedderMode.swipe)
			return;
		Vector3 oldPosition = (ledder.transform as RectTransform).anchoredPosition3D;
		oldPosition.x = mainOriginalPos.x + drag.x * moveRatio;
		(ledder.transform as RectTransform).anchoredPosition3D = oldPosition;
		if (leftLedder != null)
		{
			oldPosition = (leftLedder.transform as RectTransform).anchoredPosition3D;
			oldPosition.x = leftOriginalPos.x + drag.x * moveRatio;
			// Dragging right, the left panel also shifts in y along its path direction toward the
			// centre, scaled by the drag length.
			if (drag.x > 0F)
				oldPosition.y = (leftPanelPath.normalized * drag.magnitude).y;
			(leftLedder.transform as RectTransform).anchoredPosition3D = oldPosition;
		}
		if (rightLedder != null)
		{
			oldPosition = (rightLedder.transform as RectTransform).anchoredPosition3D;
			oldPosition.x = rightOriginalPos.x + drag.x * moveRatio;
			if (drag.x < 0F)
				oldPosition.y = (rightPanelPath.normalized * drag.magnitude).y;
			(rightLedder.transform as RectTransform).anchoredPosition3D = oldPosition;
		}
	}

	/// <summary>
	/// Only acts in swipe mode. Tweens every present panel back to its snapshot, and scrolling
	/// stays true until the centre tween calls OnMovingAnimationEnd.
	/// </summary>
	private void AnimateToOriginalPos(float animTime, LeanTweenType type)
	{
		if (mode != LedderMode.swipe)
			return;
		scrolling = true;
		LeanTween.move(ledder.transform as RectTransform, mainOriginalPos, animTime).setEase(type).setOnComplete (OnMovingAnimationEnd);
		if (leftLedder != null)
			LeanTween.move(leftLedder.transform as RectTransform, leftOriginalPos, animTime).setEase(type);
		if (rightLedder != null)
			LeanTween.move(rightLedder.transform as RectTransform, rightOriginalPos, animTime).setEase(type);
	}

	private void OnMovingAnimationEnd()
	{
		scrolling = false;
	}

	/// <summary>
	/// Moves to the next level. The centre panel goes to leftPanel's origin, playing
	/// ScrollAnimation backwards from its end, while the right panel tweens to center playing it
	/// forwards. When id &gt; 0, the old left panel tweens to rightPanelPath in its parent.
	/// OnScrollEnd(-1) runs when the centre tween finishes.
	/// </summary>
	private void ScrollLeft()
	{
		LevelDescriptor prevLedder = campaign.getNextLevel();
		prevLedder = campaign.selectLevel(prevLedder.name);
		cardRewardPanel.onSetCard(prevLedder.avaliableMatches[prevLedder.avaliableMatches.Count - 1]);
		cardRewardPanel.SetCompleted(prevLedder.locationType == LocationType.Passed);
		// worldPositionStays true keeps the panel where it is on screen, so the tween starts from
		// its current spot.
		ledder.transform.SetParent(leftPanel, true);
		LeanTween.move(ledder.transform as RectTransform, Vector3.zero, scrollTime)
			.setEase(scrollTween).setOnComplete(OnScrollEnd, -1);
		ledder.GetComponent<Animation>()["ScrollAnimation"].speed = -1F;
		ledder.GetComponent<Animation>()["ScrollAnimation"].time = ledder.GetComponent<Animation>()["ScrollAnimation"].length;
		ledder.GetComponent<Animation>().Play("ScrollAnimation");
		rightLedder.transform.SetParent(transform, true);
		rightLedder.transform.SetAsFirstSibling();
		LeanTween.move(rightLedder.transform as RectTransform, center, scrollTime).setEase(scrollTween);
		rightLedder.GetComponent<Animation>()["ScrollAnimation"].speed = 1F;
		rightLedder.GetComponent<Animation>()["ScrollAnimation"].time = 0F;
		rightLedder.GetComponent<Animation>().Play("ScrollAnimation");
		if (currentLedderID > 0)
		{
			LeanTween.move(leftLedder.transform as RectTransform, rightPanelPath, scrollTime);
		}
		if (currentLedderID == 0)
		{
			scrollLeftButton.SetHide(false);
		}
		// If a level exists two steps ahead, the spare is loaded with it and slides from its
		// parked spot into the right slot. Otherwise the right button is hidden, since the new
		// centre is the last level.
		if (currentLedderID < leddersCount - 2)
		{
			tmpLedder.transform.SetParent(rightPanel);
			tmpLedder.transform.localPosition = Vector2.right * leftPanelPath.magnitude;
			tmpLedder.SetLedder(campaign.levels[currentLedderID + 2]);
			LeanTween.move(tmpLedder.transform as RectTransform, Vector3.zero, scrollTime).setEase(scrollTween);
		}
		else
		{
			scrollRightButton.SetHide(true);
		}
	}


	/// <summary>
	/// With dir +1 (from ScrollRight), left becomes centre, spare becomes left, right becomes
	/// spare, and the id drops. With -1 it is mirrored. For example, at id 2 scrolling left, the
	/// right panel (level 3) becomes the centre and the id becomes 3. Names are reset for the
	/// hierarchy, the new centre is updated, and input is unblocked.
	/// </summary>
	private void OnScrollEnd(object direct)
	{
		int dir = (int)direct;
		LedderPanel newCenter = ledder;
		if (dir > 0)
		{
			ledder = leftLedder;
			leftLedder = tmpLedder;
			tmpLedder = rightLedder;
			rightLedder = newCenter;
			currentLedderID--;
		}
		else
		{
			ledder = rightLedder;
			rightLedder = tmpLedder;
			tmpLedder = leftLedder;
			leftLedder = newCenter;
			currentLedderID++;
		}
		ledder.name = "Ledder";
		if (leftLedder != null)
			leftLedder.name = "LeftLedder";
		if (rightLedder != null)
			rightLedder.name = "RightLedder";
		if (tmpLedder != null)
			tmpLedder.name = "tmpLedder";
		ledder.UpdateLedder();
		scrolling = false;
	}

	/// <summary>
	/// Mirror of ScrollLeft that moves to the previous level. The old right panel, if id &lt;
	/// count-1, is tweened one path length right. The spare loads level id-2 when id &gt; 1,
	/// otherwise the left button is hidden. Completion calls OnScrollEnd(1).
	/// </summary>
	private void ScrollRight()
	{
		LevelDescriptor nextLedder = campaign.getPreviousLevel();
		nextLedder = campaign.selectLevel(nextLedder.name);
		cardRewardPanel.onSetCard(nextLedder.avaliableMatches[nextLedder.avaliableMatches.Count-1]);
		cardRewardPanel.SetCompleted(nextLedder.locationType == LocationType.Passed);
		ledder.transform.SetParent(rightPanel, true);
		LeanTween.move(ledder.transform as RectTransform, Vector3.zero, scrollTime)
			.setEase(scrollTween).setOnComplete(OnScrollEnd, 1);
		ledder.GetComponent<Animation>()["ScrollAnimation"].speed = -1F;
		ledder.GetComponent<Animation>()["ScrollAnimation"].time = ledder.GetComponent<Animation>()["ScrollAnimation"].length;
		ledder.GetComponent<Animation>().Play("ScrollAnimation");
		leftLedder.transform.SetParent(transform, true);
		leftLedder.transform.SetAsFirstSibling();
		LeanTween.move(leftLedder.transform as RectTransform, center, scrollTime).setEase(scrollTween);
		leftLedder.GetComponent<Animation>()["ScrollAnimation"].speed = 1F;
		leftLedder.GetComponent<Animation>()["ScrollAnimation"].time = 0F;
		leftLedder.GetComponent<Animation>().Play("ScrollAnimation");
		if (currentLedderID < leddersCount - 1)
		{
			LeanTween.move(rightLedder.transform as RectTransform, Vector2.right * leftPanelPath.magnitude, scrollTime);
		}
		// Leaving the last level shows the right button again.
		if (currentLedderID == leddersCount - 1)
			scrollRightButton.SetHide(false);
		if (currentLedderID > 1)
		{
			tmpLedder.transform.SetParent(leftPanel);
			tmpLedder.transform.localPosition = Vector2.right * leftPanelPath.magnitude * -1F;
			tmpLedder.SetLedder(campaign.levels[currentLedderID - 2]);
			LeanTween.move(tmpLedder.transform as RectTransform, Vector3.zero, scrollTime).setEase(scrollTween);
		}
		else
		{
			scrollLeftButton.SetHide(true);
		}
	}

	/// <summary>
	/// If the swiper did not accept the swipe, the panels spring back. An accepted swipe is handled
	/// in OnSwipe.
	/// </summary>
	private void OnPointerUp(bool applySwipe, float animTime, LeanTweenType type)
	{
		if (scrolling)
			return;
		if (!applySwipe)
		{
			AnimateToOriginalPos(animTime, type);
		}
	}

    /// <summary>
    /// A positive direction goes to the previous level, a negative one to the next. At either end
    /// the panels spring back instead. Ignored in scroll mode or mid-scroll. Starting a scroll
    /// hides the buttons and reward card and blocks input until OnScrollEnd.
    /// </summary>
    public void OnSwipe(int direction)
    {
		if (scrolling)
			return;
		if (mode == LedderMode.scroll)
			return;
		if (direction > 0)
		{
			if (currentLedderID == 0)
			{
				AnimateToOriginalPos(swiper.returningTime, swiper.easeType);
				return;
			}
			ScrollRight();
		}
		else
		{
			if (currentLedderID == leddersCount - 1)
			{
				AnimateToOriginalPos(swiper.returningTime, swiper.easeType);
				return;
			}
			ScrollLeft();
		}
		scrollRightButton.GetComponent<Animation>().Play("HideOnScroll");
		scrollLeftButton.GetComponent<Animation>().Play("HideOnScroll");
		cardRewardPanel.GetComponent<Animation>().Play("HideOnScroll");
		scrolling = true;
    }

}
