/*
 * Displays a starter-pack product as a shop lot, a banner or a purchase dialog, depending on
 * workMode. The product and the shop screen are held only through weak references. Assigning
 * StarterPack runs UpdateStarterPack, which fills the name, description, card previews, skull
 * counts and price, and decides whether the cell stays visible. Every frame, Update refreshes the
 * price; in Lot mode it also reports the pack to the shop and updates the badges, and in any mode
 * it hides the cell once the pack has been bought. The button handlers send the pack to the shop's
 * buy dialog, or attempt the purchase and then clear the pack.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopStarterPackCell :
    MonoBehaviour
{
    /// <summary>
    /// Lot keeps the shop's active pack updated and shows badges. Banner joins card names into one
    /// line and ignores a replacement pack. Dialog does not hide itself when the pack becomes
    /// unavailable.
    /// </summary>
    private enum WorkMode
    {
        Lot,
        Banner,
        Dialog
    }
    
    [SerializeField]
    private TextUtils.TextLocalization nameText;
    
    [SerializeField]
    private TextUtils.TextLocalization descriptionText;
    
    /// <summary>
    /// Every text in this array gets the same skull count; an empty array simply shows nothing.
    /// </summary>
    [SerializeField]
    private Text[] skullsCountTexts;

    [SerializeField]
    private Text priceText;

    [SerializeField]
    private GameObject cardPreviewPrefab;

    /// <summary>
    /// Awake instantiates one card preview under each anchor, so the number of anchors sets how
    /// many previews exist.
    /// </summary>
    [SerializeField]
    private GameObject[] cardPreviewAnchors;

    [SerializeField]
    private GameObject mostPopularRoot;

    [SerializeField]
    private GameObject bestValueRoot;

    [SerializeField]
    private GameObject saleRoot;
    
    [SerializeField]
    private WorkMode workMode = WorkMode.Lot;
    
    /// <summary>
    /// The cell does not keep the product or the shop alive; once a target is collected, the
    /// getters return null.
    /// </summary>
    private WeakReference packRef;

    private WeakReference shopRef;

    //===================================================
    //           MonoBehaviour
    //===================================================

    private void Start()
    {

    }

    //===================================================
    //           
    //===================================================
    public Product StarterPack
    {
        get
        {
            return (packRef != null && packRef.IsAlive) ? (packRef.Target as Product) : null;
        }
        set
        {
            // In Banner mode the first non-null pack sticks. A second non-null assignment returns
            // early without a refresh, while null is always accepted and clears the banner.
            if (workMode == WorkMode.Banner && StarterPack != null && value != null)
            { return; }

            if (value != null)
            {
                packRef = new WeakReference(value);
            }
            else
            {
               packRef = null;
            }
            
            // Each accepted assignment, null included, rebuilds the UI; with null this ends with
            // the cell deactivating itself.
            UpdateStarterPack();
        }
    }
    //===================================================
    //           
    //===================================================
    public ShopScreen Shop
    {
        get
        {
            return (shopRef != null && shopRef.IsAlive) ? (shopRef.Target as ShopScreen) : null;
        }
        set
        {
            // A null shop is wrapped as well; that reference is never alive, so Shop then reads as
            // null.
            shopRef = new WeakReference(value);
        }
    }

    //===================================================
    //           
    //===================================================
    public void OnEnable()
    {
        // Refreshing on every enable keeps the texts in step with a pack that changed while the
        // cell was hidden. Awake runs before the first OnEnable, so the previews already exist by
        // then.
        UpdateStarterPack();
    }

    void Awake()
    {
        if (cardPreviewPrefab != null && cardPreviewAnchors.Length>0)
        {
            // We need to create same amount than anchors points are available to set...
            for (int i = 0; i < cardPreviewAnchors.Length; i++ )
            {
                GameObject root =  UIUtils.CreateUIElementFromPrefab(cardPreviewPrefab, cardPreviewAnchors[i], string.Empty);

                CardPreviewLoader loader = root.GetComponent<CardPreviewLoader>();
                // Banner previews get the beige highlight; lot and dialog previews get the blue
                // one.
                if (workMode == WorkMode.Banner)
                {
                    loader.ShowHighlight(CardPreviewLoader.HighlightType.Beige);   
                }
                else
                {
                    loader.ShowHighlight(CardPreviewLoader.HighlightType.Blue);
                }
            }
        }
    }

    //===================================================
    //           
    //===================================================
    void Update()
    {
        // The price is re-read every frame so it follows changes in the product's price
        // descriptor.
        UpdatePriceText();

        if (workMode == WorkMode.Lot)
        {
            // While the pack is available, Lot mode sets it as the shop's active starter pack on
            // every frame, and it copies the popular, best-value and sale flags onto their badge
            // roots.
            if (StarterPack.IsAvailable)
            {
                Shop.SetActiveStarterPack(StarterPack);
            }
            
            // Populating.....
            mostPopularRoot.SetActive(StarterPack.IsMostPopular);
            bestValueRoot.SetActive(StarterPack.IsBestValue);
            
            saleRoot.SetActive(StarterPack.GetPriceDescriptor().IsSale());
        }
        
        // In any mode, a bought pack hides the cell; it is shown again only when UpdateStarterPack
        // finds an available pack.
        if (StarterPack != null && StarterPack.IsPurchased)
        {
            gameObject.SetActive(false);
        }
    }

    //===================================================
    //           
    //===================================================
    public void OnClick()
    {
        // Opening the purchase dialog is left to the shop screen; the cell only passes its pack.
        Shop.ShowBuyStarterPackDialog(StarterPack);
    }

    //===================================================
    //           
    //===================================================
    public void OnCloseDialog()
    {
        // Clearing the pack makes UpdateStarterPack deactivate this cell.
        StarterPack = null;
    }

    //===================================================
    //           
    //===================================================
    public void OnBuy()
    {
        // A purchase is attempted only while the pack is available; the pack is cleared either
        // way, which hides the cell.
        if (StarterPack.IsAvailable)
        {
            StarterPack.TryToPurchase();
        }
        
        StarterPack = null;
    }

    //===================================================
    //           
    //===================================================
    private void UpdateStarterPack(string str = null)
    {
        // Read once into a local, because every StarterPack access goes through the weak
        // reference.
        Product pack = StarterPack;

        if (pack != null)
        {
            if (pack.IsAvailable)
            {
                gameObject.SetActive(true);

                // Obtain a set of required parameters later need to assign in ui for starter pack
                ProductPurchaseProcessorCardsAndSkulls purchaseProcessor =
                    pack.GetPurchaseProcessor() as ProductPurchaseProcessorCardsAndSkulls;

                // The pack is expected to use the cards-and-skulls processor; its card list drives
                // the name text and the previews.
                ProductPurchaseProcessorCardsAndSkulls.CardAmount[] cardsToAdd = purchaseProcessor.Cards;

                HudCardController[] cards = GetComponentsInChildren<HudCardController>();
                var localizationManager = TextUtils.LocalizationManager.Instance;
                
                
                // The name starts from empty on each refresh, so Banner concatenation never
                // appends to an older list.
                nameText.TextID = string.Empty;
                
                for (int i = 0; i < cardsToAdd.Length; i++)
                {
                    CardDescription description = CardDescriptionsController.GetCardDescriptionById( cardsToAdd[i].id );

                    if (workMode == WorkMode.Banner)
                    {
                        // Storing raw value of the string
                        var idStr = localizationManager.GetString(description.cardNameId);
                        // Banner example: cards named A, B and C produce "A, B, C"; no separator
                        // follows the last card.
                        nameText.TextID += idStr.stringValue;

                        if (i < cardsToAdd.Length - 1)
                        {
                            nameText.TextID += ", ";
                        }
                    }
                    else
                    {
                        // In the other modes, a card's localized name goes into the %card% token
                        // of the pack caption. With several cards, the token is set again on each
                        // pass and the caption ID is reassigned.
                        TextUtils.TextTokenManager tokenManager;

                        // Setting up name
                        tokenManager = nameText.GetComponent<TextUtils.TextTokenManager>();

                        var cardName = TextUtils.LocalizationManager.Instance.GetString(
                            description.cardNameId).stringValue;

                        tokenManager.SetToken("%card%",cardName);

                        nameText.TextID = pack.captionTID;

                        // Setting up description
                        if (descriptionText != null)
                        {
                            tokenManager = descriptionText.GetComponent<TextUtils.TextTokenManager>();

                            var str2 = TextUtils.LocalizationManager.Instance.GetString(
                                 description.cardNameId).stringValue;

                            tokenManager.SetToken("%card%", str2);
                            // The %count% token in the description is the pack's skull amount.
                            tokenManager.SetToken("%count%", purchaseProcessor.SkullsAmount.ToString());
                            descriptionText.TextID = pack.descTID;
                        }
                    }

                    // Previews are filled in order. Cards beyond the number of HudCardController
                    // children get no preview, and extra previews keep whatever they showed
                    // before.
                    if (i<cards.Length && cards.Length>0)
                    {
                        cards[i].SetCard(CardDescriptionsController.GetCardDescriptionById(cardsToAdd[i].id));
                    }
                }
                
                SetSkullsCount(purchaseProcessor.SkullsAmount);
                
                UpdatePriceText();
                
                // Reseting shop!
                if (workMode == WorkMode.Lot)
                {
                    Shop.SetActiveStarterPack(StarterPack);
                }
            }
            else
            {
                // For an unavailable pack, Lot hides the cell. Banner clears its pack, which
                // re-enters this method and hides the cell. Dialog keeps its current state.
                if (workMode != WorkMode.Dialog)
                {
                    if (workMode == WorkMode.Banner)
                    {
                        StarterPack = null;
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
                    
                }
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    //===================================================
    //           
    //===================================================
    private void SetSkullsCount(int count)
    {
        var str = count.ToString();
        for (int i = 0; i < skullsCountTexts.Length; ++i)
        {
            skullsCountTexts[i].text = str;
        }
    }

    //===================================================
    //           
    //===================================================
    private void UpdatePriceText()
    {
        if (priceText != null)
        {
            // The text comes straight from the product's price descriptor.
            priceText.text = StarterPack.GetPriceDescriptor().GetPriceString();
        }
    }
}
