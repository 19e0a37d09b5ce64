/*
 * Holds one player profile and the static operations that change the shared profile at
 * DataManager.Instance.playerData, not the instance they are called on. Money, experience, job
 * counters, tutorial steps and truck placement all go through those statics. Money and experience
 * changes then refresh the driving-mode status display and report to achievements. Weekly bill
 * totals are built up by TakeMoney and reset by InitBill, and the bill clock is based on
 * Time.realtimeSinceStartup. Serialize and Deserialize flatten the profile into a string-keyed
 * dictionary and rebuild it, so both must keep using the same keys.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyRoads3Dv3;
using MiniJSON;

/// <summary>
/// Plain data class; the static helpers below always act on DataManager.Instance.playerData, so one
/// instance is the live profile.
/// </summary>
[SerializeField]
public class PlayerData
{
	// Data
	// General
	public const string KEY_NAME = "name";
	/// <summary>
	/// These strings are the keys in saved data, so changing one means older saves lose that value
	/// on load.
	/// </summary>
	private const string KEY_COMPANY = "company";
	private const string KEY_LEVEL = "level";
	private const string KEY_EXPERIENCE = "experience";
	private const string KEY_MONEY = "money";
	private const string NEWJOB_COOLDOWN = "newJobCooldown";
	private const string LAST_NEWJOB_COOLDOWN = "lastNewJobCooldown";
	private const string LAST_CAM_MODE = "lastCamMode";
	private const string RATE_US_LAST = "rateUsT";
	private const string RATE_US_VERSION = "rateUsV";
	private const string KEY_BREAKEVEN_IAP = "beIAP";
	private const string KEY_BREAKEVEN_IAP_PLUS = "beIAPplus";
	private const string KEY_BREAKEVEN_TC = "beTC";
	private const string KEY_PROFILE_CREATED = "bornAt";
	private const string KEY_DROVE = "drove";
	private const string KEY_USEDTRUCKS = "usedTrucks";
	private const string KEY_TUTORIALSTATE = "tutorialState";
    // Headquarter
    private const string KEY_HEADQUARTER = "headquarterID";
	private const string KEY_CURRENT_CITY = "cityID";
	private const string KEY_IN_GARAGE = "inGarage"; //might be same as current city only, truck is in garage right now
	private const string KEY_CURRENT_JOB = "currentJob";
	private const string KEY_POS_X = "posX";
	private const string KEY_POS_Y = "posY";
	private const string KEY_POS_Z = "posZ";
	private const string KEY_ROT_Y = "rotY";
	private const string KEY_ROADPOS_ROAD = "posRoad";
	private const string KEY_ROADPOS_TPOS = "posTPosition";
	private const string KEY_ROADPOS_LANE = "posLane";	
	// Weekly Bill
	private const string KEY_WB_LASTBILL = "wb_billingTime";
	private const string KEY_WB_LASTBALANCE = "wb_lastBalance"; // record player balance after bill was made
	private const string KEY_WB_GARAGECOST = "wb_garageCost";
	private const string KEY_WB_DRIVERLOAN = "wb_driverLoan";
	private const string KEY_WB_OTHEREXPENCES = "wb_otherExpences";
	private const string KEY_WB_PAYMENTS = "wb_payments";
	private const string KEY_WB_DRIVEREARNINGS = "wb_driverEarnings";
	private const string KEY_WB_OTHERINCOME = "wb_otherIncome";
	// Miscs
	private const string KEY_SELECTED_TRUCK = "selectedTruckID";
	private const string KEY_TRAILER_ATTACHED = "isAttached";
	private const string KEY_ACCMETER_CUR_JOB_XP = "curJobGainesAccidentXP";

	public string name;
	public string company;
	public int level;
	public int experience;
	/// <summary>
	/// Copies of level and experience, set only in the constructor and in Deserialize;
	/// AddExperience does not update them.
	/// </summary>
	public int statusLevel;
	public int statusExperience;
	public int money;
    /// <summary>
    /// Seconds since 1970-01-01 by UnbiasedTime, set once at construction and restored on load.
    /// </summary>
    public int dateCreated{ get; set; }
    public int newJobCoolDown{ get; set; }
    public int lastNewJobCoolDown{ get; set; }
	public int lastCamMode{ get; set; }
	public int rateUsLast{ get; set; }
	public float rateUsVersion{ get; set; }

	public bool firstIAP;
	public bool secondIAP;
	public bool firstTC;
	public enum TutorialState{TUTORIAL, HEADQUARTER, PROFILE, COMPLETE}
	public List<int> usedTrucksList;
	private float drivenKilometers;
	/// <summary>
	/// The setter adds a thousandth of the given value instead of replacing it, so assigning 1500
	/// adds 1.5 to the total.
	/// </summary>
	public float DrivenKilometers
	{
		get	{ return drivenKilometers; }
		set	{ drivenKilometers += value*0.001f;	}
	}


	/// <summary>
	/// Backing field for curJobGainedAccMeterXp, saved under its own key.
	/// </summary>
	private int gaineAccidentXpJob;

	public TruckData selectedTruck;
	public TutorialState tutorialState;
	public GarageData headquarter;
	/// <summary>
	/// Road index, position along the road and lane, each saved under a separate key.
	/// </summary>
	public PlayerTruck.TruckPosObj truckRoadPos;
	public float truckRotation;
	public CityData currentCity;
	public bool isInGarage;
	public bool isAttached;
	public JobData currentJob;
	/// <summary>
	/// World position of the truck; ResetToHQ and TeleportTruck overwrite it.
	/// </summary>
	public Vector3 truckPosition = Vector3.zero;

	
	
	// Constructor
	public PlayerData() {
		// Player default data
		name = "Player";
		money = 0;
		level = statusLevel = 1;
		experience = statusExperience = 0;

		tutorialState = TutorialState.TUTORIAL;
		
		// A zeroed bill has lastBillTime 0, so CheckForBill turns true once the interval has
		// passed since startup.
		weeklyBill = new WeeklyBill();

		drivenKilometers = 0;
		usedTrucksList = new List<int>();
		// Serialize reads selectedTruck.ID without a null check, so a truck must always be
		// selected.
		selectedTruck = TruckData.Get(0);
		
		firstIAP = false;
		secondIAP = false;
		firstTC = false;

		dateCreated = (int)(UnbiasedTime.Instance.Now().Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds;
		rateUsLast = 0;
		rateUsVersion = -1f; //impossible version
	}

	/**
	 * money operations
	 */
	public enum EARN_TYPE{NULL, DRIVER_JOB, PLAYER_JOB, IAP, SELLING_GARAGE}
	/// <summary>
	/// Names are sent to analytics through ToString, and NULL means no analytics event is pushed.
	/// </summary>
	public enum SPEND_TYPE{NULL, TRUCK, TRAILER, BUILD_GARAGE, REPAIR_ACCIDENT, CANCEL_ACCIDENT, HIRE_DRIVER, GENERATE_JOBS, STREET_TOW, TRAILER_TOW, COMPANY_TOW, JOB_CANCELED, BUY_SLOT}
	/// <summary>
	/// The value 0 is UNDEFINED, which is the default for the trans parameters below.
	/// </summary>
	public enum WeeklyBillTransaction{UNDEFINED, GARAGE_COSTS, DRIVER_LOAN, OTHER_EXPENCES, IAP}

	/// <summary>
	/// Check for money amount in player account.
	/// </summary>
	/// <param name="amount"></param>
	/// <returns></returns>
	public static bool HasMoney (int amount) {
		// Reads the shared profile, so an amount equal to the balance counts as affordable.
		if(DataManager.Instance.playerData.money >= amount) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Gives money to player.
	/// </summary>
	/// <param name="amount">Amount.</param>
	/// <param name="earnType">Earn type.</param>
	/// <param name="trans">Trans.</param>
	public static void AddMoney (int amount, PlayerData.EARN_TYPE earnType, PlayerData.WeeklyBillTransaction trans = 0) {
		// Adds amount to the balance without a lower bound and reports it to achievements before
		// analytics.
		DataManager.Instance.playerData.money += amount;
		UpdateDrivingModeStatusInfo();
		
		// Check achievement
		DataManager.Instance.achievements.CheckMoneyEarned(amount);

		// NULL earnings change the balance but push no analytics events.
		if (earnType != EARN_TYPE.NULL) {
			AnalyticsIntegration.PushEvent ("Transaction Flow", "Overall Truck Coins Earnings", earnType.ToString (), 0);
			AnalyticsIntegration.PushEvent ("Transaction Flow", "Overall Received Truck Coins Amount", earnType.ToString (), amount);
		}
	}

	/// <summary>
	/// Takes money from player.
	/// </summary>
	/// <param name="amount">Amount.</param>
	/// <param name="spendType">Spend type.</param>
	/// <param name="trans">Trans.</param>
	public static bool TakeMoney (int amount, PlayerData.SPEND_TYPE spendType, PlayerData.WeeklyBillTransaction trans = 0) {

		// The first spend with a real type sets firstTC, so this block runs once per profile and
		// is saved with it.
		if ((DataManager.Instance.playerData.firstTC == false) && (spendType != SPEND_TYPE.NULL)) {
			Debug.LogWarning("*** First Time TC Spend Submit");
			DataManager.Instance.playerData.firstTC = true;
			// Profile age in seconds: current epoch seconds minus dateCreated.
			long seconds = (int)(UnbiasedTime.Instance.Now().Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds - DataManager.Instance.playerData.dateCreated;
			AnalyticsIntegration.PushEvent ("Transaction Flow", "First Truck Coins Spend Time", AnalyticsIntegration.ResolveNiceTime (seconds), 0);
			AnalyticsIntegration.PushEvent ("Transaction Flow", "First Truck Coins Spend Type", spendType.ToString (), 0);
		}

		if (spendType != SPEND_TYPE.NULL) {
			AnalyticsIntegration.PushEvent ("Transaction Flow", "Overall Truck Coins Investments", spendType.ToString (), 0);
			AnalyticsIntegration.PushEvent ("Transaction Flow", "Overall Issued Truck Coins Amount", spendType.ToString (), amount);
		}

		int balance1 = DataManager.Instance.playerData.money;
		// The amount is taken from money and the result is clamped to zero. For example, a balance
		// of 30 less 50 becomes 0.
		DataManager.Instance.playerData.money -= amount;
		DataManager.Instance.playerData.money = Mathf.Max(DataManager.Instance.playerData.money, 0);
		int balance2 = balance1 - DataManager.Instance.playerData.money;

		// Add transaction to Weekly bill
		PlayerData pData = DataManager.Instance.playerData;
		// The same amount is also added to the matching weekly bill total. UNDEFINED and IAP only
		// log a warning.
		switch(trans) {
		case WeeklyBillTransaction.GARAGE_COSTS:
			pData.weeklyBill.garageCost += amount;
			break;
		case WeeklyBillTransaction.OTHER_EXPENCES:
			pData.weeklyBill.otherExpences += amount;
			break;
		case WeeklyBillTransaction.DRIVER_LOAN:
			pData.weeklyBill.driverLoan += amount;
			break;
		default:
			Debug.LogWarning("Undefined Transaction type!");
			break;
		}

		UpdateDrivingModeStatusInfo();

		// Check achievement
		DataManager.Instance.achievements.CheckMoneySpend(balance2);

		// Always reports success, even when the balance was clamped.
		return true;
	}

	public static void UpdateDrivingModeStatusInfo () {
		// Update driving mode money info if currently started game
		if(GameManager.Instance.gameplayScreen != null) {
			GameManager.Instance.gameplayScreen.UpdateStatusInfo();
		}
	}

	// Experience operations
	/// <summary>
	/// Add specific experience points. Gives player new level if needed.
	/// </summary>
	/// <param name="xp"></param>
	public static void AddExperience (int xp) {
		// Experience is kept as progress within the current level, not as a lifetime total.
		DataManager.Instance.playerData.experience += xp;

		// Each pass pays the current level's threshold and raises the level. With thresholds of
		// 100 then 200, adding 350 at level 1 and 0 experience gives level 2 with 250, then level
		// 3 with 50. The loop stops at level GD_LEVELUP_XP.Length, and experience keeps growing
		// past that.
		while((DataManager.Instance.playerData.experience >= Props.GD_LEVELUP_XP[DataManager.Instance.playerData.level-1])&&(DataManager.Instance.playerData.level < Props.GD_LEVELUP_XP.Length)) {
			DataManager.Instance.playerData.experience -= Props.GD_LEVELUP_XP[DataManager.Instance.playerData.level-1];
			DataManager.Instance.playerData.level++;
		}

		UpdateDrivingModeStatusInfo();
		
		// Check achievement
		DataManager.Instance.achievements.CheckLevel(DataManager.Instance.playerData.level);
	}
	
	public int CalculateTotalExperience (int lvl, int xp) {
		int total = 0;
		// Adds the thresholds of all levels below lvl, then xp. At lvl 1 the result is just xp,
		// and at lvl 3 it is the first two thresholds plus xp.
		for(int i=0; i<(lvl-1); i++) {
			total += Props.GD_LEVELUP_XP[i];
		}
		total += xp;
		return total;
	}
	
	public static void PassedTrafficSign () {
		// The counters change only while a job is active; without a job the call does nothing.
		if (DataManager.Instance.playerData.currentJob != null) {
			DataManager.Instance.playerData.currentJob.trafficRulesTotal += 1;
		}
	}
	
	public static void PassedTrafficSignOk () {
		if (DataManager.Instance.playerData.currentJob != null) {
			DataManager.Instance.playerData.currentJob.trafficRulesOk += 1;
		}
	}
	
	/// <summary>
	/// Experience gained from the accident meter during the current job.
	/// </summary>
	public int curJobGainedAccMeterXp {
		get {
			return gaineAccidentXpJob;
		}
		set {
			gaineAccidentXpJob = value;
		}
	}
	
	public static void ClearAccMeterGainedXp () {
		// Saves right away so the cleared value is stored.
		DataManager.Instance.playerData.curJobGainedAccMeterXp = 0;
		DataManager.Instance.SaveCurrentGame(false);
	}
	
	/// <summary>
	/// Weekly bill data.
	/// </summary>
	public WeeklyBill weeklyBill;
	/// <summary>
	/// A value type held in a field, so the += updates in TakeMoney write into the stored bill.
	/// Through a property they would change a copy.
	/// </summary>
	public struct WeeklyBill {
		public int balanceLastWeek;
		public int currentBalance;
		public int garageCost;
		public int driverLoan;
		public int otherExpences;
		public int payments;
		public int driverEarnings;
		public int otherIncome;
		public float lastBillTime;
	}
	
	/// <summary>
	/// Check for bill need
	/// </summary>
	/// <returns></returns>
	public static bool CheckForBill () {
		PlayerData pData = DataManager.Instance.playerData;
		// True once more than GD_WEEKLYBILL_INTERVAL seconds have passed since lastBillTime on the
		// realtime clock.
		if (Time.realtimeSinceStartup > (pData.weeklyBill.lastBillTime + Props.GD_WEEKLYBILL_INTERVAL)) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Inits bill.
	/// </summary>
	public static void InitBill () {
		PlayerData pData = DataManager.Instance.playerData;
		// clear week bill data
		pData.weeklyBill = new WeeklyBill();
		pData.weeklyBill.lastBillTime = Time.realtimeSinceStartup;
		pData.weeklyBill.balanceLastWeek = pData.money;
	}

	/// <summary>
	/// Calculates the bill.
	/// </summary>
	/// <returns>The bill.</returns>
	public static WeeklyBill CalculateBill () {
		PlayerData pData = DataManager.Instance.playerData;
		int driverLoan = DriverData.GetHiredDrivers().Count * Props.GD_WEEKLYBILL_DRIVERLOAN;
		int garagecost = DataManager.Instance.garages.Count * Props.GD_WEEKLYBILL_GARAGECOST;
		int playerBalance = pData.money;
		if(pData.money != playerBalance) {
			Debug.LogWarning("Inconsistent Weekly Bill Data! Check for undefined money transactions!");
		}
		// The returned struct is a copy, so changes made by the caller do not reach the profile.
		pData.weeklyBill.currentBalance = playerBalance;
		return pData.weeklyBill;
	}
	
	/// <summary>
	/// Starts the tutorial.
	/// </summary>
	public static void StartTutorial () {
		AnalyticsIntegration.PushEvent ("Game Flow", "Tutorial", "Started", 0);
		DataManager.Instance.playerData.tutorialState = TutorialState.TUTORIAL;
		// Tutorial notifications are cleared before the fixed starting job is made.
		NotificationsDrivingmode.tutorialNotifications.Clear();

		// Create and accept starting test job
		JobData job = new JobData(CityData.Get(0), CityData.Get(2), CargoData.Get(1), 500f, 0f, 1, JobData.JobState.NONE, 0f, 0, 0, 0f);
		DataManager.Instance.playerData.currentJob = job;
		// The job is accepted at once, and the truck is placed in the garage of the job's start
		// city.
		DataManager.Instance.playerData.currentJob.AcceptJob();
		DataManager.Instance.playerData.currentCity = job.startCity;
		DataManager.Instance.playerData.isInGarage = true;

		DataManager.Instance.playerData.tutorialState = TutorialState.TUTORIAL;
	}
	
	/// <summary>
	/// Creates the profile.
	/// </summary>
	/// <param name="companyname">Companyname.</param>
	public static void CreateProfile (string companyname) {
		AnalyticsIntegration.PushEvent ("Game Flow", "Tutorial", "Completed", 0);
		DataManager.Instance.playerData.company = companyname;
		DataManager.Instance.playerData.tutorialState = TutorialState.COMPLETE;
		DataManager.gameLoaded = true;
		// ResetToHQ reads headquarter.city, so a headquarter must be set before the profile is
		// created.
		ResetToHQ();
	}
	
	public static bool CompletedTutorial {
		get {
			return (DataManager.Instance.playerData.tutorialState == TutorialState.COMPLETE);
		}
	}

	/// <summary>
	/// Sets truck at HQ.
	/// </summary>
	public static void ResetToHQ () {
		PlayerData pData = DataManager.Instance.playerData;
		// Moves the player to the headquarter city, in the garage, and drops any active job.
		DataManager.Instance.playerData.currentCity = pData.headquarter.city;
		Vector3 hqPos = pData.headquarter.city.position;
		DataManager.Instance.playerData.isInGarage = true;
		// The city position's x and y become world x and z, with height 0.
		DataManager.Instance.playerData.truckPosition = new Vector3(hqPos.x, 0f, hqPos.y);
		Debug.Log("Truck reset to Headquater at: " + hqPos.x + " " + hqPos.y);
		DataManager.Instance.playerData.currentJob = null;
	}

	public static void TeleportTruck (Vector3 _pos) {
		PlayerData pData = DataManager.Instance.playerData;
		Vector3 hqPos = _pos;
		// Copies all three coordinates as given, with no change of axes.
		DataManager.Instance.playerData.truckPosition = new Vector3(hqPos.x, hqPos.y, hqPos.z);
	}

	public Dictionary<string, object> Serialize () {

		// Numbers, bools and strings go straight into the dictionary; the current job becomes a
		// nested dictionary.
		Dictionary<string, object> data = new Dictionary<string, object>();

		data[KEY_NAME] = name;
		data[KEY_COMPANY] = company;
		data[KEY_LEVEL] = level;
		data[KEY_EXPERIENCE] = experience;
		data[KEY_MONEY] = money;
		// Saved rounded to whole kilometres, so fractions from the DrivenKilometers setter are
		// lost on reload.
		data[KEY_DROVE] = Mathf.RoundToInt (drivenKilometers);
		data[NEWJOB_COOLDOWN] = newJobCoolDown;
		data[LAST_NEWJOB_COOLDOWN] = lastNewJobCoolDown;
		data[LAST_CAM_MODE] = lastCamMode;
		
		data[RATE_US_LAST] = rateUsLast;
		data[RATE_US_VERSION] = rateUsVersion;
		
		// Breakeven tracking
		data[KEY_BREAKEVEN_TC] = firstTC;
		data[KEY_BREAKEVEN_IAP] = firstIAP;
		data[KEY_BREAKEVEN_IAP_PLUS] = secondIAP;
		data[KEY_PROFILE_CREATED] = dateCreated;
		
		// Stored as comma-joined text with a trailing comma, for example "3,7,", which
		// StringToIntList expects.
		string usTrucks = IntListToString(this.usedTrucksList);
		data[KEY_USEDTRUCKS] = usTrucks;

		// Saved as the enum's integer, so reordering TutorialState changes what older saves mean.
		data[KEY_TUTORIALSTATE] = (int)tutorialState;

		// Null references are left out of the data rather than saved as null.
		if (headquarter != null){ 
			data[KEY_HEADQUARTER] = headquarter.ID;
		}

		if (currentCity != null){ 
			data[KEY_CURRENT_CITY] = currentCity.ID;
		}

		if (currentJob != null){ 
			data[KEY_CURRENT_JOB] = currentJob.Serialize();
		}

		data[KEY_IN_GARAGE] = isInGarage;
		data[KEY_POS_X] = truckPosition.x;
		data[KEY_POS_Y] = truckPosition.y;
		data[KEY_POS_Z] = truckPosition.z;
		data[KEY_ROT_Y] = truckRotation;
		data[KEY_ROADPOS_ROAD] = truckRoadPos.roadIndex;
		data[KEY_ROADPOS_TPOS] = truckRoadPos.tPosition;
		data[KEY_ROADPOS_LANE] = truckRoadPos.lane;
		
		// Time.realtimeSinceStartup restarts each launch, so the bill time is saved as an offset
		// from now, usually negative.
		float weeklyBillSecPassed = (weeklyBill.lastBillTime - Time.realtimeSinceStartup);
		data[KEY_WB_LASTBILL] = weeklyBillSecPassed;
		
		data[KEY_WB_LASTBALANCE] = weeklyBill.balanceLastWeek;
		data[KEY_WB_GARAGECOST] = weeklyBill.garageCost;
		data[KEY_WB_DRIVERLOAN] = weeklyBill.driverLoan;
		data[KEY_WB_OTHEREXPENCES] = weeklyBill.otherExpences;
		data[KEY_WB_PAYMENTS] = weeklyBill.payments;
		data[KEY_WB_DRIVEREARNINGS] = weeklyBill.driverEarnings;
		data[KEY_WB_OTHERINCOME] = weeklyBill.otherIncome;

		data[KEY_SELECTED_TRUCK] = selectedTruck.ID;
		data[KEY_TRAILER_ATTACHED] = isAttached;
		data[KEY_ACCMETER_CUR_JOB_XP] = gaineAccidentXpJob;

		return data;
	}

	public void Deserialize(MiniJSON.JSONDict<string, object> data) {

		name 				= data.GetStr (KEY_NAME);
		company 			= data.GetStr (KEY_COMPANY);
		// Level and experience also reset statusLevel and statusExperience.
		level 				= statusLevel = data.GetInt (KEY_LEVEL);
		experience 			= statusExperience = data.GetInt (KEY_EXPERIENCE);
		money 				= data.GetInt (KEY_MONEY);
		// Read back as a whole number, matching the rounding in Serialize.
		drivenKilometers 	= data.GetInt (KEY_DROVE);
		newJobCoolDown 		= data.GetInt (NEWJOB_COOLDOWN);
		lastNewJobCoolDown 	= data.GetInt (LAST_NEWJOB_COOLDOWN);
		lastCamMode 		= data.GetInt (LAST_CAM_MODE);
		rateUsLast 			= data.GetInt (RATE_US_LAST);
		rateUsVersion		= data.GetFloat (RATE_US_VERSION);
		
		firstIAP 	= data.GetBool (KEY_BREAKEVEN_IAP);
		secondIAP	= data.GetBool(KEY_BREAKEVEN_IAP_PLUS);
		firstTC 	= data.GetBool (KEY_BREAKEVEN_TC);

		dateCreated = data.GetInt (KEY_PROFILE_CREATED);
		
		// Expects the trailing-comma format written by IntListToString.
		usedTrucksList = StringToIntList (data.GetStr (KEY_USEDTRUCKS));

		tutorialState = (TutorialState)data.GetInt (KEY_TUTORIALSTATE);

		// When a key is missing, the field keeps its current value instead of becoming null.
		if (data.ContainsKey(KEY_HEADQUARTER)) {
			headquarter = GarageData.Get (data.GetInt (KEY_HEADQUARTER));
		}

		if (data.ContainsKey(KEY_CURRENT_CITY)) {
			currentCity = CityData.Get(data.GetInt (KEY_CURRENT_CITY));
		}

		if (data.ContainsKey(KEY_CURRENT_JOB)) {
			currentJob = JobData.Create(data.Get(KEY_CURRENT_JOB) as JSONDict<string, object>);
		}

		isInGarage 		= data.GetBool (KEY_IN_GARAGE);
		truckPosition.x = data.GetFloat (KEY_POS_X);
		truckPosition.y = data.GetFloat (KEY_POS_Y);
		truckPosition.z = data.GetFloat (KEY_POS_Z);
		truckRotation 	= data.GetFloat (KEY_ROT_Y);
		// Built from the three separate road keys that Serialize writes.
		truckRoadPos 	= new PlayerTruck.TruckPosObj(data.GetInt (KEY_ROADPOS_ROAD), data.GetFloat (KEY_ROADPOS_TPOS), data.GetInt (KEY_ROADPOS_LANE));
		
		//weekly bill
		weeklyBill = new WeeklyBill();
		// The saved offset is used directly as the new lastBillTime, measured on this session's
		// clock.
		weeklyBill.lastBillTime = data.GetFloat(KEY_WB_LASTBILL);
		weeklyBill.balanceLastWeek = data.GetInt(KEY_WB_LASTBALANCE);
		weeklyBill.garageCost = data.GetInt(KEY_WB_GARAGECOST);
		weeklyBill.driverLoan = data.GetInt(KEY_WB_DRIVERLOAN);
		weeklyBill.otherExpences = data.GetInt(KEY_WB_OTHEREXPENCES);
		weeklyBill.payments = data.GetInt(KEY_WB_PAYMENTS);
		weeklyBill.driverEarnings = data.GetInt(KEY_WB_DRIVEREARNINGS);
		weeklyBill.otherIncome = data.GetInt(KEY_WB_OTHERINCOME);

		// Looks up the truck by its saved ID.
		selectedTruck 	= TruckData.Get (data.GetInt (KEY_SELECTED_TRUCK));
		isAttached 		= data.GetBool (KEY_TRAILER_ATTACHED);

		gaineAccidentXpJob 	= data.GetInt (KEY_ACCMETER_CUR_JOB_XP);
	}

	#region STUFF

	private string IntListToString(List<int> list) {
		string str = string.Empty;
		for (int i = 0; i < list.Count; i++) {
			// Every item gets a comma after it, so [3, 7] gives "3,7," and an empty list gives an
			// empty string.
			str += list[i] + ",";
		}



		return str;
	}

	private List<int> StringToIntList(string chain) {
		string[] values = chain.Split(","[0]);

		List<int> list = new List<int>();

		// The last piece after the final comma is skipped. "3,7," gives [3, 7], an empty string
		// gives an empty list, and a piece that is not a number makes int.Parse throw.
		for (int i = 0; i < (values.Length - 1); i++) {
			list.Add(int.Parse(values[i]));
		}
		return list;
	}
	#endregion

}
