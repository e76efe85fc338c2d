/*
 * Fills card templates with the cards of a cards-and-skulls product, looking up each card's
 * description by id and localizing its name and type.
 */
using UnityEngine;
using TextUtils;

namespace UI.Banners
{
    public class UICardsAndCurrencyContent : UIBannerContent
    {
        [SerializeField]
        UICardTemplate[] _cardTemplates;

        public override void UpdateData(object newData)
        {
            Product product = newData as Product;

            if (product == null)
            {
                return;
            }

            // Any other product kind, or data that is not a Product, leaves the templates
            // unchanged.
            ProductPurchaseProcessorCardsAndSkulls purchaseProcessor = product.GetPurchaseProcessor() as ProductPurchaseProcessorCardsAndSkulls;

            if (purchaseProcessor == null)
            {
                return;
            }

            // Only the smaller count is filled. For example, five cards and three templates fill
            // three templates, while extra templates keep their earlier content.
            int cardsNumber = purchaseProcessor.Cards.Length < _cardTemplates.Length ? purchaseProcessor.Cards.Length : _cardTemplates.Length;

            for (int i = 0; i < cardsNumber; i++)
            {
                CardDescription description = CardDescriptionsController.GetCardDescriptionById(purchaseProcessor.Cards[i].id);
                string title = LocalizationManager.Instance.GetString(description.cardNameId).stringValue;
                string category = LocalizationManager.Instance.GetString(description.cardTypeId).stringValue;
                _cardTemplates[i].Set(description.bigSprite, title, category, description.cost.ToString(), description.phase, (int)description.rarity, description);
            }
        }
    }
}
