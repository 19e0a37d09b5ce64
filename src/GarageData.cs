/*
 * Holds one garage's id, city and upgrade level, and reads or changes the shared garage list in
 * DataManager.Instance.garages. Static factories append new garages to that list, Sell removes
 * one, and lookups search it by id or by city. Build and worth prices scale with the list's
 * current count, so they change as garages are added or sold. Create and Serialize use the same
 * three keys, so a serialized garage can be rebuilt with its saved level.
 */
using MiniJSON;
using System;
using System.Collections.Generic;

public class GarageData
{
  private const string KEY_ID = "id";
  private const string KEY_CITY = "cityId";
  private const string KEY_LEVEL = "level";

  public int ID;
  public CityData city;

	/// <summary>
	/// Starts at 1, Upgrade raises it by one up to maxLevel, and Create overwrites it with the
	/// saved value.
	/// </summary>
	private int currentLevel = 1;
	public readonly int maxLevel = 3;

  public GarageData(int id, CityData city)
  {
    this.ID = id;
    this.city = city;
	}

  /// <summary>
  /// Base cost times the number of garages already owned: with two garages this is twice the base,
  /// and with an empty list it is 0.
  /// </summary>
  public static int BuildCost  
  { 
    get { return Props.GD_GARAGE_BUILD_COST * DataManager.Instance.garages.Count;  }
  }
	
  public int level 
  { 
    get { return currentLevel; }
  }

  public int moveCost
  {
    get { return 200; }
  }
 
  /// <summary>
  /// Calculates a worth amount by taking up the prices of the upgrades an building the garage.
  /// The Headquarter is excluded.
  /// </summary>
  public int WorthAmount
  {
    get
    {
      // Calc price for slots (only upgrades)
      float worth = 0f;

      // Sums only the upgrades already bought, entries 1 to currentLevel - 1: at level 3 it adds
      // entries 1 and 2, and at level 1 it adds nothing.
      for (int angel = 1; angel < currentLevel; angel++)
      {
        worth += Props.GD_GARAGE_UPGRADE_COSTS[angel];
      }
      
      int driverWorth = 0;
      foreach (DriverData driver in drivers)  driverWorth += driver.HireCost;

      // Add default house build cost. Remove default build cost of house, so headquarter isn't included.
      return (int)(worth + Props.GD_GARAGE_BUILD_COST * DataManager.Instance.garages.Count - Props.GD_GARAGE_BUILD_COST + driverWorth);
    }
  }

  public int MoveAmount
  {
    get { return Props.GD_GARAGE_MOVE_COST; }
  }

  public int SellAmount
  {
    get { return (int)(WorthAmount * Props.GD_GARAGE_SELL_FACTOR); }
  }

  public List<DriverData> drivers
  {
    get { return DriverData.GetDriverInGarage(this); }
  }

  public bool Upgrade()
  {
    // The price is indexed by the level before the increment, so level 1 pays entry 1 and becomes
    // level 2. At maxLevel it returns false without charging.
    if (currentLevel < maxLevel && PlayerData.HasMoney(Props.GD_GARAGE_UPGRADE_COSTS[currentLevel]))
    {
      PlayerData.TakeMoney(Props.GD_GARAGE_UPGRADE_COSTS[currentLevel], 
        PlayerData.SPEND_TYPE.BUY_SLOT, PlayerData.WeeklyBillTransaction.OTHER_EXPENCES);
      currentLevel++;
      return true;
    }
    else
    {
      return false;
    }
  }

  public void Sell()
  {
    // SellAmount is computed before Remove, so the garage count used inside WorthAmount still
    // includes this garage.
    PlayerData.AddMoney(SellAmount, PlayerData.EARN_TYPE.SELLING_GARAGE, PlayerData.WeeklyBillTransaction.UNDEFINED);
    DataManager.Instance.garages.Remove(this);
  }

  public static void BuildHeadquarter(CityData city)
  {
    AnalyticsIntegration.PushEvent("Game Flow", "Headquarter", city.name, 0);
    GarageData newGarage = new GarageData(GetNextId(), city);
    DataManager.Instance.garages.Add(newGarage);
    DataManager.Instance.playerData.headquarter = newGarage;
    DataManager.Instance.playerData.currentCity = city;
  }

  public static GarageData BuildGarage(CityData city)
  {
    GarageData newGarage = new GarageData(GetNextId(), city);
    DataManager.Instance.garages.Add(newGarage);
    DataManager.Instance.achievements.CheckGarages();
    return newGarage;
  }

  public static GarageData Get(int id)
  {
    return DataManager.Instance.garages.Find(x => x.ID == id);
  }

  public static GarageData GetByCityData(CityData cityData)
  {
    return DataManager.Instance.garages.Find(x => x.city.Equals(cityData));
  }

  public static int GetNextId()
  {
    // Returns the highest existing ID plus one, so sold garages' IDs below the maximum are not
    // reused. An empty list gives 0.
    int nextId = 0;
    foreach (GarageData garage in DataManager.Instance.garages)
    {
      if (garage.ID >= nextId) nextId = garage.ID + 1;
    }
    return nextId;
  }

  public static GarageData GetHeadquarter()
  {
    return DataManager.Instance.playerData.headquarter;
  }

  public static GarageData Create(JSONDict<string, object> data)
  {
    int cityId = data.GetInt(KEY_CITY);
    // The object initializer runs after the constructor and replaces the default level 1 with the
    // saved level.
    return new GarageData(data.GetInt(KEY_ID), CityData.Get(cityId))
    {
      currentLevel = data.GetInt(KEY_LEVEL)
    };
  }

  public Dictionary<string, object> Serialize()
  {
    Dictionary<string, object> serData = new Dictionary<string, object>();
    serData[KEY_ID] = ID;
    serData[KEY_LEVEL] = currentLevel;
    serData[KEY_CITY] = city.ID;
    return serData;
  }
}
