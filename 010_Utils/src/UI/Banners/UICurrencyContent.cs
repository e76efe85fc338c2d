/*
 * Shows the amount of a money product and turns on the icon for its internal money type.
 * Non-products and other product kinds leave the panel as it was.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Banners
{
    public class UICurrencyContent : UIBannerContent
    {
        [SerializeField]
        Text currencyCountText;
        [SerializeField]
        CurrencyIcon[] currencyIcons;

        /// <summary>
        /// Inspector pairing of an icon image with the money type it stands for.
        /// </summary>
        [System.Serializable]
        struct CurrencyIcon
        {
            public Image image;
            public Money.InternalType type;
        }

        public override void UpdateData(object newData)
        {
            Product product = newData as Product;

            if (product == null)
            {
                return;
            }

            ProductPurchaseProcessorMoney purchaseProcessor = product.GetPurchaseProcessor() as ProductPurchaseProcessorMoney;

            if (purchaseProcessor != null)
            {
                ActivateIcon(purchaseProcessor.InternalMoneyType);
                currencyCountText.text = purchaseProcessor.Amount.ToString();
            }
        }

        /// <summary>
        /// Every entry whose type matches is shown and all others are hidden, so duplicate entries
        /// of one type would all be visible.
        /// </summary>
        void ActivateIcon(Money.InternalType type)
        {
            foreach (CurrencyIcon icon in currencyIcons)
            {
                if (icon.type == type)
                {
                    icon.image.gameObject.SetActive(true);   
                }
                else
                {
                    icon.image.gameObject.SetActive(false);   
                }
            }
        }
    }
}
