/*
 * Asks the shop for money on click. The shop is held through a WeakReference, so Shop reads back
 * null once the target is collected or if none was set.
 */
using UnityEngine;

public class ShopDefaultBanner : MonoBehaviour
{
    private System.WeakReference shopRef;
	public ShopScreen Shop
	{
		get{ return shopRef != null && shopRef.IsAlive ? shopRef.Target as ShopScreen : null;}
		set{ shopRef = new System.WeakReference(value);}
	}

    public void OnClick()
    {
        Shop.NeedMoney();
    }
}
