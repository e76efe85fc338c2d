/*
 * Drives one shop tile, which shows a lot image, a caption, an item count, a price with a currency
 * icon, one of three frame backgrounds and the popular, best-value and sale badges. The shop
 * screen creates the tile and passes itself in through SetShop. It then either fills the tile from
 * a Product with SetProduct, or sets image, border, caption and id by hand for lots that are not
 * products. While a product is attached, Update refreshes the price string and badges every frame
 * and hides the tile once the product is purchased. A button press goes back to the shop's
 * LotAction with the id if one is set, otherwise with the product name.
 */
using TextUtils;
using UnityEngine;
using UnityEngine.UI;

public class ShopLotCell : MonoBehaviour
{
    public Image LotImage;
    public GameObject normalBack;
    public GameObject timeBack;
    public GameObject groupBack;
    public TextLocalization headText;
    public Text countText;
    public Text costText;
    public GameObject skullPic;
    public GameObject creditsPic;
    public GameObject mostPopularRoot;
    public GameObject bestValueRoot;
    public GameObject saleRoot;

    private ShopScreen shop;
    private Pay cost;
    private string imageName;
    private Product myProduct;

    public enum LCBorder
    {
        borderNormal,
        bordetTime,
        borderFolder
    };

    public string id { get; set; }

    void Start()
    {
    }


    /// <summary>
    /// Loads a sprite by resource path. If none is found, the previous sprite and stored name stay
    /// as they were. SetNativeSize resizes the image to the sprite's own pixel size.
    /// </summary>
    public void SetImage(string image_name)
    {
        Sprite newSprite = Resources.Load<Sprite>(image_name);
        if (newSprite != null)
        {
            imageName = image_name;
            LotImage.sprite = newSprite;
            LotImage.SetNativeSize();
        }
    }

    void SetHeadText()
    {
        // The %count token is set to 0 before the caption is switched to the product's caption ID.
        TextTokenManager tmgr = headText.GetComponent<TextTokenManager>();
        tmgr.SetToken("%count", 0);
        SetHeadText(myProduct.captionTID);
    }

    public void SetHeadText(string str)
    {
        headText.TextID = str;
    }

    void SetCountText()
    {
        // Only purchase processors that implement IPurchaseItemsCountProvider and report the count
        // as visible write text, for example a count of 5 shows as x5. Otherwise the count text
        // keeps what was set before, such as the empty string the shop sets when it creates the
        // cell.
        IPurchaseItemsCountProvider itemsCountProvider = myProduct.GetPurchaseProcessor() as IPurchaseItemsCountProvider;
        if(itemsCountProvider != null && itemsCountProvider.IsCountVisible())
        {
            SetCountText("x" + itemsCountProvider.GetCount().ToString());
        }
    }

    public void SetCountText(string str)
    {
        countText.text = str;
        // SetAllDirty makes the UI Text rebuild its layout, vertices and material after the
        // change.
        countText.SetAllDirty();
    }

    void SetCostText(string str)
    {
        costText.text = str;
        costText.SetAllDirty();
    }

    public void SetProduct(Product product)
    {
        myProduct = product;
        // Product tiles always start with the normal frame.
        SetBorderMode(LCBorder.borderNormal);

        PriceDescriptorBase pd = product.GetPriceDescriptor();

        // An internal price passes its own currency, and an external price passes Credits. SetCost
        // shows an icon only when GetMoneyType returns Internal, so the icon shown for an external
        // price depends on that value.
        PriceDescriptorInternal pdi = pd as PriceDescriptorInternal;
        if (pdi != null)
        {
            SetCost(pd.GetMoneyType(), pdi.InternalMoneyType, pd.GetPriceString());
        }
        PriceDescriptorExternal pde = pd as PriceDescriptorExternal;
        if (pde != null)
        {
            SetCost(pd.GetMoneyType(), Money.InternalType.Credits, pd.GetPriceString());
        }

        // The image resource path is the string form of the product's shopLotImage value.
        string str = product.shopLotImage.ToString();
        SetImage(str);
        SetHeadText();
        SetCountText();
    }

    public void SetShop(ShopScreen ss)
    {
        shop = ss;
    }

    public void SetBorderMode(LCBorder mode)
    {
        // All three backgrounds are turned off first, so a known mode leaves exactly one visible
        // and any other value leaves none.
        normalBack.SetActive(false);
        timeBack.SetActive(false);
        groupBack.SetActive(false);
        switch (mode)
        {
            case LCBorder.borderNormal:
                normalBack.SetActive(true);
                break;
            case LCBorder.bordetTime:
                timeBack.SetActive(true);
                break;
            case LCBorder.borderFolder:
                groupBack.SetActive(true);
                break;
        }
    }

    public void BuyButtonPress()
    {
        // Does nothing until SetShop has been called. A non-empty id wins over the product, so
        // hand-made lots such as the booster folder reach the shop by their id.
        if (shop != null)
        {
            if (id != null && id.Length > 0)
            {
                shop.LotAction(id);
            }
            else if (myProduct != null)
            {
                shop.LotAction(myProduct.name);
            }
        }
    }

    /* 
     * МОНЕТЫ МОДЕЛЬ 
    */
    public void SetCost(Money.Type _type, Money.InternalType _mt, string priceStr)
    {
        // Both currency icons are cleared first. Only an Internal money type with Credits or
        // Skulls turns one on; None, other types and other internal currencies show just the price
        // string.
        skullPic.SetActive(false);
        creditsPic.SetActive(false);
        if (_type == Money.Type.None)
        {

        }
        else
        if (_type == Money.Type.Internal)
        {
            switch (_mt)
            {
                case Money.InternalType.Credits:
                    creditsPic.SetActive(true);
                    break;
                case Money.InternalType.Skulls:
                    skullPic.SetActive(true);
                    break;
            }
        }
        SetCostText(priceStr);
    }

    public void SetCost(Pay pay)
    {
        skullPic.SetActive(false);
        creditsPic.SetActive(false);

        // Credits win over Skulls. A pay with 100 credits and 5 skulls shows the credits icon and
        // 100. A pay with neither empties the text.
        int sum = pay.GetCurrencyValue(Money.InternalType.Credits);
        if (sum != 0)
        {
            creditsPic.SetActive(true);
            costText.text = sum.ToString();
        }
        else
        {
            sum = pay.GetCurrencyValue(Money.InternalType.Skulls);
            if (sum != 0)
            {
                skullPic.SetActive(true);
                costText.text = sum.ToString();
            }
            else
            {
                costText.text = string.Empty;
            }
        }
        costText.SetAllDirty();
        cost = new Pay(pay);
    }

    void Update()
    {
        // Runs only for product tiles. The price string is read again every frame so it follows
        // the price descriptor. Once the product is purchased, the tile deactivates its
        // GameObject, which also stops Update.
        if(myProduct != null)
        {
            PriceDescriptorBase pd = myProduct.GetPriceDescriptor();
            SetCostText(pd.GetPriceString());

            mostPopularRoot.SetActive(myProduct.IsMostPopular);
            bestValueRoot.SetActive(myProduct.IsBestValue);
            saleRoot.SetActive(myProduct.GetPriceDescriptor().IsSale());
            
            if(myProduct.IsPurchased)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
