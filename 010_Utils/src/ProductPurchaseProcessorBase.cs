/*
 * Base for the component that grants a product's reward after payment, one per GameObject and
 * always beside a Product. Subclasses call base.Process first, which raises AnyProductPurchased,
 * and write their remote values inside the bracket StoreToRemoteConfiguration opens.
 */
using UnityEngine;

[DisallowMultipleComponent]
[RequireComponent(typeof(Product))]
public abstract class ProductPurchaseProcessorBase : MonoBehaviour, IRemoteConfigurationSeriazable
{
    /// <summary>
    /// This single space is what gets queued as user data for processors that need none.
    /// </summary>
    virtual public string GetCompressedProcessDescription()
    {
        return " ";
    }

    public Product GetProduct() 
    {
        return GetComponent<Product>();
    }

    public virtual void Process(string compressedProcessData)
    {
        Debug.Log("onPurchase base");
        EventManager.SendEvent(GlobalEvents.AnyProductPurchased, null);
    }

    public void StoreToRemoteConfiguration()
    {
        RemoteConfigurationCore.BeginPurchaseProcessorConfigurator(this);

        StoreValuesToRemoteConfiguration();
        
        RemoteConfigurationCore.EndPurchaseProcessorConfigurator();
    }

    protected abstract void StoreValuesToRemoteConfiguration();

    public abstract void ReadFromRemoteConfiguration();
}
