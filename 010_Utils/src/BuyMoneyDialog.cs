/*
 * Lists money-purchase products in a fixed set of cells. OnAwake creates one lot cell per anchor
 * and AddProduct appends products. Each OnShow then pairs products with cells by index. Cells
 * without a product are hidden, and products beyond the cell count are not shown.
 */
using UnityEngine;

using System.Collections.Generic;

public class BuyMoneyDialog : UIDialogBase
{
	[SerializeField]
	GameObject ShopLot;
	[SerializeField]
	GameObject[] LotAnchors;
	public ShopScreen shop;

	ShopLotCell[] shopLots;
	List<Product> products;

	protected override void OnAwake ()
	{
		base.OnAwake();
		if(products == null)
		{
			products = new List<Product>();
		}
		foreach(GameObject anchor in LotAnchors)
		{
			UIUtils.CreateUIElementFromPrefab(ShopLot, anchor);		
		}		
	}

	protected override void OnStart()
	{
		base.OnStart();       					
	}
	
	public void OnCloseButton()
	{
		CloseWindow();
	}

	public void AddProduct(Product product)
	{
		if(products == null)
		{
			products = new List<Product>();
		}
		products.Add(product);
	}
	
	protected override void OnShow()
	{
		base.OnShow ();
		// Cells are looked up again on every show and matched to products by child order.
		shopLots = gameObject.GetComponentsInChildren<ShopLotCell>();
		for(int i = 0; i < shopLots.Length; i++)
		{
			Product product  = null;
			if(i < products.Count)
			{
				product = products[i];
			}
			if(product != null)
			{
				shopLots[i].gameObject.SetActive(true);
				shopLots[i].SetProduct(product);
				shopLots[i].SetShop(shop);
			}else
			{
				shopLots[i].gameObject.SetActive(false);
			}
		}
    }
}
