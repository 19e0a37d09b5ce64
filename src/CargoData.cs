/*
 * Holds one cargo type read from configuration and answers questions about it during job
 * generation. Create turns a parsed JSON dictionary into the constructor's arguments, and the
 * constructor derives the preview image name from the trailer type. Once built, instances are
 * looked up by ID from the data manager's cargo list, checked against a city, and asked for random
 * pay and experience rolls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using MiniJSON;
using SmartLocalization;

public class CargoData
{
	const string KEY_ID = "id";
	const string KEY_NAME = "name";
	const string KEY_PREVIEW_SPRITE = "preview_sprite";
	const string KEY_TRAILER_TYPE = "trailer_type";
	const string KEY_MIN_LEVEL = "minLevel";
	const string KEY_MIN_SALARY = "minSalary";
	const string KEY_MAX_SALARY = "maxSalary";
	const string KEY_MIN_XP = "minXP";
	const string KEY_MAX_XP = "maxXP";
	const string KEY_AVAILABLE_IN = "availableIn";

	public int ID;
	public string name;
	public string previewSprite;
	public string trailer_type;
	public int minLevel;
	float minSalary;
	float maxSalary;
	float minXP;
	float maxXP;
	int[] availableIn;

	static Dictionary< string, int> arc = null;

	// constructor
	public CargoData(int id, string name, string trailer_type, int minLevel, float minSalary, float maxSalary, float minXP, float maxXP, int[] availableIn)
	{
		ID = id;
		this.name = name;
		this.trailer_type = trailer_type;
		this.minLevel = minLevel;
		this.minSalary = minSalary;
		this.maxSalary = maxSalary;
		this.minXP = minXP;
		this.maxXP = maxXP;
		this.availableIn = availableIn;

		// Unrecognized trailer types fall back to the container preview, so previewSprite is
		// always set; "cooling" maps to "preview_cooler".
		switch(trailer_type)
		{
		case "container":
			previewSprite = "preview_container";
			break;
		case "liquid":
			previewSprite = "preview_liquid";
			break;
		case "liquid_acid":
			previewSprite = "preview_liquid_acid";
			break;
		case "log":
			previewSprite = "preview_log";
			break;
		case "dump":
			previewSprite = "preview_dump";
			break;
		case "cooling":
			previewSprite = "preview_cooler";
			break;
		case "heavy":
			previewSprite = "preview_heavy";
			break;
		case "car":
			previewSprite = "preview_car";
			break;
		default:
			previewSprite = "preview_container";
			break;
		}
	}

	void Start()
	{

	}

	// properties
	public string Name
	{
		get
		{
			// The stored name is only the end of a localization key, so a name of "wood" would
			// look up "GameData.CargoType.wood".
			return LanguageManager.Instance.GetTextValue("GameData.CargoType." + name);
		}
	}

	public bool AvailableIn(CityData city)
	{
		// An empty city list means the cargo is offered in every city.
		if(availableIn.Length == 0)
			return true;
		
		return ArrayUtils.HasElement(ref availableIn, city.ID);
	}

	public float GenerateSalary(bool useConfigSalaryFactor = true, bool perKm = true)
	{
		// Unity's float Range includes both bounds, so min 2 and max 4 give any value from 2 to 4;
		// with a factor of 1.5, a roll of 3 becomes 4.5.
		float salary = UnityEngine.Random.Range(minSalary, maxSalary);

		if(useConfigSalaryFactor)
		{
			salary *= Props.GD_JOB_SALARY_FACTOR;
		}

		return salary;
	}

	public float GenerateXP(bool perKm = true)
	{
		return UnityEngine.Random.Range(minXP, maxXP);
	}

	public string TrailerPrefab
	{
		get
		{
			// Looks up the trailer model by the shared trailer type. If there is no match, it logs
			// an error and returns an empty string, which callers have to handle.
			TrailerData data = TrailerData.GetByType(trailer_type, false);
			if(data != null)
				return data.prefab;

			Debug.LogError("No matching trailer found for: " + trailer_type);
			return string.Empty;
		}
	}

	public static CargoData Get(int id)
	{
		// Searches the loaded cargo list in order and returns null when no entry has this ID.
		return DataManager.Instance.cargo.Find(x => x.ID == id);
	}

	public static CargoData Create(int id, JSONDict<string, object> config)
	{
		List<int> availList = new List<int>();
		List<object> avail = config.Get(KEY_AVAILABLE_IN) as List<object>;
		foreach(object key in avail)
		{
			// MiniJSON returns numbers as long or double, so each city entry is converted to int.
			availList.Add(Convert.ToInt32(key));
		}

		return new CargoData(
			id,
			config.GetStr(KEY_NAME),
			config.GetStr(KEY_TRAILER_TYPE),
			config.GetInt(KEY_MIN_LEVEL),
			config.GetFloat(KEY_MIN_SALARY),
			config.GetFloat(KEY_MAX_SALARY),
			config.GetFloat(KEY_MIN_XP),
			config.GetFloat(KEY_MAX_XP),
			availList.ToArray()
		);
	}

}
