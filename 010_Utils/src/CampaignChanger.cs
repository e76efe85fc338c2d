/*
 * Switches the world map between campaigns with a fade. NextCampaign or PrevCampaign records a
 * direction and starts the fade-out. OnStartMoveMarker later performs the switch, refreshes the
 * map, stores the campaign name in the profile, moves the minimap marker and fades back in.
 * animationStarted rejects a second request until that switch finishes. SetMarker must be called
 * before OnStartMoveMarker, because that method dereferences marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class CampaignChanger : MonoBehaviour
{
	[SerializeField]
	private UIWorldMap map;

	[SerializeField]
	private Button nextButton;

	[SerializeField]
	private Button prevButton;

	[SerializeField]
	private GameObject levelName;

	private GameObject marker;

	private int direction;

	public bool animationStarted;

	/// <summary>
	/// Disables whichever button would step past the first or last campaign.
	/// </summary>
	private void Start()
	{
		prevButton.interactable = true;
		nextButton.interactable = true;
		if (CampaignsController.Instance.IsActiveCampaignFirst())
		{
			prevButton.interactable = false;
		}
		if (CampaignsController.Instance.IsActiveCampaignLast())
		{
			nextButton.interactable = false;
		}
	}

	public void NextCampaign()
	{
		if (!animationStarted)
		{
			((Component)this).GetComponent<Animator>().SetTrigger("FadeOut");
			levelName.GetComponent<Animation>().Play("CampaignNameHide");
			// Read by OnStartMoveMarker: 1 steps forward and -1 steps back.
			direction = 1;
			animationStarted = true;
		}
	}

	public void PrevCampaign()
	{
		if (!animationStarted)
		{
			((Component)this).GetComponent<Animator>().SetTrigger("FadeOut");
			levelName.GetComponent<Animation>().Play("CampaignNameHide");
			direction = -1;
			animationStarted = true;
		}
	}

	/// <summary>
	/// Both buttons are re-enabled first, and one is disabled only when the controller's step
	/// returns false. A direction of 0, its initial value, takes the forward branch.
	/// </summary>
	public void OnStartMoveMarker()
	{
		prevButton.interactable = true;
		nextButton.interactable = true;
		if (direction < 0)
		{
			if (!CampaignsController.Instance.PrevCampaign())
			{
				prevButton.interactable = false;
				nextButton.interactable = true;
			}
		}
		else if (!CampaignsController.Instance.NextCampaign())
		{
			nextButton.interactable = false;
			prevButton.interactable = true;
		}
		map.UpdateLevels();
		HCPlayerProfileLocalProperties profileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
		profileComponent.SetProperty("CurrentCampaignName", ((Object)CampaignsController.Instance.getActiveCampaign()).name);
		levelName.GetComponentInChildren<TextUtils.TextLocalization>().TextID = CampaignsController.Instance.getActiveCampaign().campaignName;
		marker.transform.GetComponent<RectTransform>().anchoredPosition3D = CampaignsController.Instance.getActiveCampaign().MinimapMarkerPosition;
		// OnEndMoveMarker is called directly, so the fade-in and the reset of animationStarted
		// happen in the same call as the switch.
		OnEndMoveMarker();
	}

	private void OnEndMoveMarker()
	{
		((Component)this).GetComponent<Animator>().SetTrigger("FadeIn");
		levelName.GetComponent<Animation>().Play("CampaignNameShow");
		animationStarted = false;
	}

	public void SetMarker(GameObject m)
	{
		marker = m;
	}
}
