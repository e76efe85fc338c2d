/*
 * Shows the single card of an Offer in one card template: localized name and type, cost, phase and
 * rarity frame. Any other data is ignored.
 */
using UnityEngine;
using TextUtils;

namespace UI.Banners
{
    public class UIOfferContent : UIBannerContent
    {
        [SerializeField]
        UICardTemplate _cardTemplate;

        public override void UpdateData(object newData)
        {
            Offer offer = newData as Offer;

            if (offer == null)
            {
                return;
            }

            // The card is looked up by the offer's card id.
            CardDescription description = CardDescriptionsController.GetCardDescriptionById(offer.OfferContents.cardId);
            string title = LocalizationManager.Instance.GetString(description.cardNameId).stringValue;
            string category = LocalizationManager.Instance.GetString(description.cardTypeId).stringValue;
            _cardTemplate.Set(description.bigSprite, title, category, description.cost.ToString(), description.phase, (int)description.rarity, description);
        }
    }
}
