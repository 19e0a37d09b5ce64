/*
 * Holds the player's settings as public fields, with defaults set by field initializers and the
 * constructor. Static shortcuts read the settings object held by DataManager.Instance to supply
 * unit labels, the distance factor, tilt sensitivity and localized currency text. Serialize writes
 * each setting under a fixed string key, storing enums as ints, and Deserialize reads the same
 * keys back with the same types, so the two must change together.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System;
using MiniJSON;

public class SettingData {

	public enum GraphicQuality {Low, Medium, High}
	public GraphicQuality graphicQuality;

	/// <summary>
	/// Because the members have explicit values, Serialize stores 50, 75 or 100 for this setting,
	/// not 0 to 2.
	/// </summary>
	public enum Resolution {Low = 50, Medium = 75, High = 100}
	public Resolution resolution;

	public int resolutionMaxX;
	public int resolutionMaxY;

	public enum SteeringType {Buttons, Slider, Gyroscope}
	public SteeringType steeringType;

    public float volume = 0.7f;
	public float volumeFX = 1.0f;

	public bool useKilometer = true;
	public float tiltSensitivity = 100;

	public bool[] specials = new bool[4];
    
    public bool initialSetupDone {get; set;}
	public bool ConnectToGoogle{ get; set; }

    private NumberFormatInfo numberFormatInfo;
	
	// Save keys
	private const string KEY_VERSION = "version";
	private const string KEY_INITSETUP = "initialSetup";
	private const string KEY_VOLUME = "volume";
	private const string KEY_VOLUMEFX = "volumeFX";
	private const string KEY_GRAPHICS = "graphicsHigh";
	private const string KEY_RESOLUTION = "resolution";
	private const string KEY_RESOLUTION_MAX_X = "resolutionMaxX";
	private const string KEY_RESOLUTION_MAX_Y = "resolutionMaxY";
	private const string KEY_KILOMETER = "kilometer";
	private const string KEY_STEERINGTYPE = "steeringType";
	private const string KEY_GYROSCOPE_SENSITIVITY = "tiltSensitivity";
	private const string KEY_CONNECT_TO_GOOGLE ="c2g";

	/// <summary>
	/// Deserialize later overwrites these defaults. Starting with "en" gives dot decimals and comma
	/// grouping until InitNumberFormatInfo is called with another code.
	/// </summary>
	public SettingData()
    {
		steeringType = SteeringType.Gyroscope;

		graphicQuality = GraphicQuality.High;
		resolution = Resolution.Medium;

		ConnectToGoogle = false;

		//Globalization things
		numberFormatInfo = new NumberFormatInfo();
        InitNumberFormatInfo("en");
	}

	// Text String Shortcuts
	public static bool UseKm  { get { return DataManager.Instance.settings.useKilometer; } }
    public static string SpeedStr  { get { return UseKm ? "km/h" : "mph"; } }
    public static string DistanceStr{ get { return UseKm ? "km" : "miles"; } }
	public static string Cur { get { return SmartLocalization.LanguageManager.Instance.GetTextValue("GameData.Currency"); } }
    public static string CurPerDist { get { return SmartLocalization.LanguageManager.Instance.GetTextValue("GameData.Currency") + "/" + DistanceStr; } }

	public static float DistanceFactor
	{
		// The factor is 1 when kilometres are in use, so kilometre values pass through unchanged;
		// otherwise it is Props.MILES_PER_KM.
		get { return UseKm ? 1 : Props.MILES_PER_KM; }
	}
	
	public static float gyroSensitivity
	{
		get { return DataManager.Instance.settings.tiltSensitivity; } 
		
		set { DataManager.Instance.settings.tiltSensitivity = value; }
	}

    public NumberFormatInfo FormatInfo
    {
        get { return numberFormatInfo;}
        private set { }
    }

    /// <summary>
    /// Only the exact code "en" gets dot decimals. Every other code, including null, gets comma
    /// decimals and dot grouping. If the currency format uses the C specifier, 1234 shows as 1,234
    /// under "en" and 1.234 otherwise, with no symbol and no decimals.
    /// </summary>
    public void InitNumberFormatInfo(string countryCode)
    {        
        if (countryCode == "en") {
            numberFormatInfo.CurrencyDecimalSeparator = ".";
            numberFormatInfo.CurrencyGroupSeparator = ",";
        }
        else
		{
            numberFormatInfo.CurrencyDecimalSeparator = ",";
            numberFormatInfo.CurrencyGroupSeparator = ".";
        }

		numberFormatInfo.CurrencyDecimalDigits = 0;
        numberFormatInfo.CurrencySymbol = String.Empty;
    }

    // ---------- Globalization ----------
    /// <summary>
    /// Builds the currency string.
    /// </summary>
    /// <returns>The currency string.</returns>
    /// <param name="moneyAmount">Formatted currency from Int</param>
    public static string BuildCurrencyString(int moneyAmount)
    {
        // Cur is passed as the format string, so the localized currency text needs a {0}
        // placeholder where the amount is inserted.
        return string.Format(DataManager.Instance.settings.FormatInfo, Cur, moneyAmount);
    }

    /// <summary>
    /// Builds the currency string.
    /// </summary>
    /// <returns>The currency string.</returns>
    /// <param name="moneyAmount">Formatted currency from Float</param>
	public static string BuildCurrencyString(float moneyAmount)
	{
		return string.Format(DataManager.Instance.settings.FormatInfo, Cur, moneyAmount);
	}
	
	// ---------- Save/Load ----------
	public Dictionary<string, object> Serialize()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		
		// The version is saved so Deserialize can compare it with the current one.
		data[KEY_VERSION] = DataManager.version;		
		data[KEY_INITSETUP] = initialSetupDone;			
		data[KEY_STEERINGTYPE] = (int)steeringType;
		
		data[KEY_GRAPHICS] = (int)graphicQuality;
		data[KEY_RESOLUTION] = (int)resolution;
		data[KEY_RESOLUTION_MAX_X] = resolutionMaxX;
		data[KEY_RESOLUTION_MAX_Y] = resolutionMaxY;
		
		data[KEY_VOLUME] = volume;
		data[KEY_VOLUMEFX] = volumeFX;
		data[KEY_KILOMETER] = useKilometer;
		data[KEY_GYROSCOPE_SENSITIVITY] = tiltSensitivity;

		data[KEY_CONNECT_TO_GOOGLE] = ConnectToGoogle;
		
		return data;
	}
	
	public void Deserialize(JSONDict<string, object> data)
	{
		// A mismatch only logs a warning, and loading goes on with the same keys.
		if (data.GetFloat(KEY_VERSION) != DataManager.version)
			Debug.LogWarning("Settings version is out of date!");

		initialSetupDone = data.GetBool(KEY_INITSETUP); 
		// Stored ints are cast back to the enums without a range check, so an unexpected number
		// becomes an unnamed enum value.
		steeringType = (SteeringType)data.GetInt(KEY_STEERINGTYPE);
		
		graphicQuality = (GraphicQuality)data.GetInt(KEY_GRAPHICS);
		resolution = (Resolution)data.GetInt(KEY_RESOLUTION);
		resolutionMaxX = data.GetInt(KEY_RESOLUTION_MAX_X);
		resolutionMaxY = data.GetInt(KEY_RESOLUTION_MAX_Y);
		
		volume = data.GetFloat(KEY_VOLUME);
		volumeFX = data.GetFloat(KEY_VOLUMEFX); 
		
		useKilometer = data.GetBool(KEY_KILOMETER);
		tiltSensitivity = data.GetFloat(KEY_GYROSCOPE_SENSITIVITY);

		ConnectToGoogle = data.GetBool(KEY_CONNECT_TO_GOOGLE);
	}
}
