/*
 * Wraps a Google Analytics V3 object in static state so any code can send screen, event, timing,
 * transaction and item hits without a reference to the component. Awake stores the inspector
 * object in the static handle. Start keeps analytics on only for Android and iOS with a non-null
 * handle, and opens the session there. Pause, resume and quit stop or restart the session. Every
 * Push method checks enabled and handle first, so calls before Awake, or on other platforms, send
 * nothing.
 */
using UnityEngine;

public class AnalyticsIntegration : MonoBehaviour 
{
	// external reference to the GAv3 object in the inspector
	public GoogleAnalyticsV3 GAv3;

	// internal reference to the GAv3 object
	static GoogleAnalyticsV3 handle = null;

	// switch to disable / enable analytics
	static bool enabled = false;

	/// <summary>
	/// The static fields are shared by all instances, so the last instance to wake sets the handle.
	/// </summary>
	void Awake() 
	{
		// Clears state left by an earlier instance or scene before the new object is taken in.
		handle = null;
		enabled = false;

		// enabled !bool!
		enabled = true;
		
		// set the handle for the GoogleAnalytics object
		handle = GAv3;
	}

	/// <summary>
	/// This runs after every Awake, so a handle left unassigned in the inspector turns analytics
	/// off here for good.
	/// </summary>
	void Start()
	{
		// debug
		if (!DebugHelper.IsDistributionBuild) 
			Debug.Log ("[DBGID_42] AnalyticsIntegration::Start()");
	
		// android || ios
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			// disable analytics if GAv3 is null
			if (handle == null) 
				enabled = false;
		
			// start session if GAv3 is not null and enabled is true
			if (enabled && handle != null) 
			{
				// debug
				if (!DebugHelper.IsDistributionBuild) 
					Debug.Log ("[DBGID_42] AnalyticsIntegration::Start() -> Initialized. Google will now suck your data!");

				handle.StartSession();
			}
		} 
		// other platforms => disable analytics prevent further function calls
		else 
		{
			// debug
			if (!DebugHelper.IsDistributionBuild) 
				Debug.Log ("[DBGID_42] AnalyticsIntegration::Start() -> Wrong platform. Analytics skipped!");

			// Clearing both fields makes each later Push call and lifecycle hook a no-op on
			// desktop and in the editor.
			handle = null;
			enabled = false;
		}
	}

	void OnApplicationQuit() 
	{
		// stop session
		if (enabled && handle != null) 
		{
			// debug
			if (!DebugHelper.IsDistributionBuild) 
				Debug.Log ("[DBGID_42] AnalyticsIntegration::OnApplicationQuit() -> Analytics session stopped");

			handle.StopSession ();
		}
	}

	/// <summary>
	/// A pause ends the session and a resume starts a new one, so time spent in the background is
	/// not counted.
	/// </summary>
	void OnApplicationPause(bool isPause) 
	{
		// stop session
		if (enabled && handle != null) 
		{
			if (isPause == true) 
			{
				// debug
				if (!DebugHelper.IsDistributionBuild) 
					Debug.Log ("[DBGID_42] AnalyticsIntegration::OnApplicationPause() -> Analytics session stopped");

				handle.StopSession ();
			} 
			else 
			{
				// debug
				if (!DebugHelper.IsDistributionBuild) 
					Debug.Log ("[DBGID_42] AnalyticsIntegration::OnApplicationPause() -> Analytics session resumed");

				handle.StartSession ();
			}
		}
	}

	// ** screen << 
	public static void PushScreen (string screenName) 
	{
		// debug
		if (!DebugHelper.IsDistributionBuild) 
			Debug.Log ("[DBGID_42] AnalyticsIntegration::PushScreen()");
		
		// send screen hit
		if (enabled && handle != null)
			handle.LogScreen (new AppViewHitBuilder().SetScreenName(screenName));
	}

	// ** push event
	public static void PushEvent (string category, string action) 
	{
		// debug
		if (!DebugHelper.IsDistributionBuild) 
			Debug.Log ("[DBGID_42] AnalyticsIntegration::PushEvent()");
		
		// send event hit
		if (enabled && handle != null)
			handle.LogEvent(new EventHitBuilder().SetEventCategory(category).SetEventAction(action));
	}

	/// <summary>
	/// The value defaults to 0 when only a label is given.
	/// </summary>
	public static void PushEvent (string category, string action, string label, int value = 0) 
	{
		// debug
		if (!DebugHelper.IsDistributionBuild) 
			Debug.Log ("[DBGID_42] AnalyticsIntegration::PushEvent()");
		
		// send event hit
		if (enabled && handle != null)
			handle.LogEvent(new EventHitBuilder().SetEventCategory(category).SetEventAction(action).SetEventLabel(label).SetEventValue(value));
	}

	// ** push time
	public static void PushTime (string category) 
	{
		// debug
		if (!DebugHelper.IsDistributionBuild) 
			Debug.Log ("[DBGID_42] AnalyticsIntegration::PushTime()");
		
		// send time hit
		if (enabled && handle != null)
			handle.LogTiming(new TimingHitBuilder().SetTimingCategory(category));
	}

	/// <summary>
	/// The interval is passed through unchanged, so its unit is whatever the caller measured.
	/// </summary>
	public static void PushTime (string category, long interval, string name, string label) 
	{
		// debug
		if (!DebugHelper.IsDistributionBuild) 
			Debug.Log ("[DBGID_42] AnalyticsIntegration::PushTime()");
		
		// send time hit
		if (enabled && handle != null)
			handle.LogTiming(new TimingHitBuilder().SetTimingCategory(category).SetTimingInterval(interval).SetTimingName(name).SetTimingLabel(label));
	}

	// ** push transaction
	public static void PushTransaction (string transactionID, string affilation) 
	{
		// debug
		if (!DebugHelper.IsDistributionBuild) 
			Debug.Log ("[DBGID_42] AnalyticsIntegration::PushTransaction()");

		// send transaction hit
		if (enabled && handle != null)
			handle.LogTransaction(new TransactionHitBuilder().SetTransactionID(transactionID).SetAffiliation(affilation));
	}

	/// <summary>
	/// The revenue, tax and shipping floats and the currency code go out in a single transaction
	/// hit.
	/// </summary>
	public static void PushTransaction (string transactionID, string affilation, float revenue, float tax, float shipping, string curCode) 
	{
		// debug
		if (!DebugHelper.IsDistributionBuild) 
			Debug.Log ("[DBGID_42] AnalyticsIntegration::PushTransaction()");
		
		// send transaction hit
		if (enabled && handle != null)
			handle.LogTransaction(new TransactionHitBuilder().SetTransactionID(transactionID).SetAffiliation(affilation).SetRevenue(revenue).SetTax(tax).SetShipping(shipping).SetCurrencyCode(curCode));
	}

	public static void PushItem (string transactionID, string name, string SKU)
	{
		// debug
		if (!DebugHelper.IsDistributionBuild) 
			Debug.Log ("[DBGID_42] AnalyticsIntegration::PushItem()");
		
		// send item hit
		if (enabled && handle != null)
			handle.LogItem(new ItemHitBuilder().SetTransactionID(transactionID).SetName(name).SetSKU(SKU));
	}

	/// <summary>
	/// Items link to their transaction only through the shared transactionID string.
	/// </summary>
	public static void PushItem (string transactionID, string name, string SKU, string category, float price, int quantity, string curCode)
	{
		// debug
		if (!DebugHelper.IsDistributionBuild) 
			Debug.Log ("[DBGID_42] AnalyticsIntegration::PushItem()");
		
		// send item hit
		if (enabled && handle != null)
			handle.LogItem(new ItemHitBuilder().SetTransactionID(transactionID).SetName(name).SetSKU(SKU).SetCategory(category).SetPrice(price).SetQuantity(quantity).SetCurrencyCode(curCode));
	}

	// ** resolution
	public static string ResolveNiceTime (long sec) 
	{
		// outcome parameter
		string outcome = string.Empty;

		// resolve nice time
		if (sec <= 900) 
		{
			// Seconds fall into buckets whose upper edge is included, so 900 gives "< 15 Minutes"
			// and 2000 gives "30 - 60 Minutes". Negative values also land here.
			outcome = "< 15 Minutes";
		}
		else if (sec > 900 && sec <= 1800) 
		{
			outcome = "15 - 30 Minutes";
		} 
		else if (sec > 1800 && sec <= 3600)
		{
			outcome = "30 - 60 Minutes";
		}
		else if (sec > 3600 && sec <= 7200) 
		{
			outcome = "60 - 120 Minutes";
		}
		else if (sec > 7200 && sec <= 10800) 
		{
			outcome = "120 - 180 Minutes";
		} 
		else if (sec > 10800 && sec <= 14400)
		{
			outcome = "180 - 240 Minutes";
		}
		else if (sec > 14400 && sec <= 18000) 
		{
			outcome = "240 - 300 Minutes";
		} 
		else if (sec > 18000 && sec <= 25200)
		{
			outcome = "300 - 420 Minutes";
		}
		else if (sec > 25200 && sec <= 32400) 
		{
			outcome = "420 - 540 Minutes";
		}
		else if (sec > 32400 && sec <= 39600) 
		{
			outcome = "540 - 660 Minutes";
		}
		else if (sec > 39600 && sec <= 54000)
		{
			outcome = "660 - 900 Minutes";
		} 
		else if (sec > 54000 && sec <= 72000) 
		{
			outcome = "900 - 1200 Minutes";
		}
		else 
		{
			// Any duration over 72000 seconds (20 hours) lands here.
			outcome = "> 1200 Minutes";
		}
		
		return outcome;
	}

	/// <summary>
	/// Buckets are 50 km wide with the upper edge included, so 50 gives "&lt; 50 Kilometers" and
	/// 120 gives "100 - 150 Kilometers".
	/// </summary>
	public static string ResolveNiceDistance (float dist) 
	{
		// outcome parameter
		string outcome = string.Empty;

		// resolve nice distance
		if (dist <= 50) 
		{
			outcome = "< 50 Kilometers";
		}
		else if (dist > 50 && dist <= 100) 
		{
			outcome = "50 - 100 Kilometers";
		} 
		else if (dist > 100 && dist <= 150)
		{
			outcome = "100 - 150 Kilometers";
		}
		else if (dist > 150 && dist <= 200) 
		{
			outcome = "150 - 200 Kilometers";
		} 
		else if (dist > 200 && dist <= 250)
		{
			outcome = "200 - 250 Kilometers";
		}
		else if (dist > 250 && dist <= 300) 
		{
			outcome = "250 - 300 Kilometers";
		}
		else if (dist > 300 && dist <= 350) 
		{
			outcome = "300 - 350 Kilometers";
		}
		else if (dist > 350 && dist <= 400)
		{
			outcome = "350 - 400 Kilometers";
		}
		else if (dist > 400 && dist <= 450) 
		{
			outcome = "400 - 450 Kilometers";
		} 
		else if (dist > 450 && dist <= 500)
		{
			outcome = "450 - 500 Kilometers";
		}
		else if (dist > 500 && dist <= 550) 
		{
			outcome = "500 - 550 Kilometers";
		}
		else if (dist > 550 && dist <= 600) 
		{
			outcome = "550 - 600 Kilometers";
		}
		else if (dist > 600 && dist <= 650)
		{
			outcome = "600 - 650 Kilometers";
		} 
		else if (dist > 650 && dist <= 700) 
		{
			outcome = "650 - 700 Kilometers";
		} 
		else if (dist > 700 && dist <= 750)
		{
			outcome = "700 - 750 Kilometers";
		}
		else 
		{
			// A NaN distance fails every comparison above and also ends up here.
			outcome = "> 750 Kilometers";
		}
		
		return outcome;
	}
}
