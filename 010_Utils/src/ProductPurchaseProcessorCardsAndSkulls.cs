/*
 * Grants a fixed list of cards and an amount of skulls, neither of which takes part in remote
 * configuration, so Store and Read are empty. Afterwards the product is marked purchased, the
 * profile saved, and the rate prompt may appear.
 */
using UnityEngine;

public class ProductPurchaseProcessorCardsAndSkulls : ProductPurchaseProcessorBase
{
    [System.Serializable]
    public struct CardAmount
    {
        public string id;
        public int amount;
    }
    
    [SerializeField]
    private CardAmount[] cards;
    public CardAmount[] Cards { get { return cards; } }

    [SerializeField]
    private int skullsAmount;
    public int SkullsAmount { get { return skullsAmount; } }
    
    public override void Process(string compressedProcessData)
    {
        base.Process(compressedProcessData);

        Product currentProduct = GetComponent<Product>();

        AnalyticsProductHelperBase analyticsHelper = currentProduct.GetAnalyticsHelper();
        if (analyticsHelper != null)
        {
            analyticsHelper.OnPurchaseFinishedSuccessfully();
        }

        HCPlayerProfileCards cardsProfileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
        if (cardsProfileComponent != null)
        {
            // Each entry adds its amount of the named card, and repeated ids are applied one after
            // another.
            foreach (var cardId in Cards) 
            {
                cardsProfileComponent.TakeCard(cardId.id, cardId.amount);
            }
        }

        HCPlayerProfileMoney hcMoneyComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
        if (hcMoneyComponent != null)
        {
            // The serialized skull amount is used directly, with no remote override.
            hcMoneyComponent.ChangeMoney(Money.InternalType.Skulls, skullsAmount, true, true, true, true);
        }


        currentProduct.IsPurchased = true;
        HCPlayerProfile.Instance.Store();

        // The rate prompt appears only for shop-visible products that are paid through an external
        // price descriptor.
        if (currentProduct.isVisibleInShop && GetComponent<PriceDescriptorExternal>() != null) 
        {
            Utils.Rate.SimpleRateController.Instance.ShowRateMe();
        }
    }

    protected override void StoreValuesToRemoteConfiguration()
    {
    }

    public override void ReadFromRemoteConfiguration()
    {
    }
}
