/*
 * Moves a HUD panel by the height of a reference object. After waitTime it eases the panel by that
 * height over scrollTime along a sine curve, then hides the reference object and stays in place.
 * While waiting, the timer object is held below its starting offset by the reference height plus
 * half its own height.
 */
using System.Runtime.CompilerServices;
using UnityEngine;


using UnityEngine.UI;


public class HCHUDTopPanelController : MonoBehaviour
{


	[SerializeField]
	private float waitTime;

	[SerializeField]
	private float scrollTime;

	[SerializeField]
	private float pivotPosY;

	[SerializeField]
	private GameObject referenceScrollObject;

	[SerializeField]
	private GameObject timerObject;

	private SimpleTimer timer;

	private HCHUDTopPanelController.HUDTPMode mode;

	private RectTransform mainTransform;

	private RectTransform refRect;

	private RectTransform timeRect;

	private float targetOffsetY;

	private float timerOffsetY;

	private void Start()
	{
		mode = HCHUDTopPanelController.HUDTPMode.wait;
		this.timer = new SimpleTimer();
		this.timer.Prepare(waitTime);
		this.refRect = this.referenceScrollObject.GetComponent<RectTransform>();
		this.timeRect = this.timerObject.GetComponent<RectTransform>();
		this.mainTransform = this.GetComponent<RectTransform>();
		// pivotPosY is serialized as an offset and becomes an absolute local y here, so the panel
		// starts at its current y plus that offset.
		this.pivotPosY = this.mainTransform.localPosition.y + this.pivotPosY;
		this.timerOffsetY = this.timeRect.localPosition.y;
		this.mainTransform.localPosition = new Vector3(this.mainTransform.localPosition.x, this.pivotPosY, this.mainTransform.localPosition.z);
	}


	private void ActualizePosition()
	{
		this.timeRect.localPosition = new Vector3(this.timeRect.localPosition.x, this.timerOffsetY - this.targetOffsetY - this.timeRect.rect.height / 2f, this.timeRect.localPosition.z);
	}

	private void Update()
	{
		switch (this.mode)
		{
			case HCHUDTopPanelController.HUDTPMode.wait:
				// The height is re-read on each waiting frame, so the scroll distance is the
				// reference height at the moment the wait ends.
				this.targetOffsetY = this.refRect.rect.height;
				this.ActualizePosition();
				this.timer.Update(Time.deltaTime);
				if (this.timer.Check(false))
				{
					this.mode = HCHUDTopPanelController.HUDTPMode.scroll;
					this.timer.Prepare(this.scrollTime);
				}
				break;
			case HCHUDTopPanelController.HUDTPMode.scroll:
				{
					this.timer.Update(Time.deltaTime);
					if (this.timer.Check(false))
					{
						this.mode = HCHUDTopPanelController.HUDTPMode.hold;
						this.referenceScrollObject.SetActive(false);
					}
					float num = this.timer.Normal;
					if (num >= 1f)
					{
						num = 1f;
					}
					// A sine over a quarter turn eases out. A normal of 0.5 gives about 0.71 of
					// the distance, and 1 gives all of it.
					num = Mathf.Sin(1.57079637f * num);
					this.mainTransform.localPosition = new Vector3(this.mainTransform.localPosition.x, this.pivotPosY + num * this.targetOffsetY, this.mainTransform.localPosition.z);
					break;
				}
		}
	}

	/// <summary>
	/// Update has no case for hold, so once scrolling ends the panel keeps its final position.
	/// </summary>
	private enum HUDTPMode
	{
		wait,
		scroll,
		hold,

	}



}
