/*
 * Represents one shop item whose sibling components supply its price (PriceDescriptorBase), its
 * reward (ProductPurchaseProcessorBase) and optional analytics. TryToPurchase asks the processor
 * for a description string and hands it to TransactionManager. When the transaction reports back,
 * FinishPurchase passes that same string to the processor on success. Purchase state lives in the
 * profile's shop-status component when present, and in the serialized field otherwise. Remote
 * configuration can override the shop flags and nested settings, with serialized values as
 * defaults.
 */
using UnityEngine;

public class Product : MonoBehaviour, IRemoteConfigurationSeriazable
{
    [SerializeField]
    private bool isPurchased;
    public bool isVisibleInShop = true;
    /// <summary>
    /// Reads the profile key made of InternalProductId plus "_PURCHASED", defaulting to false; a
    /// product object named Pack reads "Pack_PURCHASED". Without a shop-status component, the
    /// serialized field is returned instead.
    /// </summary>
    public virtual bool IsPurchased
    {
        get
        {
            HCPlayerProfileShopStatus profileShopStatus = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileShopStatus>();
            if (profileShopStatus == null) 
            {
                return isPurchased;
            }
            return profileShopStatus.GetProperty(InternalProductId + IS_PURCHASED_SUFFIX, false);
        }
        set
        {
            // Consumables never stay purchased, because any assignment stores false. For other
            // products, assigning false only changes the local field, so a true already saved in
            // the profile is kept.
            if (!isConsumable)
            {
                isPurchased = value;
                HCPlayerProfileShopStatus profileShopStatus = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileShopStatus>();
                if (profileShopStatus != null && isPurchased)
                {
                    profileShopStatus.SetProperty(InternalProductId + IS_PURCHASED_SUFFIX, isPurchased);
                }
            }
            else
            {
                isPurchased = false;
            }
        }
    }

    public bool isConsumable = true;
    
    public HCString shopLotImage;

    public string captionTID;

    public string descTID;

    private static string isMostPopularKey = "IsMostPopular";
    [SerializeField]
    private bool isMostPopular;
    /// <summary>
    /// The inspector flag is sent as 1 or 0 and used as the default, and a remote value overrides
    /// it. Only a value of exactly 1 counts as true.
    /// </summary>
    public bool IsMostPopular 
    { 
        get 
        {
            return RemoteConfigurationCore.Instance.GetProductConfigurationValue(this, isMostPopularKey, isMostPopular ? 1 : 0) == 1;
        }
    }

    private static string isBestValueKey = "IsBestValue";
    [SerializeField]
    private bool isBestValue;
    public bool IsBestValue
    {
        get
        {
            return RemoteConfigurationCore.Instance.GetProductConfigurationValue(this, isBestValueKey, isBestValue ? 1 : 0) == 1;
        }
    }

    protected bool isAvailable = true;
    public bool IsAvailable
    {
        get
        {
            return isAvailable;
        }
    }

    public Money.Type MoneyType
    {
        get
        {
            return GetPriceDescriptor().GetMoneyType();
        }
    }

    private PriceDescriptorBase priceDescriptor;
    private static readonly string IS_PURCHASED_SUFFIX = "_PURCHASED";

    public string InternalProductId { get; private set; }

    /// <summary>
    /// The GameObject name becomes the profile key prefix and the ProductsManager dictionary key,
    /// so it must be set before either is used.
    /// </summary>
    virtual public void Init()
    {
        InternalProductId = gameObject.name;
    }

    public void TryToPurchase()
    {
        ProductPurchaseProcessorBase purchaseProcessor = GetPurchaseProcessor();
        string actionDescription = purchaseProcessor.GetCompressedProcessDescription();
        TransactionManager.Instance.StartPurchase(InternalProductId, actionDescription);
    }

    /// <summary>
    /// userData is the string the processor produced when the purchase started. On failure nothing
    /// is granted.
    /// </summary>
    public void FinishPurchase(bool finishSucessfully, string userData)
    {
        if (finishSucessfully)
        {
            ProductPurchaseProcessorBase purchaseProcessor = GetPurchaseProcessor();
            purchaseProcessor.Process(userData);
        }
    }

    /// <summary>
    /// Cached after the first lookup, unlike the processor lookup below.
    /// </summary>
    public PriceDescriptorBase GetPriceDescriptor()
    {
        if (priceDescriptor == null)
        {
            priceDescriptor = GetComponent<PriceDescriptorBase>();
        }

        return priceDescriptor;
    }

    public ProductPurchaseProcessorBase GetPurchaseProcessor() 
    {
        return GetComponent<ProductPurchaseProcessorBase>();
    }

    /// <summary>
    /// The begin and end calls bracket every value written below, including those the price
    /// descriptor and processor add in their own nested brackets.
    /// </summary>
    public void StoreToRemoteConfiguration()
    {
        RemoteConfigurationCore.BeginProductConfigurator(this);

        StoreValuesToRemoteConfiguration();

        RemoteConfigurationCore.EndProductConfigurator();
    }

    protected virtual void StoreValuesToRemoteConfiguration() 
    {
        RemoteConfigurationCore.StoreProductConfiguratorValue(isMostPopularKey, (isMostPopular ? 1 : 0).ToString());
        RemoteConfigurationCore.StoreProductConfiguratorValue(isBestValueKey, (isBestValue ? 1 : 0).ToString());

        GetPriceDescriptor().StoreToRemoteConfiguration();
        GetPurchaseProcessor().StoreToRemoteConfiguration();
    }

    /// <summary>
    /// Copies the effective remote values back into the serialized fields, so a later store writes
    /// them out.
    /// </summary>
    public virtual void ReadFromRemoteConfiguration()
    {
        isMostPopular = IsMostPopular;
        isBestValue = IsBestValue;

        GetPriceDescriptor().ReadFromRemoteConfiguration();
        GetPurchaseProcessor().ReadFromRemoteConfiguration();
    }
    
    public AnalyticsProductHelperBase GetAnalyticsHelper()
    {
        return GetComponent<AnalyticsProductHelperBase>();
    }
}
