/*
 * Runs Unity IAP for five consumable coin packs and one non-consumable ad-removal product. Start
 * initializes purchasing once, since the store controller is static. Buy and restore calls open
 * the loading popup, and failure paths or the purchase callbacks close it. ProcessPurchase
 * validates the receipt locally, posts the product code to the server, then grants coins or ad
 * removal by matching the product ID.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System;
using System.Collections.Generic;
using LitJson;

public class InAppPurchase : MonoBehaviour, IStoreListener
{
	//==== singleton app manager
	public static InAppPurchase instance;

	/// <summary>
	/// Store product IDs, registered in InitializePurchasing and matched again in ProcessPurchase.
	/// </summary>
	public static string coin_1500 = "invader_coin_1500";
    public static string coin_3100 = "invader_coin_3100";
    public static string coin_4700 = "invader_coin_4700";
    public static string coin_6300 = "invader_coin_6300";
    public static string coin_7900 = "invader_coin_7900";

	public static string ad_free = "invader_ad_free";

    /// <summary>
    /// Static, so the initialized store survives a new InAppPurchase instance; OnInitialized sets
    /// both fields together.
    /// </summary>
    private static IStoreController m_StoreController;        
    private static IExtensionProvider m_StoreExtensionProvider;

    //==== dependency injection
    public CoinManager coinManager;

//==== singleton app manager
    void Awake ()
	{
		// A second instance removes only this component with Destroy(this), leaving its GameObject
		// alive.
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy (this);
		}
	}

	void Start ()
	{
		// Skips initialization when an earlier instance already holds a store controller.
		if(m_StoreController == null)
        {
            InitializePurchasing();
        }
	}

	public void InitializePurchasing() 
    {
        if (IsInitialized())
        {
            return;
        }

        // Each product added here becomes queryable by ID through m_StoreController.products once
        // OnInitialized runs.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(coin_1500, ProductType.Consumable);
        builder.AddProduct(coin_3100, ProductType.Consumable);
        builder.AddProduct(coin_4700, ProductType.Consumable);
        builder.AddProduct(coin_6300, ProductType.Consumable);
        builder.AddProduct(coin_7900, ProductType.Consumable);

        builder.AddProduct(ad_free, ProductType.NonConsumable);
        // Initialization is asynchronous: Unity IAP calls back OnInitialized or OnInitializeFailed
        // on this listener.
        UnityPurchasing.Initialize(this, builder);
    }

	private bool IsInitialized()
    {
        // Both references are needed: purchases use the controller and restore uses the extension
        // provider.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyCoin1500()
    {
        BuyProductID(coin_1500);
    }

    public void BuyCoin3100()
    {
        BuyProductID(coin_3100);
    }

    public void BuyCoin4700()
    {
        BuyProductID(coin_4700);
    }

    public void BuyCoin6300()
    {
        BuyProductID(coin_6300);
    }

    public void BuyCoin7900()
    {
        BuyProductID(coin_7900);
    }

    public void BuyADFree()
    {
        BuyProductID(ad_free);
    }

    /// <summary>
    /// Returns the store's localized price text; callers get null until OnInitialized has run.
    /// </summary>
    public string GetItemPrice(string id)  
    {
        if (IsInitialized())
        {
            return m_StoreController.products.WithID(id).metadata.localizedPriceString;
        }
        else
        {
            return null;
        }
    }

    void BuyProductID(string productId)
    {
		// The popup opens before any check so the user sees progress. Every failure branch below
		// closes it, and on success ProcessPurchase or OnPurchaseFailed closes it later.
		PopupManager.instance.OpenLoadingPopup();
        if (IsInitialized())
        {		
            Product product = m_StoreController.products.WithID(productId);

            // A null product means the ID was not registered; availableToPurchase is false when
            // the store does not offer it.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				if(PopupManager.instance.loadingPopup.gameObject.activeSelf)
				{    
					PopupManager.instance.CloseLoadingPopup();
				}
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
			if(PopupManager.instance.loadingPopup.gameObject.activeSelf)
			{    
				PopupManager.instance.CloseLoadingPopup();
			}
        }
    }

    public void RestorePurchases()
    {
		PopupManager.instance.OpenLoadingPopup();
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
			if(PopupManager.instance.loadingPopup.gameObject.activeSelf)
			{    
				PopupManager.instance.CloseLoadingPopup();
			}
            return;
        }


        // Restoring runs only on Apple platforms through IAppleExtensions; on other platforms the
        // popup is closed immediately.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback reports whether the restore request finished; restored purchases
            // themselves arrive through ProcessPurchase.
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				if(PopupManager.instance.loadingPopup.gameObject.activeSelf)
				{    
					PopupManager.instance.CloseLoadingPopup();
				}
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			if(PopupManager.instance.loadingPopup.gameObject.activeSelf)
			{    
				PopupManager.instance.CloseLoadingPopup();
			}
        }
    }
        
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        // Storing both references is what makes IsInitialized true and enables buying, restoring
        // and price lookups.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Only logs, so the store stays uninitialized and later buys take the not-initialized branch
    /// until InitializePurchasing runs again.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        bool validPurchase = true;

		// Validates against the Google Play and Apple tangle data and the app's bundle identifier;
		// an invalid or foreign receipt throws IAPSecurityException.
		CrossPlatformValidator validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
			AppleTangle.Data(), Application.identifier);

        try
        {
			IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);
			Debug.Log ("Receipt is valid. Contents:");

			foreach (IPurchaseReceipt productReceipt in result) 
			{
				Debug.Log(productReceipt.productID);					        				        
				Debug.Log(productReceipt.purchaseDate);
				Debug.Log(productReceipt.transactionID);

			}
			// Both the valid and invalid paths close the loading popup opened by a buy or restore
			// call.
			if(PopupManager.instance.loadingPopup.gameObject.activeSelf)
			{    
				PopupManager.instance.CloseLoadingPopup();
			}

		} catch(IAPSecurityException) 
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
			if(PopupManager.instance.loadingPopup.gameObject.activeSelf)
			{    
				PopupManager.instance.CloseLoadingPopup();
			}
        }

        Debug.Log(args.purchasedProduct.receipt);
		if (validPurchase) 
        {           
            // Sends the product code and the device's unique identifier to merchandise/buy. The
            // server's response is only logged and failures are ignored, so granting below does
            // not wait for it.
            Dictionary<string, string> post = new Dictionary<string,string>();

            post["game_id"] = "2";
            post["mac_address"] = SystemInfo.deviceUniqueIdentifier;
            post["code"] = args.purchasedProduct.definition.id;

            ServerAPI.Post("merchandise/buy", post, success => 
            {
                JsonData json = JsonMapper.ToObject(success);

                JsonData response = json["response"];
                string affected = response["affected"].ToString();

                Debug.Log("affected: " + affected);

            }, fail => 
            {                
            }, false);
            Debug.Log(args.purchasedProduct.receipt);
            // Compares ordinally against each known ID. ad_free sets the no-ad flag, and each coin
            // pack adds coins equal to the number in its ID; for example, invader_coin_3100 adds
            // 3100.
            if (String.Equals(args.purchasedProduct.definition.id, ad_free, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                GameManager.instance.SetNoAd(true);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, coin_1500, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                coinManager.AddCoin(1500, false);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, coin_3100, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                coinManager.AddCoin(3100, false);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, coin_4700, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                coinManager.AddCoin(4700, false);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, coin_6300, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                coinManager.AddCoin(6300, false);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, coin_7900, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                coinManager.AddCoin(7900, false);
            }            
            else 
            {
                // An unknown ID grants nothing but still completes the transaction.
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            }
        }

        // Returned on every path, including invalid receipts, so Unity IAP finishes the
        // transaction and does not deliver it again.
        return PurchaseProcessingResult.Complete;
    }    

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Closes the loading popup left open after InitiatePurchase when the store reports failure
        // or cancellation.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		if(PopupManager.instance.loadingPopup.gameObject.activeSelf)
		{    
			PopupManager.instance.CloseLoadingPopup();
		}
    }
}
