/*
 * Builds a ladder screen from a level: a fixed pool of LedderMatch copies is made once, then
 * SetLedder fills one per available match and hides the rest. The first incomplete match becomes
 * the Danger one and sets the progress bar and text, while completed ones show as passed. After
 * filling, UpdateLedder re-initialises the snap scroller and shows the up and down arrows only
 * when the content is taller than the viewport. Drag and pointer-up events on the panel itself go
 * straight to the LeddersPanelController.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityExtensions;

public class LedderPanel : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
	[SerializeField]
	private LedderMatch
		match;
	[SerializeField]
	private RectTransform
		matchesPanel;
	[SerializeField]
	private RectTransform
		scrollPanel;

	[SerializeField]
	private TextUtils.TextLocalization
		ledderName;
	[SerializeField]
	private Slider
		ledderProgressBar;
	[SerializeField]
	private Text
		ledderProgress;

	[SerializeField]
	GameObject
		scrollUp;
	[SerializeField]
	GameObject
		scrollDown;

	/// <summary>
	/// Pool of maxMatchesCount instances; SetLedder indexes it directly, so a level must not have
	/// more available matches than that.
	/// </summary>
	List<LedderMatch> matches;

	int maxMatchesCount = 0;
	float matchHeight = 0;
	float matchesPanelHeight = 0;
	LeddersPanelController controller = null;
	/// <summary>
	/// Lets SetLedder run before Start without building the pool twice.
	/// </summary>
	bool inited = false;

	void Start ()
	{
		if (inited == false)
			Init ();
	}

	void Init ()
	{
		Canvas canvas = gameObject.FindInParents<Canvas> ();

		controller = canvas.GetComponentInChildren<LeddersPanelController> ();
		maxMatchesCount = controller.maxMatchesCount;

		matches = new List<LedderMatch> ();

		GameObject temp;

		for (int i = 0; i < maxMatchesCount; i++) {
			temp = Instantiate (match.gameObject);
			temp.transform.SetParent (matchesPanel);
			temp.transform.localScale = Vector3.one;
			matches.Add (temp.GetComponent<LedderMatch> ());
			// Each copy comes from the same template, so the last one's height stands for all;
			// preferredHeight is used and minHeight when that is zero or less.
			matchHeight = temp.GetComponent<LayoutElement> ().preferredHeight;
			if (matchHeight <= 0)
				matchHeight = temp.GetComponent<LayoutElement> ().minHeight;
		}
		inited = true;
	}

	public void SetLedder (LevelDescriptor level)
	{
		if (inited == false)
			Init ();

		ledderName.TextID = level.Title;
		var findLasst = false;
		var vect = matchesPanel.anchoredPosition3D;
		// Resets the list to the top before filling it.
		vect.y = 0;
		matchesPanel.anchoredPosition3D = vect;

		LocationType type = LocationType.Normal;

		for (int i = 0; i < level.avaliableMatches.Count; i++) {
			// The first incomplete match marks progress: with 10 matches and the first 3
			// completed, i is 3, giving a bar value of 0.3 and the text "3/10".
			if (level.avaliableMatches [i].completed == false && findLasst == false) {
				findLasst = true;
				if (i > 0)
					ledderProgressBar.value = (float)i / (float)level.avaliableMatches.Count;
				else
					ledderProgressBar.value = 0;
				ledderProgress.text = i.ToString () + "/" + level.avaliableMatches.Count.ToString ();
				type = LocationType.Danger;
			}

			// Completed matches are Passed even after the Danger one; type is reset to Normal at
			// the end of every pass.
			if (level.avaliableMatches [i].completed == true)
				type = LocationType.Passed;

			matches [i].gameObject.SetActive (true);
			matches [i].SetMatch (level.avaliableMatches [i], type);

			type = LocationType.Normal;
		}

		// No incomplete match was found, so the bar is full; an empty list shows "0/0" with value
		// 1.
		if (findLasst == false) {
			ledderProgressBar.value = 1;
			ledderProgress.text = level.avaliableMatches.Count.ToString () + "/" + level.avaliableMatches.Count.ToString ();
		}

		for (int i = level.avaliableMatches.Count; i < maxMatchesCount; i++) {
			matches [i].gameObject.SetActive (false);
		}
		// For example, 10 matches of height 80 give 800, compared with the viewport height in
		// UpdateLedder.
		matchesPanelHeight = matchHeight * (float)level.avaliableMatches.Count;
		UpdateLedder ();
	}

	public void UpdateLedder ()
	{
		GetComponentInChildren<ScrollRectSnap> ().Init<LedderMatch> ();
		if (matchesPanelHeight > scrollPanel.rect.height) {
			scrollUp.SetActive (true);
			scrollDown.SetActive (true);
		} else {
			scrollUp.SetActive (false);
			scrollDown.SetActive (false);
		}
	}


	#region Drag_Event

	public void OnBeginDrag (PointerEventData data)
	{
		ExecuteEvents.Execute<IBeginDragHandler> (controller.gameObject, data, ExecuteEvents.beginDragHandler);
	}

	public void OnDrag (PointerEventData data)
	{
		ExecuteEvents.Execute<IDragHandler> (controller.gameObject, data, ExecuteEvents.dragHandler);
	}

	public void OnEndDrag (PointerEventData data)
	{
		ExecuteEvents.Execute<IEndDragHandler> (controller.gameObject, data, ExecuteEvents.endDragHandler);
	}

	public void OnPointerUp (BaseEventData data)
	{
		ExecuteEvents.Execute<IPointerUpHandler> (controller.gameObject, data, ExecuteEvents.pointerUpHandler);
	}

	#endregion

}
