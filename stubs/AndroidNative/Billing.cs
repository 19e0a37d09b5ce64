// Stand-in for the Android Native plugin's in-app billing (AndroidInAppPurchaseManager, BillingResult, the
// product and purchase templates, the inventory). No store exists here: setup succeeds, the products added are
// listed without price, and every purchase is answered as cancelled, so nothing is ever paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class BillingResult {
	public const int OK = 0, USER_CANCELED = 1, ITEM_NOT_OWNED = 8;

	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null) {
		this.response = response;
		this.message = message;
		this.purchase = purchase;
	}

	public bool isSuccess { get { return response == OK; } }
}

public class GoogleProductTemplate {
	public string SKU;
	public string price = "";
	public long priceAmountMicros;
	public string priceCurrencyCode = "";
}

public class GooglePurchaseTemplate {
	public string SKU;
}

public class AndroidInventory {
	public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
	public List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();

	public GoogleProductTemplate GetProductDetails(string sku) {
		return products.Find(p => p.SKU == sku);
	}

	public bool IsProductPurchased(string sku) {
		return purchases.Exists(p => p.SKU == sku);
	}
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager> {
	public static Action<BillingResult> ActionBillingSetupFinished;
	public static Action<BillingResult> ActionRetrieveProducsFinished;
	public static Action<BillingResult> ActionProductPurchased;
	public static Action<BillingResult> ActionProductConsumed;

	public AndroidInventory inventory = new AndroidInventory();
	public bool IsInventoryLoaded { get; private set; }
	public bool IsProductRetrievingInProcess { get; private set; }

	public void AddProduct(string sku) {
		if (inventory.GetProductDetails(sku) == null) {
			inventory.products.Add(new GoogleProductTemplate { SKU = sku });
		}
	}

	public void LoadStore(string base64Key) {
		AnswerLater(() => Fire(ActionBillingSetupFinished, new BillingResult(BillingResult.OK, "Setup successful")));
	}

	public void RetrieveProducDetails() {
		IsProductRetrievingInProcess = true;
		AnswerLater(() => {
			IsProductRetrievingInProcess = false;
			IsInventoryLoaded = true;
			Fire(ActionRetrieveProducsFinished, new BillingResult(BillingResult.OK, "Inventory loaded"));
		});
	}

	public void Purchase(string sku) {
		Debug.Log("AndroidInAppPurchaseManager: purchase of " + sku + " answered as cancelled (no store here)");
		AnswerLater(() => Fire(ActionProductPurchased, new BillingResult(BillingResult.USER_CANCELED, "Purchase cancelled", new GooglePurchaseTemplate { SKU = sku })));
	}

	// Nothing is ever bought here, so there is nothing owned to consume.
	public void Consume(string sku) {
		AnswerLater(() => Fire(ActionProductConsumed, new BillingResult(BillingResult.ITEM_NOT_OWNED, "Item not owned", new GooglePurchaseTemplate { SKU = sku })));
	}

	static void Fire(Action<BillingResult> action, BillingResult result) {
		if (action != null) {
			action(result);
		}
	}
}
