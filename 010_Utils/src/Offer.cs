/*
 * A shop product that can only be bought during active phases, which its sibling
 * OfferActivationRules decides by calling SetAvailable when the phase flips. Each activation has
 * an index. SetAvailable uses it to ask OfferContentsGenerator for contents, hands the contents
 * and index to the purchase processor, and notifies AvailabilityIsChangedObserver. Purchases are
 * recorded per activation index in the player's shop status, so buying once hides the offer only
 * until a later activation brings a new index.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(OfferContentsGenerator))]
[RequireComponent(typeof(ProductPurchaseProcessorOffer))]
[RequireComponent(typeof(OfferActivationRules))]
public class Offer : Product
{
    #region Public Fields

    public HCString additionalLotImage;

    #endregion

    #region Private Fields

    readonly Observer availabilityIsChangedObserver = new Observer();
    /// <summary>
    /// Appended to InternalProductId to form the profile key that holds the last activation index
    /// bought.
    /// </summary>
    static readonly string LAST_BOUGHT_INDEX_PROPERTY_SUFFIX = "_LBI";

    OfferActivationRules activationRules;
    OfferContentsGenerator contentsGenerator;

    #endregion

    #region Public Properties

    public Observer AvailabilityIsChangedObserver { get { return availabilityIsChangedObserver; } }
    public OfferContents OfferContents { get; private set; }
    public int OfferStartTime { get; private set; }
    public int OfferDuration { get; private set; }
    public int OfferActivationIndex { get; private set; }

    public override bool IsPurchased
    {
        get
        {
            HCPlayerProfileShopStatus shopStatus = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileShopStatus>();
            if (shopStatus == null)
                return base.IsPurchased;
            // Index -1 means no activation, so it never counts as bought. With a stored 3 and a
            // current index of 3 the offer is purchased, and a new index 4 makes it buyable again.
            return OfferActivationIndex >= 0 && shopStatus.GetProperty(InternalProductId + LAST_BOUGHT_INDEX_PROPERTY_SUFFIX, -1) == OfferActivationIndex;
        }
        set
        {
            // Purchase state lives in the profile keyed by activation index, so direct assignment
            // is rejected.
            throw new Exception("Do not use set_IsPurchased on offers. Use SetOfferIsPurchased instead");
        }
    }

    #endregion

    #region Public Methods

    public void SetOfferIsPurchased(int activationIndex)
    {
        HCPlayerProfileShopStatus shopStatus = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileShopStatus>();
        shopStatus.SetProperty(InternalProductId + LAST_BOUGHT_INDEX_PROPERTY_SUFFIX, activationIndex);
        isAvailable = false;
    }


    public override void Init()
    {
        base.Init();
        // Offers start unavailable until the activation rules call SetAvailable.
        isAvailable = false;
    }

    public OfferActivationRules GetActivationRules()
    {
        if (activationRules == null)
            activationRules = GetComponent<OfferActivationRules>();
        return activationRules;
    }

    public OfferContentsGenerator GetContentsGenerator()
    {
        if (contentsGenerator == null)
            contentsGenerator = GetComponent<OfferContentsGenerator>();
        return contentsGenerator;
    }

    public new ProductPurchaseProcessorOffer GetPurchaseProcessor()
    {
        // Returns null if the base processor is not an offer processor.
        return base.GetPurchaseProcessor() as ProductPurchaseProcessorOffer;
    }

    public void SetAvailable(bool available, int offerStartTime, int offerDuration, int activationIndex)
    {
        // These are set first because IsPurchased below reads OfferActivationIndex.
        OfferStartTime = offerStartTime;
        OfferDuration = offerDuration;
        OfferActivationIndex = activationIndex;

        if (IsPurchased)
        {
            isAvailable = false;
            // An activation that was already bought is closed and its index dropped, so no
            // contents are generated for it.
            OfferActivationIndex = -1;
        }
        else
        {
            isAvailable = available;
        }

        if (OfferActivationIndex >= 0)
        {
            // With index -1 the previous OfferContents stay and are passed on unchanged.
            OfferContents = GetContentsGenerator().Generate(OfferActivationIndex);
        }

        GetPurchaseProcessor().SetOfferContents(OfferContents);
        GetPurchaseProcessor().SetOfferActivationIndex(OfferActivationIndex);
        availabilityIsChangedObserver.RaiseEvent();
    }

    public void GenerateOfferContent()
    {
        if (OfferActivationIndex >= 0)
        {
            OfferContents = GetContentsGenerator().Generate(OfferActivationIndex);
        }

        GetPurchaseProcessor().SetOfferContents(OfferContents);
        GetPurchaseProcessor().SetOfferActivationIndex(OfferActivationIndex);
        availabilityIsChangedObserver.RaiseEvent();
    }

    public int[] GetRemainingTime()
    {
        if (IsAvailable == false)
            return new int[0];

        // Seconds left until the phase ends, split by TimeUtils. For example, start 7200, duration
        // 86400 and current time 10000 leave 83600.
        return TimeUtils.SplitTime(OfferStartTime + OfferDuration - TimeUtils.GetTimeFromLocalZero());
    }

    protected override void StoreValuesToRemoteConfiguration()
    {
        base.StoreValuesToRemoteConfiguration();

        GetActivationRules().StoreToRemoteConfiguration();
        GetContentsGenerator().StoreToRemoteConfiguration();
    }

    public override void ReadFromRemoteConfiguration()
    {
        base.ReadFromRemoteConfiguration();

        GetActivationRules().ReadFromRemoteConfiguration();
        GetContentsGenerator().ReadFromRemoteConfiguration();
    }

    public void CheatActivate()
    {
        GetActivationRules().SwitchToActivePhase();
    }

    #endregion
}
