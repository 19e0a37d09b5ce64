/*
 * Charges the player for traffic offences. A fixed table gives each fine kind a localized message
 * key and a cost. TriggerFine looks up the entry and puts the message on a TimedTextStack, with
 * the currency string for the cost in place of "{0}". It then takes the cost from the player's
 * money as other expenses and sends an analytics event. Instance finds the scene's component the
 * first time it is read and keeps it.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

[RequireComponent(typeof(TimedTextStack))]
public class FineController : MonoBehaviour
{

	private static FineController _mFineController;


	/// <summary>
	/// CARGODAMAGED costs 0, so its message gets the currency string for 0 and TakeMoney is called
	/// with 0.
	/// </summary>
	private readonly Dictionary<FINE_TYPE, FineData> FINE_DB = new Dictionary<FINE_TYPE, FineData>
	{
		{ FINE_TYPE.RED_TRAFFIC, new FineData(FINE_TYPE.RED_TRAFFIC, "FineMessage.RedTraffic", Props.GD_FINE_REDTRAFFIC) },
		{ FINE_TYPE.TOO_FAST, new FineData(FINE_TYPE.TOO_FAST, "FineMessage.SpeedLimit", Props.GD_FINE_SPEEDLIMIT) },
		{ FINE_TYPE.CRASH, new FineData(FINE_TYPE.CRASH, "FineMessage.Crash", Props.GD_FINE_CRASH) },
		{ FINE_TYPE.CARGODAMAGED, new FineData(FINE_TYPE.CARGODAMAGED, "FineMessage.CargoDamaged", 0) }
	};

	public enum FINE_TYPE
	{
		UNDEF = 0,
		RED_TRAFFIC,
		TOO_FAST,
		CRASH,
		CARGODAMAGED
	}

	public class FineData
	{
		public FineData(FINE_TYPE _type, string _msg, int _cost)
		{
			FineType = _type;
			Message = _msg;
			Cost = _cost;
		}

		public FINE_TYPE FineType { get; private set; }
		public string Message { get; private set; }
		public int Cost { get; private set; }
	}

	private TimedTextStack mTextStack;

	public static FineController Instance { 
		get {
			// If no FineController exists in the scene, the field stays null and the search runs
			// again on the next read.
			if (_mFineController == null)
			{
				_mFineController = FindObjectOfType<FineController>();
			}
			return _mFineController;
		} 
	}

	void Awake()
	{
		mTextStack = GameObject.FindObjectOfType<TimedTextStack>();
	}

	public void TriggerFine(FINE_TYPE _fineType)
	{
		FineData data;
		// UNDEF has no entry, so it goes to the error branch and no money is taken.
		if (FINE_DB.TryGetValue(_fineType, out data))
		{
			//Texts
			string text = LanguageManager.Instance.GetTextValue(data.Message).Replace("{0}", SettingData.BuildCurrencyString(data.Cost));
			mTextStack.AddText(text);

			//Transaction
			PlayerData.TakeMoney(data.Cost, PlayerData.SPEND_TYPE.NULL, PlayerData.WeeklyBillTransaction.OTHER_EXPENCES);

			//Analytics
			AnalyticsIntegration.PushEvent("Game Flow", "Fines", _fineType.ToString(), 0);
			
		}
		else
		{
			Debug.LogError("Fine type: " + _fineType + " not defined in database!");
		}
	}

	public void ShowMessage(string msg)
	{
		// The guard lets messages be dropped quietly if no TimedTextStack was found in Awake.
		if (mTextStack != null)
			mTextStack.AddText(msg);
	}
}
