/*
 * Shows a purchase confirmation for one product. ConfigureBuyDialog fills the caption,
 * description, image and price widgets from that product and stores it. The buy button then hands
 * the stored product to the shop's TryBuy and closes the dialog. A %count% token is set only when
 * the product's purchase processor also provides an item count. At most one price text is shown:
 * internal prices get a currency icon, external prices only a string.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyDialog : UIDialogBase
{
	public ShopScreen shop;
	public TextUtils.TextLocalization headText;
	public TextUtils.TextLocalization descText;
	public Image LotImage;
	public Text externalCost;
	public Text internalCost;

	public Image creditsImg;
	public Image skullsImg;

	private Product myProduct;

	protected override void OnStart ()
	{
		base.OnStart ();
	}

	void Update()
	{
	}

	public void OnCloseButtonPress()
	{
		CloseWindow();
	}

	/// <summary>
	/// With no shop assigned the dialog stays open and nothing is bought. TryBuy receives whatever
	/// ConfigureBuyDialog last stored, so ConfigureBuyDialog must run first.
	/// </summary>
	public void OnBuyButtonPress()
	{
		if(shop != null)
		{
			shop.TryBuy(myProduct);					
			CloseWindow();
		}
	}

	public void ConfigureBuyDialog(Product product)
	{
		myProduct = product;

		if(myProduct != null)
		{
			IPurchaseItemsCountProvider itemsCountProvider = (product.GetPurchaseProcessor() as IPurchaseItemsCountProvider);
			if( itemsCountProvider != null )
			{
				// The token is set before the TextID assignment below. The same count is also set
				// on the description's token manager.
				TextUtils.TextTokenManager tokenManager = headText.GetComponent<TextUtils.TextTokenManager>();
				tokenManager.SetToken("%count%", itemsCountProvider.GetCount());
			}
			headText.TextID = myProduct.captionTID;			
			if( itemsCountProvider != null )
			{
				TextUtils.TextTokenManager tokenManager = descText.GetComponent<TextUtils.TextTokenManager>();
				tokenManager.SetToken("%count%", itemsCountProvider.GetCount());
			}
			descText.TextID = myProduct.descTID;
			// The enum value's name is used as a Resources path. If no sprite loads, the previous
			// image stays.
			string img = myProduct.shopLotImage.ToString();
			Sprite loadedImg =  Resources.Load<Sprite>(img);
	 		if(loadedImg != null)
			{
				LotImage.sprite = loadedImg;
				LotImage.SetNativeSize();
			}
			// All four price widgets are hidden first, so nothing from an earlier product remains.
			// Only those matching the price type are re-enabled.
			externalCost.gameObject.SetActive(false);
			internalCost.gameObject.SetActive(false);
			creditsImg.gameObject.SetActive(false);
			skullsImg.gameObject.SetActive(false);

			PriceDescriptorBase priceDescriptor = product.GetPriceDescriptor();
			PriceDescriptorInternal internalPrice = priceDescriptor as PriceDescriptorInternal;
			if( internalPrice != null )
			{
				internalCost.gameObject.SetActive(true);
				internalCost.text = internalPrice.GetPriceString();
				switch (internalPrice.InternalMoneyType)
				{
					case Money.InternalType.Credits:
						creditsImg.gameObject.SetActive(true);
					break;
					case Money.InternalType.Energy:
						// Energy has no icon here, so only the number is shown and an error is
						// logged.
						DebugExtension.LogError("Undefined image");
					break;
					case Money.InternalType.Skulls:
						skullsImg.gameObject.SetActive(true);
					break;
					default:
					break;
				}
			}else
			{
				PriceDescriptorExternal externalPrice = priceDescriptor as PriceDescriptorExternal;
				if( externalPrice != null )
				{
					externalCost.gameObject.SetActive(true);
					externalCost.text = externalPrice.GetPriceString();
				}
			}
		}
	}
}
