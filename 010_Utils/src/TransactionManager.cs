/*
 * Moves purchases between products, their price descriptors and the SDK. StartPurchase queues a
 * product's user data in the player profile and asks its price descriptor to pay. The payment
 * callback fetches that data and hands it to the product. Purchases started by external index are
 * mapped back to internal ids when the SDK reports their state, then follow the same finishing
 * path.
 */
using UnityEngine;
using System;

public class TransactionManager {
    #region singleton

    static TransactionManager self;

    public static TransactionManager Instance
    {
        get
        {
            // Created on first access. InitSelf subscribes to SDK purchase updates, so the SDK
            // wrapper must exist by then.
            if (self == null)
            {
                self = new TransactionManager();
                self.InitSelf();
            }
            return self;
        }
    }

    #endregion

    public delegate void OnTransactionFinishedDelegate(string productId, bool transactionWasSuccessfull);

    private const string IS_FIRST_PURCHASE_KEY = "IsFirstPurchase";
    /// <summary>
    /// Kept in the shop-status profile component; without that component reads return false and
    /// writes are ignored.
    /// </summary>
    public static bool IsFirstPurchase
    {
        get
        {
            HCPlayerProfileShopStatus shopStatusProfileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileShopStatus>();
            if (shopStatusProfileComponent == null)
            {
                return false;
            }
            bool isFirstPurchase = shopStatusProfileComponent.GetProperty(IS_FIRST_PURCHASE_KEY, false);
            Debug.Log("IsFirstPurchase get " + isFirstPurchase.ToString());
            return isFirstPurchase;
        }
        set
        {
            Debug.Log("IsFirstPurchase set " + value.ToString());
            HCPlayerProfileShopStatus shopStatusProfileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileShopStatus>();
            if (shopStatusProfileComponent != null)
            {
                shopStatusProfileComponent.SetProperty(IS_FIRST_PURCHASE_KEY, value);
            }
        }
    }

    /// <summary>
    /// Instance must have been accessed first, since self is used without a check. A later access
    /// creates and subscribes a fresh instance.
    /// </summary>
    public static void Deinit()
    {
        self.DeinitSelf();
        self = null;
    }

    public void InitSelf()
    {
        HCSDKWrapper.Instance.PurchaseStateChangedObserver.Subscribe(OnExternalPurchaseFinished);

        LoadQueues();
    }

    public void DeinitSelf()
    {
        HCSDKWrapper.Instance.PurchaseStateChangedObserver.UnSubscribe(OnExternalPurchaseFinished);
        
        SaveQueues();
    }

    /// <summary>
    /// These helpers call the profile's transactions-queue component without a null check, so it
    /// must exist.
    /// </summary>
    private void AddUserDataToQueue(string productId, string userData)
    {
        HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTransactionsQueues>().AddUserDataToQueue(productId, userData);
    }

    private string GetUserDataFromQueue(string productId)
    {
        return HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTransactionsQueues>().GetUserDataFromQueue(productId);
    }

    private void AddProductIdToQueue(int productIndex, string productId)
    {
        HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTransactionsQueues>().AddProductIdToQueue(productIndex, productId);
    }

    private string GetProductIdFromQueue(int productIndex)
    {
        return HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTransactionsQueues>().GetProductIdFromQueue(productIndex);
    }

    public void StartPurchase(string productId, string userData)
    {
        AddUserDataToQueue(productId, userData);
        Product product = ProductsManager.Instance.GetProductById(productId);
        // OnPurchaseFinished is the callback, so the queued data is fetched once the descriptor
        // reports a result.
        product.GetPriceDescriptor().MakePayment(OnPurchaseFinished);
    }

    private void OnPurchaseFinished (string productId, bool transactionWasSuccessfull)
    {
        Debug.Log("TransactionManager OnPurchaseFinished 1");
        // The flag becomes true after the first successful purchase and is never reset here;
        // failed purchases leave it unchanged.
        if (transactionWasSuccessfull && !IsFirstPurchase)
        {
            IsFirstPurchase = transactionWasSuccessfull;
        }

        Debug.Log("TransactionManager OnPurchaseFinished 2");
        // The data is fetched on both success and failure, but the product acts on it only after
        // success.
        string userData = GetUserDataFromQueue(productId);
        Debug.Log("TransactionManager OnPurchaseFinished 3");
        Product product = ProductsManager.Instance.GetProductById(productId);
        Debug.Log("TransactionManager OnPurchaseFinished 4");
        product.FinishPurchase(transactionWasSuccessfull, userData);
    }

    /// <summary>
    /// The index-to-id mapping is queued before the SDK call so the state callback can find it.
    /// </summary>
    public void StartExternalPurchase(int productExternalIndex, string productInternalId)
    {
        AddProductIdToQueue(productExternalIndex, productInternalId);
        HCSDKWrapper.Instance.PurchaseProduct(productExternalIndex);
    }

    /// <summary>
    /// Reached through the SDK subscription made in InitSelf.
    /// </summary>
    private void OnExternalPurchaseFinished(int productExternalIndex, bool transactionWasSuccessfull)
    {
        string productInternalId = GetProductIdFromQueue(productExternalIndex);
        OnPurchaseFinished(productInternalId, transactionWasSuccessfull);
    }

    private void SaveQueues()
    {
    }

    private void LoadQueues()
    {
    }
}
