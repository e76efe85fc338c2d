/*
 * Fills the fullscreen banner's labels from either an Offer or a Product, and switches on the
 * content panel that matches the product's purchase processor. UpdateData tries the offer path
 * first and falls back to the product path. It then picks content by processor kind, checked in
 * this order: offer, money, cards and skulls. The includes line is built by appending localized
 * pieces separated by spaces.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TextUtils;
using UnityExtensions;

namespace UI.Banners
{
    [Serializable]
    public class UIFullscreenBannerData
    {
        /// <summary>
        /// Localization ids for the fixed words of the includes line.
        /// </summary>
        [Serializable]
        struct AdditionalLocales
        {
            public string includesAndTextId;
            public string includesSkullsTextID;
            public string includesTextId;
        }

        [SerializeField]
        Text _labelTimeLeft;
        /// <summary>
        /// Not serialized, so it is null at startup and captured from the label on first use.
        /// </summary>
        [NonSerialized]
        string _timeLeftFormat;
        [SerializeField]
        GameObject timeLeftGO;
        [SerializeField]
        Text _labelDiscount;
        [SerializeField]
        GameObject discountGO;
        [SerializeField]
        Text _labelExclusive;
        [SerializeField]
        GameObject exclusiveGO;
        [SerializeField]
        Text _includesText;
        [SerializeField]
        Text _offerKindText;
        [SerializeField]
        Text _priceText;
        [SerializeField]
        UIBannerContent[] _bannerContent;

        [SerializeField]
        AdditionalLocales additionalLocales;

        public void UpdateData(object param)
        {
            // An Offer fills the time, price and includes text. Otherwise the parameter is tried
            // as a Product, and a parameter that is neither leaves these labels unchanged.
            if (!UpdateOfferData(param as Offer))
            {
                UpdateProductData(param as Product);    
            }

            // Content is chosen only for products, so a parameter that is not a Product changes no
            // content panel.
            UpdateContentData(param as Product);
        }

        void UpdateContentData(Product product)
        {
            LocalizationManager loc = LocalizationManager.Instance;

            if (product == null)
            {
                return;
            }

            // The first matching processor kind returns immediately, so later checks run only when
            // the earlier casts fail.
            ProductPurchaseProcessorOffer offerProcessor = product.GetPurchaseProcessor() as ProductPurchaseProcessorOffer;
            
            if (offerProcessor != null)
            {
                ActivateContent<UIOfferContent>().UpdateData(product);
                _offerKindText.text = loc.GetString("ID_FULLSCREENBANNER_SMART_OFFER_TITLE_1").stringValue;
                return;
            }

            ProductPurchaseProcessorMoney moneyProcessor = product.GetPurchaseProcessor() as ProductPurchaseProcessorMoney;

            if (moneyProcessor != null)
            {
                ActivateContent<UICurrencyContent>().UpdateData(product);
                _offerKindText.text = loc.GetString("ID_FULLSCREENBANNER_SMART_OFFER_TITLE_2").stringValue;
                return;
            }

            ProductPurchaseProcessorCardsAndSkulls cardsAndMoneyProcessor = product.GetPurchaseProcessor() as ProductPurchaseProcessorCardsAndSkulls;

            if (cardsAndMoneyProcessor != null)
            {
                ActivateContent<UICardsAndCurrencyContent>().UpdateData(product);
                _offerKindText.text = loc.GetString("ID_FULLSCREENBANNER_SMART_OFFER_TITLE").stringValue;
                return;
            }
        }

        bool UpdateProductData(Product product)
        {
            if (product == null)
            {
                return false;
            }

            // The product path hides the countdown and discount parts.
            timeLeftGO.SetActive(false);
            discountGO.SetActive(false);

            _priceText.text = product.GetPriceDescriptor().GetPriceString();

            LocalizationManager loc = LocalizationManager.Instance;
            ProductPurchaseProcessorCardsAndSkulls cardsAndSkulls = product.GetPurchaseProcessor() as ProductPurchaseProcessorCardsAndSkulls;

            if (cardsAndSkulls != null)
            {
                _includesText.text = loc.GetString(this.additionalLocales.includesTextId).stringValue;

                // Pieces are appended in order: the includes text, then a space and the first card
                // name, then ", ", then a space and the next name. No comma follows the last name,
                // and the and-text, skull count and skulls text come after.
                for (int i = 0; i < cardsAndSkulls.Cards.Length; i++)
                {
                    CardDescription description = CardDescriptionsController.GetCardDescriptionById(cardsAndSkulls.Cards[i].id);
                    _includesText.text += " " + loc.GetString(description.cardNameId).stringValue;

                    if (i < cardsAndSkulls.Cards.Length - 1)
                    {
                        _includesText.text += ", ";
                    }
                }

                _includesText.text += " " + loc.GetString(additionalLocales.includesAndTextId).stringValue;
                _includesText.text += " " + cardsAndSkulls.SkullsAmount.ToString();
                _includesText.text += " " + loc.GetString(additionalLocales.includesSkullsTextID).stringValue;
                return true;
            }

            ProductPurchaseProcessorMoney money = product.GetPurchaseProcessor() as ProductPurchaseProcessorMoney;

            if (money != null)
            {
                // Money products also use the skulls text id after the amount.
                _includesText.text = loc.GetString(this.additionalLocales.includesTextId).stringValue;
                _includesText.text += " " + money.Amount.ToString();
                _includesText.text += " " + loc.GetString(additionalLocales.includesSkullsTextID).stringValue;
                return true;
            }

            // Any other processor kind still reports handled, with only the price and hidden parts
            // updated.
            return true;
        }

        bool UpdateOfferData(Offer offer)
        {
            if (offer == null)
            {
                return false;
            }

            // Elapsed seconds since the offer start, on TimeUtils' local clock. Only the Hours and
            // Minutes components are shown, so 3725 seconds shows 1 and 2, and whole days are
            // dropped.
            TimeSpan time = TimeSpan.FromSeconds(TimeUtils.GetTimeFromLocalZero() - offer.OfferStartTime);
            Debug.Log(time.ToString());
            // The label's original text is the format string; it is kept so later calls can refresh it.
            if (_timeLeftFormat == null)
            {
                _timeLeftFormat = _labelTimeLeft.text;
            }
            _labelTimeLeft.text = string.Format(_timeLeftFormat, time.Hours, time.Minutes);
            _priceText.text = offer.GetPriceDescriptor().GetPriceString();
            CardDescription description = CardDescriptionsController.GetCardDescriptionById(offer.OfferContents.cardId);
            LocalizationManager loc = LocalizationManager.Instance;
            _includesText.text = loc.GetString(additionalLocales.includesTextId).stringValue;
            _includesText.text += " " + loc.GetString(description.cardNameId).stringValue;
            _includesText.text += " " + loc.GetString(additionalLocales.includesAndTextId).stringValue;
            _includesText.text += " " + offer.OfferContents.skullsCount.ToString();
            _includesText.text += " " + loc.GetString(additionalLocales.includesSkullsTextID).stringValue;
            return true;
        }

        /// <summary>
        /// Every panel is hidden, then panels of exactly ContentType are shown, and the last such
        /// panel is returned. Convert.ChangeType hands the panel back unchanged because its runtime
        /// type equals ContentType, and gives null when none matched.
        /// </summary>
        ContentType ActivateContent<ContentType>()
        {
            UIBannerContent content = null;

            foreach (UIBannerContent c in _bannerContent)
            {
                c.gameObject.SetActive(false);

                if (c.GetType() == typeof(ContentType))
                {
                    content = c;
                    c.gameObject.SetActive(true);
                }
            }

            return (ContentType)Convert.ChangeType(content, typeof(ContentType));
        }
    }
}
