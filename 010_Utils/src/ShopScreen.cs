/*
 * Shop screen dialog that builds a horizontally scrolling grid of purchasable cells once the
 * player profile, and the products manager where one exists, are ready, and that manages a banner
 * slot. OnUpdate sets the ready flag. OnLateUpdate then builds the cells once: the booster folder,
 * then a premium-currency folder if any skull-money products exist, then one cell for each
 * remaining visible product. OnLateUpdate also picks the banner, resizes the scroll content and
 * refreshes the booster count on every frame. Cells call back into LotAction, SetActiveOffer,
 * ShowBuyOfferDialog and TryBuy. The scene to return to is kept in a static field so it outlives
 * this instance until the exit button clears it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class ShopScreen : UIDialogBase
{
    /// <summary>
    /// Static, so it can be read without a shop instance. It is reset to false each time a shop
    /// starts.
    /// </summary>
    public static bool IsReady { get; private set; }

    /// <summary>
    /// Filled only while empty and cleared on exit, so it survives the shop being reloaded.
    /// </summary>
    private static string backScene = string.Empty;
    
    [SerializeField]
    private GameObject shopLoadingScreen;

    /// <summary>
    /// Number of grid rows. RecalculateScrollSize uses it to turn the visible cell count into a
    /// column count.
    /// </summary>
    private int lineCount = 2;
    private string cellName = "ShopPosition";
    private string offerCellName = "ShopOffer";
    private string starterPackCellName = "StarterPackPosition";
    public ScrollRect scrollRect;   
    public RectTransform contentRectTransform;   
    public int debugPreCreateCells = 0;
    public GridLayoutGroup grid;

    /// <summary>
    /// Running counter used only to give instantiated cells unique names.
    /// </summary>
    private int CellsCount = 0;
    private Vector2 defaultSize;
    public BuyDialog buyDialog;
    public BuyMoneyDialog premiumMoneyDialog;
    public NotEnoughMoney notEnoughMoney;

    [SerializeField]
    private ShopOfferCell offerBanner;
    [SerializeField]
    private ShopStarterPackCell starterPackBanner;
    [SerializeField]
    private ShopOfferCell buyOfferDialog;
    [SerializeField]
    private ShopStarterPackCell buyStarterPackDialog;
    [SerializeField]
    private ShopDefaultBanner defaultBanner;

    /// <summary>
    /// Starts as every product ID from the manager; FillCells narrows it to the IDs that get their
    /// own cell.
    /// </summary>
    private List<string> externalProducts = null;

    private bool isCellsFilled = false;

    /// <summary>
    /// The booster folder cell, kept so its caption and count can be refreshed every frame.
    /// </summary>
    private ShopLotCell booster_cell = null;


    protected override void OnAwake()
    {
        base.OnAwake();

        var goShopEvent = AnalyticsManager.Instance.GetEvent<GameShopLeadAnalyticsEvent>();
        goShopEvent.Activate();
    }

    protected override void OnStart()
    {
        base.OnStart();

        defaultSize = contentRectTransform.rect.size;

        defaultBanner.Shop = this;

        // Setting the offer cells to null hides them through their UpdateOffer.
        offerBanner.Offer = null;
        offerBanner.Shop = this;

        buyOfferDialog.Offer = null;

        starterPackBanner.StarterPack = null;
        starterPackBanner.Shop = this;

        buyStarterPackDialog.StarterPack = null;

        // The loading cover stays up until FillCells finishes.
        shopLoadingScreen.SetActive(true);
        isCellsFilled = false;
        IsReady = false;

        // A scene stored from an earlier visit is kept until ExitButtonPress clears it.
        if (backScene == string.Empty)
        {
            backScene = GlobalControllers.Instance.LevelLoadController.Parameters;
        }
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Scrolls the content from the right end (1) to the left end (0) over 0.2 seconds.
        StartCoroutine(MoveToPosition(0.2f, 1f, 0.00f));

        ProductsManager.Instance.UpdateProductInfos();
    }

    protected override void OnShowComplete()
    {
        RecalculateScrollSize();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Readiness needs both the network and the local profile loaded. It is never set back to
        // false here.
        if (HCPlayerProfile.Instance.IsNetworkLoaded && HCPlayerProfile.Instance.IsLocalLoaded)
        {
            if (!IsReady)
            {
                IsReady = true;
            }
        }
    }

    protected override void OnLateUpdate()
    {
        base.OnLateUpdate();

        // Cells are built once, after the profile is ready and the products manager (where there
        // is one) is initialized; isCellsFilled then blocks rebuilding.
        if (IsReady && !isCellsFilled && (ProductsManager.Instance == null || ProductsManager.Instance.Initialized))
        {
            PrecreateCells();
            PrepareDataFromShop();
            FillCells();
        }

        // An unpurchased starter pack takes the banner slot. Otherwise the default banner shows
        // only while the offer banner has no offer.
        if (!ShowStarterPackBanner())
        {
            ShowDefaultBanner(offerBanner.Offer == null);
        }

        RecalculateScrollSize();
        UpdateBoostersCount();
    }

    private void PrecreateCells()
    {
        // The booster folder is always the first cell created. Its id open_booster is handled
        // specially in LotAction.
        booster_cell = AddNewLot("open_booster", "booster_icon", "ID_LOT_BOOSTER", ShopLotCell.LCBorder.borderFolder);

        UpdateBoostersCount();
    }

    private void UpdateBoostersCount()
    {
        if (booster_cell != null)
        {
            // With no booster component or no unopened boosters, the caption uses the fail ID and
            // the count is empty. With 3 boosters it reads x3 with ID_OPEN_BOOSTER.
            string count = string.Empty;
            string head = "ID_OPEN_BOOSTER_FAIL";

            HCPlayerprofileBooster booster = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerprofileBooster>();
            if (booster != null)
            {
                int b_count = booster.GetUnopenedBoostersCnt();
                if (b_count > 0)
                {
                    count = "x" + b_count.ToString();
                    head = "ID_OPEN_BOOSTER";
                }
            }
            booster_cell.SetCountText(count);
            booster_cell.SetHeadText(head);
        }
    }

    private void PrepareDataFromShop()
    {
        ProductsManager shop = ProductsManager.Instance;
        if (shop != null && shop.Initialized)
        {
            externalProducts = new List<string>(shop.ProductsIds);
        }
    }

    IEnumerator MoveToPosition(float time, float from, float target)
    {
        // i grows by deltaTime / time each frame, so with time 0.2 it reaches 1 after about 0.2
        // seconds. Mathf.Lerp clamps t, so an overshoot on the last step still ends exactly at
        // target.
        float i = 0.0f;
        float rate = 1.0f / time;
        while (i < 1.0f)
        {
            i += rate * Time.deltaTime;
            scrollRect.horizontalNormalizedPosition = Mathf.Lerp(from, target, i);
            yield return 0;
        }
    }

    private void FillCells()
    {
        bool premiumAddded = false;
        ProductsManager shop = ProductsManager.Instance;
        if (shop != null && shop.Initialized)
        {
            // Loops over a copy because externalProducts is cleared and refilled in the same pass.
            // Hidden products are dropped, skull-money products go into the premium money dialog,
            // and the rest are kept for their own cells.
            List<string> tmpExternalProducts = new List<string>(externalProducts);
            externalProducts.Clear();
            foreach (string productId in tmpExternalProducts)
            {

                Product product = shop.GetProductById(productId);

                if (product)
                {
                    if (!product.isVisibleInShop)
                    {
                        continue;
                    }

                    ProductPurchaseProcessorBase purchaseProcessor = product.GetPurchaseProcessor();

                    ProductPurchaseProcessorMoney mpp = purchaseProcessor as ProductPurchaseProcessorMoney;
                    if (mpp != null && mpp.InternalMoneyType == Money.InternalType.Skulls)
                    {
                        premiumMoneyDialog.AddProduct(product);
                        premiumAddded = true;
                    }
                    else
                    {
                        externalProducts.Add(productId);
                    }
                }
            }

            // One folder cell stands for all skull-money products. Its id money_subwindow makes
            // LotAction open the premium money dialog.
            if(premiumAddded)
            {
                AddNewLot("money_subwindow", "premium_currency", string.Empty, ShopLotCell.LCBorder.borderFolder);
            }

            foreach (string productId in externalProducts)
            {
                Product product = shop.GetProductById(productId);
                Offer offer = product as Offer;

                // Offers get offer cells. Other products with a cards-and-skulls processor get
                // starter pack cells, and everything else gets an ordinary lot cell.
                if (offer == null)
                {
                    if (product.GetPurchaseProcessor() as ProductPurchaseProcessorCardsAndSkulls != null)
                    {
                        ShopStarterPackCell cell = AddStarterPack();
                        if (cell != null && product != null)
                        {
                            cell.StarterPack = product;
                        }
                    }
                    else
                    {
                        ShopLotCell cell = AddNewLot();
                        if (cell != null && product != null)
                        {
                            cell.SetProduct(product);
                        }
                    }
                }
                else
                {
                    ShopOfferCell cell = AddNewOffer();
                    cell.Offer = offer;
                }
            }
        }
        RecalculateScrollSize();
        // Set even when no products manager exists, so that case builds only the booster cell, and
        // only once.
        isCellsFilled = true;
        shopLoadingScreen.SetActive(false);
    }

    private ShopLotCell AddNewLot(string id, string img, string str, ShopLotCell.LCBorder border)
    {
        ShopLotCell cell = AddNewLot();
        if (cell != null)
        {
            cell.SetImage(img);
            cell.SetBorderMode(border);
            // An empty caption ID leaves the blank caption that AddNewLot set.
            if (str.Length > 0)
                cell.SetHeadText(str);
            // Setting the id makes BuyButtonPress send this id instead of a product name.
            cell.id = id;
        }
        return cell;
    }

    private ShopLotCell AddNewLot()
    {
        ShopLotCell cell = null;
        // The prefab is loaded from Resources by name on every call. If it is missing, null is
        // returned and the counter is left unchanged.
        Object go = Resources.Load(cellName);
        if (go != null)
        {
            CellsCount++;
            GameObject nc = Instantiate(go) as GameObject;
            nc.name = cellName + CellsCount.ToString();
            nc.transform.SetParent(grid.transform);
            nc.transform.localScale = Vector3.one;
            nc.SetActive(true);
            cell = nc.GetComponent<ShopLotCell>();

            if (cell != null)
            {
                // The cell gets a blank caption and count and a new Pay, so SetCost sets icons and
                // text from whatever that Pay holds.
                cell.SetShop(this);
                cell.SetHeadText(string.Empty);
                cell.SetCountText(string.Empty);
                cell.SetCost(new Pay());
            }
        }
        return cell;
    }

    private ShopOfferCell AddNewOffer()
    {
        ShopOfferCell cell = null;
        // Same steps as AddNewLot, but with the offer prefab and no reset of the cell's texts.
        Object go = Resources.Load(offerCellName);
        if (go != null)
        {
            CellsCount++;
            GameObject nc = Instantiate(go) as GameObject;
            nc.name = cellName + CellsCount.ToString();
            nc.transform.SetParent(grid.transform);
            nc.transform.localScale = Vector3.one;
            nc.SetActive(true);
            cell = nc.GetComponent<ShopOfferCell>();
            cell.Shop = this;
        }
        return cell;
    }

    private ShopStarterPackCell AddStarterPack()
    {
        ShopStarterPackCell cell = null;
        // Same steps as AddNewOffer, but with the starter pack prefab.
        Object go = Resources.Load(starterPackCellName);
        if (go != null)
        {
            CellsCount++;
            GameObject nc = Instantiate(go) as GameObject;
            nc.name = cellName + CellsCount.ToString();
            nc.transform.SetParent(grid.transform);
            nc.transform.localScale = Vector3.one;
            nc.SetActive(true);
            cell = nc.GetComponent<ShopStarterPackCell>();
            cell.Shop = this;
        }
        return cell;
    }

    private void RecalculateScrollSize()
    {
        // Counts only active children, because purchased lots and unavailable offers deactivate
        // themselves.
        int childs = 0;
        for (int i = 0; i < grid.transform.childCount; ++i)
        {
            if (grid.transform.GetChild(i).gameObject.activeSelf)
            {
                ++childs;
            }
        }
        // Adding one before dividing rounds an odd count up. With 5 active cells and 2 rows there
        // are 3 columns, and the width is 3 cell widths plus 2 spacings. The width is set only
        // when its integer part changes.
        int cellCountX = (childs + 1) / lineCount;
        float spacingX = cellCountX * grid.cellSize.x + (cellCountX - 1) * grid.spacing.x;
        if ((int)spacingX != (int)contentRectTransform.rect.width)
        {
            contentRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, spacingX);
        }
    }

    public void ExitButtonPress()
    {
        GlobalControllers.Instance.LevelLoadController.LoadLevel(backScene, string.Empty, string.Empty);
        // Cleared after the load call so the next shop visit records its own return scene.
        backScene = string.Empty;
    }

    public void ExclusiveButtonPress()
    {
        buyDialog.gameObject.SetActive(true);
    }

    public void LotAction(string lot_id)
    {
        // Special ids are checked before product lookup. The booster scene opens only with at
        // least one unopened booster and receives the current scene name. Any other id is looked
        // up as a product and opens the buy dialog.
        if (lot_id == "open_booster")
        {
            HCPlayerprofileBooster booster = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerprofileBooster>();
            int count = booster != null ? booster.GetUnopenedBoostersCnt() : 0;
            if(count > 0)
            {
                GlobalControllers.Instance.LevelLoadController.LoadLevel("BoosterScreen", string.Empty, Application.loadedLevelName);
            }
        }
        else
        if (lot_id == "money_subwindow")
        {
            premiumMoneyDialog.gameObject.SetActive(true);
        }
        else
        {
            ProductsManager shop = ProductsManager.Instance;
            if (shop != null && shop.Initialized)
            {
                Product product = shop.GetProductById(lot_id);
                if(product != null)
                {
                    buyDialog.gameObject.SetActive(true);
                    buyDialog.ConfigureBuyDialog(product);
                }
            }
        }
    }

    public void NeedMoney()
    {
        premiumMoneyDialog.gameObject.SetActive(true);
    }

    public void TryBuy(Product product)
    {
        // Only internal-currency prices are checked against the profile's money. External prices,
        // or a missing money component, go straight to the purchase.
        bool okMoney = true;
        PriceDescriptorBase pd = product.GetPriceDescriptor();

        PriceDescriptorInternal pdi = pd as PriceDescriptorInternal;
        HCPlayerProfileMoney money = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();

        if (pdi != null && money != null)
        {
            okMoney = money.IsCanPay(pdi.InternalMoneyType, pdi.Price);
        }


        if (okMoney)
        {
            ProductsManager.Instance.PurchaseProduct(product.name);
        }
        else
        {
            notEnoughMoney.gameObject.SetActive(true);
        }
    }

    public void SetActiveOffer(Offer offer)
    {
        // The banner's Offer setter refuses offers that do not start later than the one it shows.
        offerBanner.Offer = offer;
    }

    public void SetActiveStarterPack(Product pack)
    {
        starterPackBanner.StarterPack = pack;
    }

    public void ShowBuyOfferDialog(Offer offer)
    {
        buyOfferDialog.Offer = offer;
    }

    public void ShowBuyStarterPackDialog(Product pack)
    {
        buyStarterPackDialog.StarterPack = pack;
    }

    public void ShowDefaultBanner(bool show)
    {
        // Changes the active state only when it differs from the requested one.
        if (defaultBanner.gameObject.activeSelf != show)
        {
            defaultBanner.gameObject.SetActive(show);
        }
    }

    public bool ShowStarterPackBanner()
    {
        // An unpurchased starter pack hides the offer and default banners and returns true.
        // Otherwise the offer banner is shown when it holds an offer, and the caller decides about
        // the default banner.
        if (starterPackBanner.StarterPack != null && !starterPackBanner.StarterPack.IsPurchased)
        {
            starterPackBanner.gameObject.SetActive(true);
            offerBanner.gameObject.SetActive(false);
            defaultBanner.gameObject.SetActive(false);
            return true;
        }
        else
        {
            if (offerBanner.Offer != null)
            {
                offerBanner.gameObject.SetActive(true);
            }
            return false;
        }
    }
}
