using UnityEngine;
using System;


public class OSStoreManager : MonoBehaviour {
	
	
	/// <summary>
	/// Occurs when store manager completes initialization
	/// </summary>
	public static Action<bool> OnInitialization;


	/// <summary>
	/// Occurs when purchase completed.
	/// </summary>
	public static Action OnPurchaseCompleted;



	/// <summary>
	/// Occurs when purchase failed.
	/// </summary>
	public static Action<string> OnPurchaseFailed;



	/// <summary>
	/// Gets a value indicating whether this <see cref="OSStoreManager"/> store manager initialized.
	/// </summary>
	public bool StoreManagerInitialized	{
		get {return (mController == null?false: mController.ControllerBaseInitialized);}
	}



	protected OSIStoreBase mController {get;private set;}





	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void Awake()
	{
		mController	= null;
	}


	/// <summary>
	/// Initializes store manager
	/// </summary>
	public void Initialize() {
		Debug.Log("[DBGID_23] OSStoreManager::Initialize()");

		if(mController == null) {
			mController			= new OSIStoreANDController();
		}


		if(mController != null) {
			mController.Init();
		}
	}



	/// <summary>
	/// Buy the specified product.
	/// </summary>
	public void Buy(IAPDB.IIDs _name) {
		if(StoreManagerInitialized) {
			mController.RequestBuy(IAPDB.IAPS[_name].StoreSKU);
		} else {
			OnInit(false);
		};
	}



	/// <summary>
	/// Restores the purchases.
	/// </summary>
	public void RestorePurchases() {
		if(StoreManagerInitialized) {
			mController.RequestRestorePurchases();  
		} else {
			Debug.LogWarning("### No initialized!");
			OnRestoreFailed();
		};
	}
	
	
	

	/// <summary>
	/// Logs the message with prefix
	/// </summary>
	/// <param name="msg">Message.</param>
	private static void LogMsg(string msg) {
		Debug.Log("### [OSStore]: " + msg);
	}

	/// <summary>
	/// Ons the transaction completed.
	/// </summary>
	/// <param name="sku">SKU.</param>
	public static void OnTransactionCompleted(string sku) {

		if(!DebugHelper.IsDistributionBuild) {
			Debug.Log("[DBGID_23] OSStoreManager::OnTransactionCompleted(): " + sku);
			IOSMessage.Create("OnTransactionCompleted", sku);
		}


		IAPDB.IIDs _iid = IAPDB.ResolveSKUtoIID(sku);



		if(!DebugHelper.IsDistributionBuild) {
			Debug.Log("[DBGID_23] OSStoreManager::OnTransactionCompleted() -> iID: " + _iid);
			Debug.Log("[DBGID_23] OSStoreManager::OnTransactionCompleted() -> RWPlainPrice " + IAPDB.IAPS[_iid].RWPlainPrice);
			Debug.Log("[DBGID_23] OSStoreManager::OnTransactionCompleted() -> RWCurrency " + IAPDB.IAPS[_iid].CurrencyCode);
			Debug.Log("[DBGID_23] OSStoreManager::OnTransactionCompleted() -> TSCoinsValue " + IAPDB.IAPS[_iid].TSCoinsValue);
		}

		int _ammount = IAPDB.IAPS[_iid].TSCoinsValue;
		PlayerData.AddMoney(_ammount, PlayerData.EARN_TYPE.IAP, PlayerData.WeeklyBillTransaction.IAP);


		if(!DataManager.Instance.playerData.firstIAP) {
			Debug.LogWarning("#### First Time IAP Spend Submit");
			DataManager.Instance.playerData.firstIAP	= true;

			long factualTimeInSec 			= (int)UnbiasedTime.Instance.Now().Subtract (new System.DateTime(1970, 1, 1)).TotalSeconds 
						- DataManager.Instance.playerData.dateCreated;
			string factualTimeInMinutes 	= AnalyticsIntegration.ResolveNiceTime(factualTimeInSec);
			Debug.LogWarning("#### --> time " + factualTimeInSec);
			Debug.LogWarning("#### --> nice time " + factualTimeInMinutes);

			AnalyticsIntegration.PushEvent("Transaction Flow", "First-Time Money Spend (Time)", factualTimeInMinutes);
			AnalyticsIntegration.PushEvent("Transaction Flow", "First-Time Money Spend (Type)", IAPDB.IAPS[_iid].Description);
			AnalyticsIntegration.PushEvent("Transaction Flow", "Unique Purchase Amount", "One Package");



		} else if(!DataManager.Instance.playerData.secondIAP) {
			Debug.LogWarning("#### Second Time IAP Spend Submit");
			DataManager.Instance.playerData.secondIAP	= true;

			long factualTimeInSec 			= (int)UnbiasedTime.Instance.Now().Subtract (new System.DateTime(1970, 1, 1)).TotalSeconds 
						- DataManager.Instance.playerData.dateCreated;
			string factualTimeInMinutes 	= AnalyticsIntegration.ResolveNiceTime(factualTimeInSec);

			AnalyticsIntegration.PushEvent("Transaction Flow", "Second-Time Money Spend (Time)", factualTimeInMinutes);
			AnalyticsIntegration.PushEvent("Transaction Flow", "Second-Time Money Spend (Type)", IAPDB.IAPS[_iid].Description);
			AnalyticsIntegration.PushEvent("Transaction Flow", "Unique Purchase Amount", "Two Packages");
		} 
		AnalyticsIntegration.PushItem(IAPDB.IAPS[_iid].IID.ToString(), IAPDB.IAPS[_iid].Description.ToString(), IAPDB.IAPS[_iid].StoreSKU.ToString(), "IAP Shop", float.Parse(IAPDB.IAPS[_iid].RWPlainPrice), 1,IAPDB.IAPS[_iid].CurrencyCode.ToString());


		Debug.LogWarning("### --> Done");


		if(OnPurchaseCompleted != null)
			OnPurchaseCompleted ();
	}







	/// <summary>
	/// Ons the restore failed.
	/// </summary>
	public static void OnRestoreFailed() {
		LogMsg("Restore transactions failed");
	}




	/// <summary>
	/// Ons the transaction failed.
	/// </summary>
	/// <param name="errDesc">Err desc.</param>
	public static void OnTransactionFailed(string errDesc) {
		if(OnPurchaseFailed != null)
			OnPurchaseFailed(errDesc);
	}


	/// <summary>
	/// Ons the verification response.
	/// </summary>
	/// <param name="status">Status.</param>
	public static void OnVerificationResponse(string status) {
		LogMsg("Verification response received: " + status);
	}




	/// <summary>
	/// Ons the init.
	/// </summary>
	/// <param name="state">If set to <c>true</c> state.</param>
	public static void OnInit(bool state) {
		Debug.Log("[DBGID_23] OSStoreManager::OnInit()");
		if(OnInitialization != null)
			OnInitialization(state);
	}
}
