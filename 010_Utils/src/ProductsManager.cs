/*
 * Holds every Product found under this GameObject, keyed by internal id, and links them with the
 * platform SDK. Start collects and initializes the products. Once the SDK is ready, a one-time
 * setup subscribes to product-info and property updates and requests prices. After that, Update
 * re-requests prices whenever the timeout has passed. Received infos are matched to products by
 * SKU and written into their price descriptors.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class ProductsManager : MonoBehaviour
{
    #region singleton

    /// <summary>
    /// Instance returns null when no live manager is registered.
    /// </summary>
    private static WeakReference self;

    public static ProductsManager Instance
    {
        get
        {
            if (self != null && self.IsAlive)
            {
                return self.Target as ProductsManager;
            }
            return null;
        }
    }

    private void Awake()
    {
        ProductsManager.self = new WeakReference(this);

        DontDestroyOnLoad(gameObject);

        Initialized = false;
    }

    /// <summary>
    /// Clears the reference only when it is dead or points to this manager, so destroying a second
    /// copy leaves the first registered.
    /// </summary>
    private void OnDestroy()
    {
        if (self != null)
        {
            if (!self.IsAlive || (self.IsAlive && self.Target == this))
            {
                self = null;
            }
        }
    }

    #endregion

    /// <summary>
    /// False from Awake until Start has built the product dictionary.
    /// </summary>
    public bool Initialized { get; private set; }

    private void Start() 
    {
        InitInternal();

        TryToInitExternal();
    }

    /// <summary>
    /// The external setup is retried every frame until the SDK is ready, and price refreshes start
    /// only after it has run.
    /// </summary>
    private void Update()
    {
        TryToInitExternal();
        if (externallInitDone)
        {
            TryToUpdateProductInfos();
        }
    }

    private void InitInternal()
    {
        Initialized = true;
        products = new Dictionary<string, Product>();
        AggregateProducts();
    }
    
    private void TryToInitExternal()
    {
        if (HCSDKWrapper.IsReady() && !externallInitDone)
        {
            InitExternal();
        }
    }

    /// <summary>
    /// The flag is set first so later frames skip this setup. The direct call handles properties
    /// that were already updated, and the subscription handles later updates.
    /// </summary>
    private void InitExternal()
    {
        externallInitDone = true;
        HCSDKWrapper.Instance.ProductInfoReceivedObserver.Subscribe(OnProductInfosReceived);
        DoUpdateProductInfos();

        if (HCSDKWrapper.Instance.ArePropertiesUpdated())
        {
            OnPropertiesUpdated();
        }

        HCSDKWrapper.Instance.PropertiesUpdatedObserver.Subscribe(OnPropertiesUpdated);

        foreach (Product product in products.Values) 
        {
            product.GetPriceDescriptor().UpdateDescriptorData();
        }
    }

    private void AggregateProducts()
    {
        // Init runs before Add because it sets the key. Two products with the same GameObject name
        // make Dictionary.Add throw ArgumentException.
        Product[] myProducts = GetComponentsInChildren<Product>();
        foreach (Product prod in myProducts)
        {
            DontDestroyOnLoad(prod.gameObject);

            prod.Init();
            products.Add(prod.InternalProductId, prod);

            prod.GetPriceDescriptor().UpdateDescriptorData();
        }
    }

    // Public interface

    public IEnumerable<string> ProductsIds
    {
        get
        {
            return products.Keys;
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unknown id.
    /// </summary>
    public Product GetProductById(string productId)
    {
        return products[productId];
    }

    /// <summary>
    /// Returns the first product whose descriptor reports this index. Negative indices never match,
    /// so they yield null.
    /// </summary>
    public Product GetProductByExternalIndex(int externalIndex)
    {
        Product product = null;
        foreach (Product prod in products.Values)
        {
            PriceDescriptorBase descriptor = prod.GetPriceDescriptor();
            int externalPrductIndex = descriptor.GetExternalIndex();
            if (externalPrductIndex >= 0 && externalPrductIndex == externalIndex) 
            {
                product = prod;
                break;
            }
        }
        return product;
    }

    /// <summary>
    /// Products whose descriptor has no SKU are skipped, and the result is null when nothing
    /// matches.
    /// </summary>
    public Product GetProductBySKU(string SKU)
    {
        Product product = null;
        foreach (Product prod in products.Values)
        {
            PriceDescriptorBase descriptor = prod.GetPriceDescriptor();
            string productSKU = descriptor.GetSKU();
            if (productSKU != null && productSKU == SKU)
            {
                product = prod;
                break;
            }
        }
        return product;
    }

    public void PurchaseProduct(string productId)
    {
        GetProductById(productId).TryToPurchase();
    }

    public void UpdateProductInfos() 
    {
        TryToUpdateProductInfos(true);
    }

    /// <summary>
    /// Requests when forced, when no request has been made yet (time -1), or once the timeout has
    /// passed. With the default 86400 s timeout, a request at 100 s realtime next repeats at 86500
    /// s.
    /// </summary>
    void TryToUpdateProductInfos(bool forceUpdate = false)
    {
        if (forceUpdate || this.lastProductInfoRequestTime < 0 || Time.realtimeSinceStartup - this.lastProductInfoRequestTime >= this.requestProductInfoTimeout)
        {
            DoUpdateProductInfos();
        }
    }

    private void DoUpdateProductInfos()
    {
        HCSDKWrapper.Instance.RequestProductInfos();
        this.lastProductInfoRequestTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// SKUs without a matching product are ignored. double.Parse follows the current culture and
    /// throws FormatException on text it cannot read.
    /// </summary>
    private void OnProductInfosReceived(Dictionary<string, HCSDKWrapper.SDKProductInfo> infosDict)
    {
        foreach (string sku in infosDict.Keys)
        {
            Product product = GetProductBySKU(sku);
            if (product != null) 
            {
                product.GetPriceDescriptor().SetCurrency(infosDict[sku].currency);
                product.GetPriceDescriptor().SetPriceString(infosDict[sku].fullPrice);
                product.GetPriceDescriptor().SetPriceF(double.Parse(infosDict[sku].price));
            }
        }
    }

    private void OnPropertiesUpdated() 
    {
    }

    // <Managed variables> 
    [SerializeField]
    float requestProductInfoTimeout = 86400f;

    // </Managed variables>

    // <Private variables>
    bool externallInitDone;
    Dictionary<string, Product> products;
    float lastProductInfoRequestTime = -1;
    // </Private variables>

    public Product[] GetAllOffers() {
        // Compares the exact type, so subclasses of Offer are left out.
        return products.Values.Where(p => p.GetType() == typeof(Offer) ).ToArray();
    }
}
