using UnityEngine;
using System.Collections.Generic;


public static class IAPDB
{
    public enum IIDs
    {
        NULL = 0,
        TS_IAP_1 = 100,
        TS_IAP_2 = 101,
        TS_IAP_3 = 102,
        TS_IAP_4 = 103
    }

    public class IAPData
    {
        private string GameCenterSKU;
        private string GooglePlaySKU;

        public IAPData(IIDs iID, int tsCoinsValue, string tsCoinsLabel, string rwPrice, string commonName, string description, string gameCenterSKU, string googlePlaySKU)
        {
            IID            = iID;
            TSCoinsValue   = tsCoinsValue;
            TSCoinsLabel   = tsCoinsLabel;
            RWPrice        = rwPrice;
            CommonName     = commonName;
            Description    = description;
            
            RWPlainPrice   = "NOT_SET";
            CurrencyCode   = "NOT_SET";
            
            GameCenterSKU  = gameCenterSKU;
            GooglePlaySKU  = googlePlaySKU;
        }

        public IIDs IID         { get; protected set; }
        public int TSCoinsValue { get; protected set; }
        public string TSCoinsLabel { get; protected set; }
        public string RWPrice { get; set; }
        public string CommonName { get; protected set; }
        public string Description { get; protected set; }
        public string RWPlainPrice { get; set; }
        public string CurrencyCode { get; set; }
        public string StoreSKU     {
            get
            {
		        #if UNITY_ANDROID
                    return GooglePlaySKU;
            	#elif UNITY_IPHONE
                    return GameCenterSKU;
            	#else
                    return "NO_STORE_SKU_DATA_SET";
            	#endif
            }
        }
    }

    public static readonly Dictionary<IIDs, IAPData> IAPS = new Dictionary<IIDs, IAPData>
    {
		{IIDs.TS_IAP_1,  new IAPData(IIDs.TS_IAP_1,  100000,  "100.000",   "DUMMY_1_AG",  "IAP1",  "Truck Coins Package 1",  "12017",  "14007")},
		{IIDs.TS_IAP_2,  new IAPData(IIDs.TS_IAP_2,  225000,  "225.000",   "DUMMY_2_AG",  "IAP2",  "Truck Coins Package 2",  "12018",  "14008")},
		{IIDs.TS_IAP_3,  new IAPData(IIDs.TS_IAP_3,  575000,  "575.000",   "DUMMY_3_AG",  "IAP3",  "Truck Coins Package 3",  "12019",  "14009")},
		{IIDs.TS_IAP_4,  new IAPData(IIDs.TS_IAP_4,  1250000, "1.250.000", "DUMMY_4_AG",  "IAP4",  "Truck Coins Package 4",  "12020",  "14010")}
    };


    /// <summary>
	/// Gets the IID from an SKU string
	/// </summary>
	/// <returns>The proper <see cref="IIDs"/> for the desired SKU ID for production or IIDs.NULL if the string is unknown</returns>
    public static IAPDB.IIDs ResolveSKUtoIID(string iID)
    {
        Debug.Log("[DBGID_23] IAPDB::GetFromServiceID()");
        foreach (KeyValuePair<IAPDB.IIDs, IAPData> tmp in IAPDB.IAPS)
        {
            Debug.Log("[DBGID_23] IAPDB::GetFromServiceID() -> IID: " + iID + " SKU: " + tmp.Value.StoreSKU);
            if (tmp.Value.StoreSKU.Equals(iID))
            {
                Debug.Log("[DBGID_23] IAPDB::GetFromServiceID() -> ID found");
                return tmp.Key;
            }
        }
        Debug.Log("[DBGID_23] IAPDB::GetFromServiceID() -> Nothing found");
        return IIDs.NULL;
    }
}
