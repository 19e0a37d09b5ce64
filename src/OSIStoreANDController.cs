/*
 * Drives Android in-app billing for the four products registered in Init, treating each as a
 * consumable. Construction hooks the purchase and consume events. Init registers the SKUs and
 * loads the store; the setup callback then requests product details, and the details callback
 * marks the controller initialised, consumes any purchases still held and copies prices into
 * IAPDB. A purchase runs RequestBuy, OnProductPurchased, Consume and OnProductConsumed, and only
 * then OSStoreManager.OnTransactionCompleted, so completion follows a successful consume. A failed
 * step reports OnTransactionFailed instead.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using System.Collections.Generic;
using System;

public class OSIStoreANDController : OSIStoreBase
{
    private const string base64Kunststoff = "GOOGLE_PLAY_LICENSE_KEY_PLACEHOLDER_A";
    private const string base64Evvorio = "GOOGLE_PLAY_LICENSE_KEY_PLACEHOLDER_B";

	public OSIStoreANDController() : base()
	{
	}

	public override void Init()
	{
		Debug.Log("[DBGID_23] OSIStoreANDController::Init()");

		// Set true only in OnRetriveProductsFinished on success; until then each Init call
		// registers the products and loads the store again.
		if (!ControllerBaseInitialized)
		{
            // Only these four SKUs are registered with the billing library before the store loads.
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.AddProduct(IAPDB.IAPS[IAPDB.IIDs.TS_IAP_1].StoreSKU);
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.AddProduct(IAPDB.IAPS[IAPDB.IIDs.TS_IAP_2].StoreSKU);
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.AddProduct(IAPDB.IAPS[IAPDB.IIDs.TS_IAP_3].StoreSKU);
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.AddProduct(IAPDB.IAPS[IAPDB.IIDs.TS_IAP_4].StoreSKU);

            // This will trigger OnBillingConnected() in order to make further instructions when the price infos have been retrieved in async mode
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.LoadStore(base64Evvorio);
        }
	}

	public override void AddEvents()
	{
		Debug.Log("[DBGID_23] OSIStoreANDController::AddEvents()");

		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected; // Add callback for price request
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased; // Add callback for "will buy indeed"
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed; // Add callback for "fulfilled buy"
	}
	
	public override void RemoveEvents()
	{
		Debug.Log("[DBGID_23] OSIStoreANDController::RemoveEvents()");

		// The purchase and consume handlers are static, so these removals match subscriptions made
		// by any instance, and the base constructor's remove-then-add leaves one subscription
		// each. OnBillingConnected, being an instance method, only matches this instance's own
		// subscription.
		AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;

		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected; // Duplicated events -> remove old one
		
		ControllerBaseInitialized = false; // Force price requests
	}
	
	public override void RequestRestorePurchases()
	{
		Debug.Log("[DBGID_23] OSIStoreANDController::RequestRestorePurchases()");
		SA_Singleton<AndroidInAppPurchaseManager>.Instance.RetrieveProducDetails();
	}

	public override void RequestBuy(string _id)
	{
		Debug.Log("[DBGID_23] OSIStoreANDController::RequestBuy() -> ID: " + _id);        
		// The result arrives later through ActionProductPurchased and is handled by
		// OnProductPurchased.
		SA_Singleton<AndroidInAppPurchaseManager>.Instance.Purchase(_id);
	}
	
	private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
	{		
		Debug.Log("[DBGID_23] OSIStoreANDController::OnProcessingPurchasedProduct() -> SKU: " + purchase.SKU);
		Debug.Log("[DBGID_23] OSIStoreANDController::OnProcessingPurchasedProduct() -> IsProductRetrievingInProcess: " + SA_Singleton<AndroidInAppPurchaseManager>.Instance.IsProductRetrievingInProcess);

        // Consumes only when the inventory lists the SKU as purchased, and the consume result
        // arrives through ActionProductConsumed. Otherwise the store manager hears neither
        // completion nor failure.
        if (SA_Singleton<AndroidInAppPurchaseManager>.Instance.inventory.IsProductPurchased(purchase.SKU))
        {
            SA_Singleton<AndroidInAppPurchaseManager>.Instance.Consume(purchase.SKU);
        }
        else
        {
            Debug.Log("[DBGID_23] OSIStoreANDController::OnProcessingPurchasedProduct() -> Product not purchased");
        }
    }

    private static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase)
    {		
		Debug.Log("[DBGID_23] OSIStoreANDController::OnProcessingConsumeProduct() -> SKU: " + purchase.SKU);
        // The store manager hears of a completed transaction only here, after a successful
        // consume.
        OSStoreManager.OnTransactionCompleted(purchase.SKU);        
    }

    private static void OnProductPurchased(BillingResult result)
    {
        // The diagnostic log and on-device message appear only outside distribution builds; the
        // same pattern repeats in each billing callback.
        if(!DebugHelper.IsDistributionBuild)
        {
            Debug.Log("[DBGID_23] OSIStoreANDController::OnProductPurchased(): " + result.response + " / " + result.message);
            AndroidMessage.Create("OnProductPurchased", result.response + " / " + result.message);            
        }
        
        if (result.isSuccess)
		{
            OnProcessingPurchasedProduct(result.purchase);
		}
		else
		{
            OSStoreManager.OnTransactionFailed(result.message);
		}
    }
    
	private static void OnProductConsumed(BillingResult result)
	{
        if(!DebugHelper.IsDistributionBuild)
        {
            Debug.Log("[DBGID_23] OSIStoreANDController::OnProductConsumed(): " + result.response + " / " + result.message);
            AndroidMessage.Create("OnProductConsumed", result.response + " / " + result.message);
        }			

        if (result.isSuccess)
		{
            OnProcessingConsumeProduct(result.purchase);
		}
		else
		{
            OSStoreManager.OnTransactionFailed(result.message);
		}
	}

	private void OnBillingConnected (BillingResult result)
	{
        if(!DebugHelper.IsDistributionBuild)
        {
            Debug.Log("[DBGID_23] OSIStoreANDController::OnBillingConnected(): " + result.response + " / " + result.message);
            AndroidMessage.Create("OnBillingConnected", result.response + " / " + result.message);
        }			

        // One-shot: the handler removes itself, so it runs again only after AddEvents subscribes
        // it anew.
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

		if(result.isSuccess) 
		{			
			// Subscribed just before the request so the result is caught; the handler unsubscribes
			// itself when it runs.
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinished;
			SA_Singleton<AndroidInAppPurchaseManager>.Instance.RetrieveProducDetails();
            // Reported as soon as billing connects, before product details arrive and before
            // RefreshValues has copied prices.
            OSStoreManager.OnInit(true);
		}
		else
		{
            OSStoreManager.OnInit(false);
        }
	}

    private void OnRetriveProductsFinished(BillingResult result)
    {
        if (!DebugHelper.IsDistributionBuild)
        {
            Debug.Log("[DBGID_23] OSIStoreANDController::OnRetriveProductsFinished(): " + result.response + " / " + result.message);
            AndroidMessage.Create("OnRetriveProductsFinished", result.response + " / " + result.message);
        }

        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinished;

        if (result.isSuccess)
        {
            ControllerBaseInitialized = true;
            Debug.Log("[DBGID_23] OSIStoreANDController::OnRetriveProductsFinished(): Success");

            if (!DebugHelper.IsDistributionBuild)
            {
                AndroidMessage.Create("OnRetriveProductsFinished", "Products: " + SA_Singleton<AndroidInAppPurchaseManager>.Instance.inventory.products.Count + " items");
                AndroidMessage.Create("OnRetriveProductsFinished", "Unconsumed: " + SA_Singleton<AndroidInAppPurchaseManager>.Instance.inventory.purchases.Count + " items");

                Debug.Log("[DBGID_23] OSIStoreANDController::OnRetriveProductsFinished(): Products count: " + SA_Singleton<AndroidInAppPurchaseManager>.Instance.inventory.products.Count + " items");
                Debug.Log("[DBGID_23] OSIStoreANDController::OnRetriveProductsFinished(): Unconsumed count: " + SA_Singleton<AndroidInAppPurchaseManager>.Instance.inventory.purchases.Count + " items");
            }

            // Both follow-ups need the inventory. If it is not loaded, the controller is still
            // marked initialised, but prices and pending purchases are left untouched.
            if (SA_Singleton<AndroidInAppPurchaseManager>.Instance.IsInventoryLoaded)
            {
                CheckForUnconsumedItems();
                RefreshValues();
            }
            else
            {
                Debug.Log("[DBGID_23] OSIStoreANDController::OnRetriveProductsFinished(): Inventory not loaded");
            }
        }
        else
        {
            ControllerBaseInitialized = false;
            Debug.Log("[DBGID_23] OSIStoreANDController::OnRetriveProductsFinished(): Fail");
        }
    }

    private void CheckForUnconsumedItems()
    {
        Debug.Log("[DBGID_23] OSIStoreANDController::CheckForUnconsumedItems()");

        // Every IAPDB entry the inventory still lists as purchased is consumed, which routes
        // through OnProductConsumed to OnTransactionCompleted, so pending purchases are reported
        // complete now.
        foreach (KeyValuePair<IAPDB.IIDs, IAPDB.IAPData> _iap in IAPDB.IAPS)
        {
            if (SA_Singleton<AndroidInAppPurchaseManager>.Instance.inventory.IsProductPurchased(_iap.Value.StoreSKU))
            {
                SA_Singleton<AndroidInAppPurchaseManager>.Instance.Consume(_iap.Value.StoreSKU);
            }
        }
    }

	private void RefreshValues()
	{
        Debug.Log("[DBGID_23] OSIStoreANDController::RefreshValues()");

		foreach (KeyValuePair<IAPDB.IIDs, IAPDB.IAPData> _iap in IAPDB.IAPS)
		{
			// Each entry's SKU is resolved back to an IID, and the values are written to that key
			// of IAPDB.IAPS.
			IAPDB.IIDs tm_iID = IAPDB.ResolveSKUtoIID(_iap.Value.StoreSKU);			
            Debug.Log("[DBGID_23] OSIStoreANDController::RefreshValues() -> iID: " + tm_iID);            
            Debug.Log("[DBGID_23] OSIStoreANDController::RefreshValues() -> PriceTag: " + SA_Singleton<AndroidInAppPurchaseManager>.Instance.inventory.GetProductDetails(_iap.Value.StoreSKU).price);
            Debug.Log("[DBGID_23] OSIStoreANDController::RefreshValues() -> PriceMicro: " + SA_Singleton<AndroidInAppPurchaseManager>.Instance.inventory.GetProductDetails(_iap.Value.StoreSKU).priceAmountMicros);
            Debug.Log("[DBGID_23] OSIStoreANDController::RefreshValues() -> CurrencyTag: " + SA_Singleton<AndroidInAppPurchaseManager>.Instance.inventory.GetProductDetails(_iap.Value.StoreSKU).priceCurrencyCode);
            // price is the store's formatted string and priceCurrencyCode its currency code; the
            // micro amount is only logged.
            IAPDB.IAPS[tm_iID].RWPrice = SA_Singleton<AndroidInAppPurchaseManager>.Instance.inventory.GetProductDetails(_iap.Value.StoreSKU).price;
            IAPDB.IAPS[tm_iID].CurrencyCode = SA_Singleton<AndroidInAppPurchaseManager>.Instance.inventory.GetProductDetails(_iap.Value.StoreSKU).priceCurrencyCode;
            // Keeps only digits, dots and commas, so "€1,99" becomes "1,99" and "US$0.99" becomes
            // "0.99". The separator stays as the store formatted it.
            IAPDB.IAPS[tm_iID].RWPlainPrice = Regex.Replace(IAPDB.IAPS[tm_iID].RWPrice, "[^.,0-9]", string.Empty);
		}
	}
}
