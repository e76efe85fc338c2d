/*
 * Shows the campaign-opened message once. On Start, if the profile flag is set, the message box
 * appears and the flag is cleared so it does not show again.
 */
using UnityEngine;

public class NewCampaignNotifier : MonoBehaviour
{
	private void Start()
	{
		HCPlayerProfileLocalProperties profileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
		if (profileComponent != null && profileComponent.GetProperty("NewCampaignUnlocked", false))
		{
			GlobalControllers.Instance.PersistentGUIController.ShowMessageBox("ID_CAMPAIGN_IS_OPEN", UIMessageBox.BtnOk);
			profileComponent.SetProperty("NewCampaignUnlocked", false);
		}
	}
}
