/*
 * Handles in-app purchases through Unity IAP. On Start, unless a store is already stored, it
 * registers three consumable and two non-consumable products with Google Play and Apple IDs and
 * initializes purchasing. Buy calls look products up by index and start a purchase behind a wait
 * message. ProcessPurchase maps the bought ID to a reward number, raises a flag, saves and
 * completes the purchase. A coroutine polling every half second then grants coins, carrots or
 * unlock flags in SavingScript and shows the reward window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class IAPController : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// These are static, so a later IAPController instance reuses an already initialized store
    /// instead of initializing again.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    /// <summary>
    /// ProcessPurchase sets this and BuyingFinishedCheck clears it, handing the reward from the
    /// store callback to the polling coroutine.
    /// </summary>
    private bool iAPBuyingFinished;

    private static IAPController instance = null;

    public static IAPController Instance { get { return instance; } }

    /// <summary>
    /// The index in this list is the number passed to BuySomeConsumableProduct and LocalizedPrice.
    /// The Android and iOS lists must keep the same length and order, because InitializePurchasing
    /// pairs them by index.
    /// </summary>
    private List<string> iapNamesConsumable = new List<string>
    {
        "coin_pack_1",
        "coin_pack_2",
        "special_offer_coins_1"
    };
    
    private List<string> iapNamesNonConsumable = new List<string>
    {
        "remove_ads",
        "carrots_doubler"
    };

    private List<string> iapNamesConsumable_Android = new List<string>
    {
        "coin_pack_1",
        "coin_pack_2",
        "special_offer_coins_1"
    };
    
    private List<string> iapNamesNonConsumable_Android = new List<string>
    {
        "remove_ads",
        "carrots_doubler"
    };

    private List<string> iapNamesConsumable_iOS = new List<string>
    {
        "coin_pack_1",
        "coin_pack_2",
        "special_offer_coins_1"
    };

    private List<string> iapNamesNonConsumable_iOS = new List<string>
    {
        "remove_ads",
        "carrots_doubler"
    };

    /// <summary>
    /// LocalizedPrice shows these fallback prices before the store is initialized. They are indexed
    /// by product number alone, so consumable and non-consumable numbers share entries.
    /// </summary>
    [HideInInspector]
    public List<float> standardPrices;
    SavingScript savingScript;

    private bool consumable = true;
    private bool success = false;
    /// <summary>
    /// ProcessPurchase sets this reward number: 0 to 2 are the consumables in list order, 3 and 4
    /// the non-consumables, and -1 means none yet.
    /// </summary>
    private int buyRewardID = -1;
    public bool userBuyed;
    private object button_noads;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }

        // userBuyed decides whether BuyingFinishedCheck shows the reward window after granting.
        userBuyed = true;

        // Starts the polling loop that applies rewards; it runs for as long as this object does.
        StartCoroutine(BuyingFinishedCheck());
    }

    public void BuySomeConsumableProduct(int nr)
    {
        consumable = true;

        // An nr outside 0 to 2 throws here, before BuyProductID's try block is reached.
        BuyProductID(iapNamesConsumable[nr]);
    }
    public void BuySomeNonConsumableProduct(int nr)
    {
        consumable = false;

        BuyProductID(iapNamesNonConsumable[nr]);
    }

    public void InitializePurchasing()
    {
        Debug.Log("FUNCTION: InitializePurchasing");
        // IsInitialized requires both the controller and the extensions, which OnInitialized sets
        // together.
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        for (int i = 0; i < iapNamesConsumable.Count; i++)
        {
            // Each product is registered under its shared ID, with Google Play and Apple App Store
            // IDs taken from the same index.
            builder.AddProduct(iapNamesConsumable[i], ProductType.Consumable, new IDs() { { iapNamesConsumable_Android[i], GooglePlay.Name }, { iapNamesConsumable_iOS[i], AppleAppStore.Name } });
        }
        for (int i = 0; i < iapNamesNonConsumable.Count; i++)
        {
            builder.AddProduct(iapNamesNonConsumable[i], ProductType.NonConsumable, new IDs() { { iapNamesNonConsumable_Android[i], GooglePlay.Name }, { iapNamesNonConsumable_iOS[i], AppleAppStore.Name } });
        }

        // Initialization is asynchronous; the result arrives later through OnInitialized or
        // OnInitializeFailed on this listener.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);

                // A product is bought only if the store knows its ID and reports it available;
                // otherwise an error message is shown.
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_StoreController.InitiatePurchase(product);

                    // The wait message appears right after the purchase starts;
                    // BuyingFinishedCheck closes it through ExitMessage once the purchase is
                    // processed.
                    MessageSystem.Instance.ShowMessage(I2.Loc.LocalizationManager.GetTranslation("purchasing_wait"), I2.Loc.LocalizationManager.GetTranslation("purchasing_wait_desc"), false);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");

                    MessageSystem.Instance.ShowMessage(I2.Loc.LocalizationManager.GetTranslation("purchasing_error"), I2.Loc.LocalizationManager.GetTranslation("purchasing_error_desc"), true);
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");

                MessageSystem.Instance.ShowMessage(I2.Loc.LocalizationManager.GetTranslation("purchasing_error"), I2.Loc.LocalizationManager.GetTranslation("purchasing_error_desc_2"), true);
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            
            MessageSystem.Instance.ShowMessage("PURCHASING ERROR", "DEBUG - ERROR: " + e, true);
        }
    }


    // Restore purchases previously made by this customer.
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Only Apple platforms restore transactions explicitly here; restored items come back
        // through ProcessPurchase like new purchases.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }



    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("FUNCTION: PurchaseProcessingResult" + args);
        bool validPurchase = false;

        // The ID checks run independently; each match sets the reward number and the flag, so the
        // coroutine grants the reward on its next pass.
        if (String.Equals(args.purchasedProduct.definition.id, iapNamesConsumable[0], StringComparison.Ordinal))
        {
            iAPBuyingFinished = true;
            buyRewardID = 0;
        }
        if (String.Equals(args.purchasedProduct.definition.id, iapNamesConsumable[1], StringComparison.Ordinal))
        {
            iAPBuyingFinished = true;
            buyRewardID = 1;
        }
        if (String.Equals(args.purchasedProduct.definition.id, iapNamesConsumable[2], StringComparison.Ordinal))
        {
            iAPBuyingFinished = true;
            buyRewardID = 2;
        }

        if (String.Equals(args.purchasedProduct.definition.id, iapNamesNonConsumable[0], StringComparison.Ordinal))
        {
            iAPBuyingFinished = true;
            buyRewardID = 3;
        }
        if (String.Equals(args.purchasedProduct.definition.id, iapNamesNonConsumable[1], StringComparison.Ordinal))
        {
            iAPBuyingFinished = true;
            buyRewardID = 4;
        }

        validPurchase = true;

        if (!validPurchase)
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            
            MessageSystem.Instance.ShowMessage("PURCHASING ERROR", string.Format("CANT BUY IT RIGHT NOW, UNRECOGNIZED PRODUCT '{0}'", args.purchasedProduct.definition.id), true);
        }

        // Data is saved here, before the coroutine adds the reward; returning Complete tells the
        // store the purchase is finished and need not be sent again.
        success = true;

        FindObjectOfType<SavingScript>().SaveAllData();

        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific ID and the failure reason and shows both in an error message.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        MessageSystem.Instance.ShowMessage("PURCHASING ERROR", string.Format("CANT BUY PRODUCT: '{0}' RIGHT NOW, REASON: '{1}'", product.definition.storeSpecificId, failureReason), true);
    }

    IEnumerator BuyingFinishedCheck()
    {
        // One cached WaitForSeconds is reused, so the flag is checked every 0.5 seconds without a
        // new allocation each pass.
        WaitForSeconds wait = new WaitForSeconds(0.5f);

        while (true)
        {
            if (iAPBuyingFinished)
            {
                Debug.Log("IAPController: BuyingFinishedCheck");
                // The flag is cleared first so the next processed purchase can raise it again.
                iAPBuyingFinished = false;

                MessageSystem.Instance.ExitMessage();

                // Reward 0 grants Store.Instance.pack_amount_2 coins, reward 1 pack_amount_3, and
                // reward 2 both coins and carrots; the amounts are read at grant time.
                if (buyRewardID == 0)// coins_pack_1: 
                {
                    SavingScript.instance.coins += Store.Instance.pack_amount_2;

                    if (userBuyed)
                    {
                        FindObjectOfType<RewardWindow>().ShowReward(I2.Loc.LocalizationManager.GetTranslation("reward_title_0"), I2.Loc.LocalizationManager.GetTranslation("reward_desc_0"), "iap_coin_pack_1");
                    }
                }
                else if (buyRewardID == 1)// coins_pack_2: 
                {
                    SavingScript.instance.coins += Store.Instance.pack_amount_3;

                    if (userBuyed)
                    {
                        FindObjectOfType<RewardWindow>().ShowReward(I2.Loc.LocalizationManager.GetTranslation("reward_title_1"), I2.Loc.LocalizationManager.GetTranslation("reward_desc_1"), "iap_coin_pack_2");
                    }
                }
                else if (buyRewardID == 2)// special_offer_coins_1: 
                {
                    SavingScript.instance.coins += Store.Instance.pack_amount_4_coins;
                    SavingScript.instance.carrots += Store.Instance.pack_amount_4_carrots;

                    if (userBuyed)
                    {
                        FindObjectOfType<RewardWindow>().ShowReward(I2.Loc.LocalizationManager.GetTranslation("reward_title_3"), I2.Loc.LocalizationManager.GetTranslation("reward_desc_3"), "iap_special_offer_coins_1");
                    }
                }


                else if (buyRewardID == 3)// remove_ads: 
                {
                    // Non-consumables set a flag to 1 in SavingScript instead of adding an amount.
                    SavingScript.instance.removedADS = 1;

                    if (userBuyed)
                    {
                        FindObjectOfType<RewardWindow>().ShowReward(I2.Loc.LocalizationManager.GetTranslation("reward_title_4"), I2.Loc.LocalizationManager.GetTranslation("reward_desc_4"), "iap_remove_ads");
                    }

                    // In the scene with build index 2, the no-ads button on the level selection
                    // menu is hidden at once.
                    if(SceneManager.GetActiveScene().buildIndex == 2)
                    {
                        Menu_LvlSelection.Instance.button_noads.SetActive(false);
                    }
                }
                else if (buyRewardID == 4)// carrots_doubler: 
                {
                    SavingScript.instance.carrotDoubler_iap = 1;

                    if (userBuyed)
                    {
                        FindObjectOfType<RewardWindow>().ShowReward(I2.Loc.LocalizationManager.GetTranslation("reward_title_5"), I2.Loc.LocalizationManager.GetTranslation("reward_desc_5"), "iap_carrots_doubler");
                    }
                }
            }

            yield return wait;
        }
    }

    /// <summary>
    /// Returns the store's localized price string once the store is initialized; before that it
    /// falls back to "$ " plus the standard price, so 0.99 gives "$ 0.99".
    /// </summary>
    public string LocalizedPrice(bool consumable, int productNumber)
    {
        if (IsInitialized())
        {
            if (consumable)
            {
                return m_StoreController.products.WithID(iapNamesConsumable[productNumber]).metadata.localizedPriceString;
            }
            else
            {
                return m_StoreController.products.WithID(iapNamesNonConsumable[productNumber]).metadata.localizedPriceString;
            }
        }
        else
        {
            return "$ " + standardPrices[productNumber];
        }
    }
}
