/*
 * Grants an offer's contents: one card and an amount of skulls. The contents and activation index
 * must be set before the purchase starts. They are packed into a comma-separated string that
 * travels through TransactionManager as user data and is unpacked in Process. The grant therefore
 * depends only on that string, not on the fields at completion time.
 */
using UnityEngine;

public class ProductPurchaseProcessorOffer : ProductPurchaseProcessorBase
{

    private System.Nullable<OfferContents> offerContents = null;
    private System.Nullable<int> offerActivationIndex = null;

    private static readonly char compressedContentsSeparator = ',';

    public void SetOfferContents(OfferContents contents)
    {
        this.offerContents = contents;
    }

    public void SetOfferActivationIndex(int index) 
    {
        offerActivationIndex = index;
    }

    /// <summary>
    /// Both setters must have been called first, since reading Value on an unset Nullable throws.
    /// </summary>
    public override string GetCompressedProcessDescription()
    {
        return CompressOfferContents(offerContents.Value, offerActivationIndex.Value);
    }

    public override void Process (string compressedProcessData)
    {
        base.Process (compressedProcessData);

        int activationIndex;

        OfferContents contents = DecompressOfferContents(compressedProcessData, out activationIndex);

        HCPlayerProfileCards cardsProfileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
        // Exactly one card is given, because the "1" field in the packed string is never read
        // back. The card and money profile components are used without null checks, so both must
        // exist.
        cardsProfileComponent.TakeCard(contents.cardId, 1);

        HCPlayerProfileMoney moneyProfileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
        moneyProfileComponent.ChangeMoney(Money.InternalType.Skulls, contents.skullsCount, true, true, true, true);

        // The owning Product must be an Offer, since the as cast yields null otherwise.
        Offer offerProduct = GetProduct() as Offer;
        offerProduct.SetOfferIsPurchased(activationIndex);

        HCPlayerProfile.Instance.Store();

        AnalyticsProductHelperBase analyticsHelper = offerProduct.GetAnalyticsHelper();
        if (analyticsHelper != null)
        {
            analyticsHelper.OnPurchaseFinishedSuccessfully(contents.cardId);
        }

        if (offerProduct.isVisibleInShop && GetComponent<PriceDescriptorExternal>() != null) 
        {
            SingletonMonoBehaviour<Utils.Rate.SimpleRateController>.Instance.ShowRateMe();
        }
    }

    /// <summary>
    /// Layout is cardId,1,skullsCount,activationIndex; card "c7" with 50 skulls and index 2 packs
    /// to "c7,1,50,2".
    /// </summary>
    private string CompressOfferContents(OfferContents contents, int activationIndex) 
    {
        return contents.cardId + compressedContentsSeparator +
               "1" + compressedContentsSeparator +
               contents.skullsCount.ToString() + compressedContentsSeparator + 
               activationIndex.ToString();
    }

    /// <summary>
    /// Fields 0, 2 and 3 are read by position, so a card id containing a comma would shift them.
    /// int.Parse throws on a non-numeric field.
    /// </summary>
    private OfferContents DecompressOfferContents(string compressedContents, out int activationIndex)
    {
        string[] sepStr = compressedContents.Split(compressedContentsSeparator);
        OfferContents result = new OfferContents();
        result.cardId = sepStr[0];
        result.skullsCount = int.Parse(sepStr[2]);
        activationIndex = int.Parse(sepStr[3]);

        return result;
    }

    protected override void StoreValuesToRemoteConfiguration()
    {
    }

    public override void ReadFromRemoteConfiguration()
    {
    }
}
