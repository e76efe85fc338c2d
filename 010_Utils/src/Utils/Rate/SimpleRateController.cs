/*
 * Shows the rate dialog on request when every rule passes and the player has not opted out, and
 * clears a stored first-start flag the first time the rules pass. IsFirstShown and NeverShow read
 * the HCPlayerProfileLocalProperties component. TimeLimitRule also reads IsFirstShown, so the
 * first call passes that rule.
 */
using UnityEngine;


namespace Utils.Rate
{
    public class SimpleRateController : SingletonMonoBehaviour<SimpleRateController>
    {
        private const string IS_FIRST_START_KEY = "IsRateMeFirstStart";

        [SerializeField]
        RateRuleBase[] rules;

        public bool IsFirstShown
        {
            get {
                HCPlayerProfileLocalProperties status = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
                if(status != null)
                {
                    // The flag reads true until it is cleared; a missing component logs a message
                    // and reads as false.
                    return status.GetProperty(IS_FIRST_START_KEY, true);
                }
                DebugExtension.Log("PP Local Properties is Null");
                return false;
            }

            set
            {
                HCPlayerProfileLocalProperties status = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
                if(status != null)
                {
                    status.SetProperty(IS_FIRST_START_KEY, value);
                }
            }
        }

        public bool NeverShow
        {
            get {
                HCPlayerProfileLocalProperties status = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
                if(status != null)
                {
                    return status.GetProperty("RateMe_value", false);
                }
                return false;
            }
        }

        protected override void Awake ()
        {
            DontDestroyOnLoad(gameObject);
            base.Awake ();
        }
        
        public void ShowRateMe()
        {
            bool neededShow = true;
            foreach(var rule in rules)
            {
                // Because && short-circuits, once one rule fails the remaining rules' Pass is not
                // called, so side effects such as timer resets are skipped.
                neededShow = neededShow && rule.Pass();
            }

            if(neededShow)
            {
                if(!NeverShow)
                    EventManager.SendEvent(GlobalEvents.UIShowRateDialog);

                // The flag is cleared and the profile is saved even when NeverShow suppresses the
                // dialog.
                if(IsFirstShown)
                {
                    IsFirstShown = false;
                    HCPlayerProfile.Instance.Store();
                }
            }
        }
    }
}
