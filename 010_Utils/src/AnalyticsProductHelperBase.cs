/*
 * Abstract purchase-start and purchase-success hooks for a GameObject that must also carry a
 * Product.
 */
using UnityEngine;


[RequireComponent(typeof(Product))]
public abstract class AnalyticsProductHelperBase : MonoBehaviour
{
    public abstract void OnPurchaseStarted(string parameter = null);

    public abstract void OnPurchaseFinishedSuccessfully(string parameter = null);
}
