/*
 * Dialog for buying one currency pack set in the inspector. OnShow looks up the product and fills
 * in its price and amount, or closes at once if the product is unknown. Purchasing arms a
 * transaction watcher, starts the purchase and closes. Every close sends BuyCurrencyPackFinished.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBuyCurrencyPackDialog : UIDialogBase
{
    [SerializeField]
    string currencyPackId;
    [SerializeField]
    Text currencyCountText;
    [SerializeField]
    Text priceText;
    [SerializeField]
    EndTransactionPPMWatcher endTransactionWatcher;
    
    ProductPurchaseProcessorMoney processor;

    protected override void OnShow()
    {
        base.OnShow();

        var product = ProductsManager.Instance.GetProductById(currencyPackId);
        if (product == null)
        {
            DebugExtension.LogError("Product : " + currencyPackId + " not defined");
            OnCloseClicked();
            return;
        }
        var priceDescriptor = product.GetPriceDescriptor();
        // processor stays null unless the product's processor is a ProductPurchaseProcessorMoney.
        // OnPurchaseClicked reads Amount from it.
        this.processor = product.GetPurchaseProcessor() as ProductPurchaseProcessorMoney;

        if (priceDescriptor != null)
        {
            this.priceText.text = priceDescriptor.GetPriceString();
        }
        if (this.processor != null)
        {
            this.currencyCountText.text = this.processor.Amount.ToString();
        }
    }

    public void OnCloseClicked()
    {
        this.CloseWindow();

        EventManager.SendEvent(GlobalEvents.BuyCurrencyPackFinished);
    }

    public void OnPurchaseClicked()
    {
        // Watch runs before PurchaseProduct, so the watcher is set up before the purchase call.
        this.endTransactionWatcher.Watch(Money.InternalType.Skulls, GlobalEvents.BuyCurrencyPackFinished, currencyPackId, this.processor.Amount);
        ProductsManager.Instance.PurchaseProduct(this.currencyPackId);

        // Closing sends BuyCurrencyPackFinished right after the purchase call returns.
        this.OnCloseClicked();
    }
}
