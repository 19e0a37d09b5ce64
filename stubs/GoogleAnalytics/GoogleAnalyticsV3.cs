// Stand-in for the Google Analytics V3 plugin (GoogleAnalyticsV3 and its hit builders): nothing is sent,
// every hit is kept in GoogleAnalyticsV3.hits and logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
	public List<HitBuilder> hits = new List<HitBuilder>();

	public void StartSession() {
		Debug.Log("GoogleAnalyticsV3: session started");
	}

	public void StopSession() {
		Debug.Log("GoogleAnalyticsV3: session stopped");
	}

	public void LogScreen(AppViewHitBuilder hit) { Log(hit); }
	public void LogEvent(EventHitBuilder hit) { Log(hit); }
	public void LogTiming(TimingHitBuilder hit) { Log(hit); }
	public void LogTransaction(TransactionHitBuilder hit) { Log(hit); }
	public void LogItem(ItemHitBuilder hit) { Log(hit); }

	void Log(HitBuilder hit) {
		hits.Add(hit);
		Debug.Log("GoogleAnalyticsV3: " + hit);
	}
}

// The fields a hit was given, by name.
public abstract class HitBuilder {
	public readonly Dictionary<string, object> fields = new Dictionary<string, object>();

	protected void Set(string name, object value) {
		fields[name] = value;
	}

	public override string ToString() {
		return GetType().Name + " {" + string.Join(", ", fields.Select(f => f.Key + "=" + f.Value)) + "}";
	}
}

public class AppViewHitBuilder : HitBuilder {
	public AppViewHitBuilder SetScreenName(string v) { Set("screenName", v); return this; }
}

public class EventHitBuilder : HitBuilder {
	public EventHitBuilder SetEventCategory(string v) { Set("category", v); return this; }
	public EventHitBuilder SetEventAction(string v) { Set("action", v); return this; }
	public EventHitBuilder SetEventLabel(string v) { Set("label", v); return this; }
	public EventHitBuilder SetEventValue(long v) { Set("value", v); return this; }
}

public class TimingHitBuilder : HitBuilder {
	public TimingHitBuilder SetTimingCategory(string v) { Set("category", v); return this; }
	public TimingHitBuilder SetTimingInterval(long v) { Set("interval", v); return this; }
	public TimingHitBuilder SetTimingName(string v) { Set("name", v); return this; }
	public TimingHitBuilder SetTimingLabel(string v) { Set("label", v); return this; }
}

public class TransactionHitBuilder : HitBuilder {
	public TransactionHitBuilder SetTransactionID(string v) { Set("transactionID", v); return this; }
	public TransactionHitBuilder SetAffiliation(string v) { Set("affiliation", v); return this; }
	public TransactionHitBuilder SetRevenue(double v) { Set("revenue", v); return this; }
	public TransactionHitBuilder SetTax(double v) { Set("tax", v); return this; }
	public TransactionHitBuilder SetShipping(double v) { Set("shipping", v); return this; }
	public TransactionHitBuilder SetCurrencyCode(string v) { Set("currencyCode", v); return this; }
}

public class ItemHitBuilder : HitBuilder {
	public ItemHitBuilder SetTransactionID(string v) { Set("transactionID", v); return this; }
	public ItemHitBuilder SetName(string v) { Set("name", v); return this; }
	public ItemHitBuilder SetSKU(string v) { Set("SKU", v); return this; }
	public ItemHitBuilder SetCategory(string v) { Set("category", v); return this; }
	public ItemHitBuilder SetPrice(double v) { Set("price", v); return this; }
	public ItemHitBuilder SetQuantity(long v) { Set("quantity", v); return this; }
	public ItemHitBuilder SetCurrencyCode(string v) { Set("currencyCode", v); return this; }
}
