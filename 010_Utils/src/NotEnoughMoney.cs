/*
 * Closes itself on either button; the buy button also asks the assigned shop, if any, for money.
 */
using UnityEngine;

public class NotEnoughMoney : UIDialogBase
{
	public ShopScreen shop;

	public void OnCloseButton()
	{
		CloseWindow();
	}

	public void OnBuyButton()
	{
		CloseWindow();
		if (shop != null)
		{
			shop.NeedMoney ();
		}
	}
}
