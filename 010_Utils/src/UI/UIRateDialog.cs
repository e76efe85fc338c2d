/*
 * Shows a rating prompt with three choices: open a store page whose address comes from SDK
 * properties with a built-in fallback, close for now, or save an opt-out flag to the local player
 * profile and then close.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using HeroCraftSDK;

namespace UI
{
    public class UIRateDialog : UIDialogBase
    {
        /// <summary>
        /// This runs when the component is constructed, so the player profile instance must already
        /// exist by then.
        /// </summary>
        private HCPlayerProfileLocalProperties localProfile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();

        public void OnRateClicked()
        {
            Application.OpenURL(HeroCraftSDK.API.Properties.Get("RATMEURL", "https://play.google.com/store/apps/details?id=com.example.cardgame"));
            CloseWindow();
        }

        public void OnLaterClicked()
        {
            CloseWindow();
        }

        public void OnNeverClicked()
        {
            localProfile.SetProperty("RateMe_value", true);
            HCPlayerProfile.Instance.Store();
            CloseWindow();
        }
    }
}
