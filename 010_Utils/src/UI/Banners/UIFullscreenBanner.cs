/*
 * Fullscreen banner dialog. It listens for UIShowFullscreenBanner from OnAwake until
 * OnWindowDestroy, fills its banner data from the event parameter and activates itself.
 */
using UnityEngine;
using UnityExtensions;

namespace UI.Banners
{
    public class UIFullscreenBanner : UIDialogBase
    {
        [SerializeField]
        UIFullscreenBannerData _bannerData;

        protected override void OnAwake()
        {
            base.OnAwake();
            EventManager.Subsribe(GlobalEvents.UIShowFullscreenBanner, OnShowFullscreenBanner);
        }

        protected override void OnWindowDestroy()
        {
            EventManager.Unsubsribe(GlobalEvents.UIShowFullscreenBanner, OnShowFullscreenBanner);
            base.OnWindowDestroy();
        }

        /// <summary>
        /// The parameter is passed on untyped, and the banner data decides whether it is an offer
        /// or a product.
        /// </summary>
        void OnShowFullscreenBanner(object param)
        {
            Debug.Log("Process On Show Fullscreen Banner");
            _bannerData.UpdateData(param);
            gameObject.SetActive(true);
        }

        public void OnCloseClicked()
        {
            DebugExtension.Log("Close Banner CLicked");

            CloseWindow();
        }

        /// <summary>
        /// The banner closes first, then the shop is requested through UIShowShop.
        /// </summary>
        public void OnEnterClicked()
        {
            DebugExtension.Log("Enter Clicked");
            OnCloseClicked();
            EventManager.SendEvent(GlobalEvents.UIShowShop);
        }
    }
}
