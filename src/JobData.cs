/*
 * Holds one delivery job between two cities: its pay terms and the driving stats gathered while it
 * runs, which it turns into money and experience. The constructor works out the job distance from
 * the start city's distance table, and Create and Serialize move the saved fields to and from a
 * string-keyed dictionary using the same keys. While the job is driven, DriveDistance and
 * SetAvgSpeed build up distance and average speed. AcceptJob and StartDelivering move the state
 * forward, followed by CompleteJob or CancelJob. CompleteJob sets resAvgSpeed before paying out,
 * because TimeBonus reads it through JobResult.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

public class JobData {
	
	/// <summary>
	/// Saved as its int value under KEY_JOBSTATE, so reordering members changes how existing saves
	/// load; add new states at the end.
	/// </summary>
	public enum JobState : int {
		NONE = 0,
		ACCEPTED,
		STARTED,
		COMPLETED,
		CANCELED}
	;
	
	const string KEY_START = "startCityID";
	const string KEY_DESTINATION = "destCityID";
	const string KEY_CARGO = "cargoID";
	const string KEY_SALARY = "salary";
	const string KEY_URGENCY = "urgency";
	const string KEY_EXPLEVEL = "experienceLevel";
	const string KEY_EXPGAIN = "experienceGain";
	const string KEY_JOBSTATE = "jobState";
	const string KEY_DISTANCE_DRIVEN = "distanceDriven";
	const string KEY_SECS_DRIVEN = "secsDriven";
	const string KEY_ACCIDENT_COUNT = "accidentCount";
	const string KEY_RES_AVG_SPEED = "resAvgSpeed";		
		
	public CityData startCity;
	public CityData destinationCity;
	public float distance; // in km

	public float salary;
	public float urgency;
	public int experienceLevel;
	
	public int accidents;

	float distanceDriven;
	int secsDriven;
	float averageSpeed;
	float averageSpeedDist;

	List<float> averageSpeedBuff = new List<float>();
	
	public int trafficRulesOk;
	public int trafficRulesTotal;
	
	int jobStartedTime;
	int jobCompletedTime;
	
	public static float damageCostPerPayment = 0.2f;
	
	float resAvgSpeed;
	public JobState jobState;
	public CargoData cargo;
	
			
	public float SalaryPerKm {
		get {
			return salary;
		}
	}
	
	public float SalaryPerMile {
		get {
			return salary * Props.MILES_PER_KM;
		}
	}
	
	/// <summary>
	/// Rounded product of job distance and the per-km salary, e.g. 120 km at 2.5 gives 300.
	/// </summary>
	public int Payment {
   		get {
			return (int) Mathf.RoundToInt(distance * salary);
		}
	}
	
	public int FiendForCancel {
		get {
			return Mathf.RoundToInt(Payment * Props.GD_FINE_CANCEL_JOB_FACTOR);
		}
	}
	
	public int FuelCost {
		get {
			return (int) (distanceDriven * Props.GD_JOB_FUEL_COST_PER_KM);
		}
	}
	
	/// <summary>
	/// The cap on accident cost is the larger of a share of Payment and the fixed maximum, so long
	/// jobs can raise it. The result is the smaller of that cap and accidents times the
	/// per-accident cost.
	/// </summary>
	public int DamagesCost {
		get {
			float damageCostPaymentFactor = Mathf.Max(Payment * Props.GD_JOB_ACCIDENT_COST_PAYMENT_RELATIVE_FACTOR, Props.GD_JOB_MAX_ACCIDENT_COST);
			return Mathf.Min(accidents * Props.GD_JOB_ACCIDENT_COST, (int) damageCostPaymentFactor);
		}
	}
	
	/// <summary>
	/// Linear interpolation on urgency: 0 gives the minimum speed, 1 the maximum and 0.5 the
	/// midpoint.
	/// </summary>
	public float AvgSpeedNeeded {
		get {
			return Props.GD_JOB_URGENCY_MINSPEED + ((Props.GD_JOB_URGENCY_MAXSPEED - Props.GD_JOB_URGENCY_MINSPEED) * urgency);
		}
	}
	
	public float CurAvgSpeed {
		get {
			return averageSpeed;
		}
	}
	
	public float DistanceDriven {
		get {
			return distanceDriven;
		}
	}
	
	/// <summary>
	/// Compares the needed speed with resAvgSpeed, not the live averageSpeed, so it returns 0 until
	/// CompleteJob or Create has set resAvgSpeed. When the speed is met, urgency scales the bonus
	/// between the minimum and maximum time bonus.
	/// </summary>
	public int TimeBonus {
		get {
			Debug.Log("need avg: " + AvgSpeedNeeded + " - drove avg: " + averageSpeed);
			Debug.Log("dist: " + distance + " - drove dist: " + distanceDriven);

			float res = (AvgSpeedNeeded <= resAvgSpeed) ? (urgency * (Props.GD_JOB_MAX_TIMEBONUS - Props.GD_JOB_MIN_TIMEBONUS)) + Props.GD_JOB_MIN_TIMEBONUS : 0f;
			return Mathf.RoundToInt(res);
		}
	}
	
	public int SecureDrivingBonus {
		get {
			// The divisor is clamped to at least 1, so breaking no rules (or a zero total) divides
			// by 1 instead of 0.
			int trafficRulesOkFactor = Mathf.RoundToInt(Props.GD_JOB_SECURE_DRIVING_BONUS / Mathf.Clamp(trafficRulesTotal - trafficRulesOk, 1, int.MaxValue));
			int accidentFactor = Mathf.RoundToInt(Props.GD_JOB_SECURE_DRIVING_BONUS / Mathf.Clamp(accidents, 1f, float.MaxValue));
			// This divisor is integer math: accidents 0 to 3 give 1 (bonus is twice the distance),
			// 4 or 5 give 2, and so on.
			int distanceFactor = Mathf.RoundToInt(distance * 2 / ((int) Mathf.Clamp(accidents, 2, int.MaxValue) / 2));
			
			// For this one pair of city IDs, in either direction, the three factors are replaced
			// by distance divided by accidents, with at least 1 as the divisor.
			bool isDebugBonus = (startCity.ID == 16 && destinationCity.ID == 23) || (startCity.ID == 23 && destinationCity.ID == 16);
			int result = (isDebugBonus) ? Mathf.RoundToInt(distance / Mathf.Clamp(accidents, 1, int.MaxValue)) : trafficRulesOkFactor + accidentFactor + distanceFactor;
			return result;
		}
	}
	
	public int JobResult {
		get {
			// Floored at 0, so heavy fuel and damage costs never produce a negative payout.
			return Mathf.Max(0, Payment - FuelCost - DamagesCost + TimeBonus + SecureDrivingBonus);
		}
	}
	
	public int JobExperience {
		get {
			int res =  Mathf.RoundToInt(distance * Props.GD_JOB_EXP_FACTOR);
			return res;
		}
	}
	
	/// <summary>
	/// Each call counts one more second, then recomputes the average from the total distance. For
	/// example, 1 km after 100 calls gives 1000/100/3.6*3/2 ≈ 4.17.
	/// </summary>
	public void SetAvgSpeed() {
		secsDriven++;
		averageSpeed = distanceDriven * 1000 / secsDriven / 3.6f * 3 / 2;
	}
	
	public void DriveDistance(float dist) {
		// Uses the same GPS_KM_FACTOR as the constructor's distance, so driven and planned
		// distance share units.
		distanceDriven += dist * Props.GPS_KM_FACTOR;
	}
		
	public void AcceptJob() {
		jobState = JobState.ACCEPTED;
	}

	public void StartDelivering(bool isPlayerJob) {
		if (isPlayerJob) {
			AnalyticsIntegration.PushEvent("Player Job Statistics", "Status", "Started");
		} else {
			AnalyticsIntegration.PushEvent("NPC Job Statistics", "Status", "Started");
		}

		jobState = JobState.STARTED;
		// Stored as whole seconds since 1970-01-01 taken from UnbiasedTime, cast to int.
		jobStartedTime = (int) UnbiasedTime.Instance.Now().Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
	}
	
	public void CompleteTutorialJob() {
		jobState = JobState.COMPLETED;
	}
	
	public void CompleteJob(float avgSpeed = 60, bool isPlayerJob = true) {
		Debug.LogWarning("this.distance " + distance);

		if (isPlayerJob) {
			AnalyticsIntegration.PushEvent("Player Job Statistics", "Status", "Completed");
			AnalyticsIntegration.PushEvent("Player Job Statistics", "Start City", startCity.name);
			AnalyticsIntegration.PushEvent("Player Job Statistics", "Destination City", destinationCity.name);
			AnalyticsIntegration.PushEvent("Player Job Statistics", "Cargo Type", cargo.name);
			AnalyticsIntegration.PushEvent("Player Job Statistics", "Job Distance", AnalyticsIntegration.ResolveNiceDistance(distance));
		} else {
			AnalyticsIntegration.PushEvent("NPC Job Statistics", "Status", "Completed");
			AnalyticsIntegration.PushEvent("NPC Job Statistics", "Start City", startCity.name);
			AnalyticsIntegration.PushEvent("NPC Job Statistics", "Destination City", destinationCity.name);
			AnalyticsIntegration.PushEvent("NPC Job Statistics", "Cargo Type", cargo.name);
			AnalyticsIntegration.PushEvent("NPC Job Statistics", "Job Distance", AnalyticsIntegration.ResolveNiceDistance(distance));
		}
		

		jobState = JobState.COMPLETED;
		jobCompletedTime = (int) UnbiasedTime.Instance.Now().Subtract(new DateTime(1970, 1, 1)).TotalSeconds;

		// Only player jobs pay money and experience; resAvgSpeed is set first because JobResult
		// depends on it through TimeBonus.
		if (isPlayerJob) {

			resAvgSpeed = averageSpeed;
			PlayerData.AddMoney(JobResult, PlayerData.EARN_TYPE.PLAYER_JOB);
			PlayerData.AddExperience(JobExperience);
			DataManager.Instance.achievements.CheckJob(1);
		} else {
			// NPC jobs scale the given average speed by planned over driven distance, so driving a
			// longer route lowers the result.
			resAvgSpeed = (distance / distanceDriven) * avgSpeed;
			// CheckJob runs once for each driver whose currentJob is this exact instance.
			foreach (DriverData drv in DataManager.Instance.drivers) {
				if (drv.currentJob == this) {
					DataManager.Instance.achievements.CheckJob(1);
				}
			}
		}
	}
	
	public void CompleteJobCheat() {
		distanceDriven = distance;
		// Integer division after truncation: 57.9 km gives 57/10 = 5 accidents.
		accidents = ((int) distance / 10);
		resAvgSpeed = AvgSpeedNeeded + 10f;
		averageSpeed = AvgSpeedNeeded + 10f;
		trafficRulesTotal = 10;
		trafficRulesOk = 10;
		// Runs with the default arguments, so it is always paid out as a player job at 60.
		CompleteJob();
	}

	public void CancelJob(bool isPlayer) {
		if (isPlayer) {
			AnalyticsIntegration.PushEvent("Player Job Statistics", "Status", "Canceled");
		} else {
			AnalyticsIntegration.PushEvent("NPC Job Statistics", "Status", "Canceled");
		}

		// The fine is taken from the player's money in both branches.
		PlayerData.TakeMoney(FiendForCancel, PlayerData.SPEND_TYPE.JOB_CANCELED, PlayerData.WeeklyBillTransaction.OTHER_EXPENCES);
		jobState = JobState.CANCELED;
	}
	
	public void RemoveJob() {
		// Only clears the player's reference; jobState is left unchanged.
		DataManager.Instance.playerData.currentJob = null;
	}
	
	/// <summary>
	/// Cities and cargo are stored as IDs and looked up again here. Distance is not read but
	/// recomputed by the constructor from the cities.
	/// </summary>
	public static JobData Create(JSONDict<string, object> data) {
		
		int cStart = data.GetInt(KEY_START);
		int cDest = data.GetInt(KEY_DESTINATION);
		int cCargo  = data.GetInt(KEY_CARGO); 
		
		return new JobData(
			CityData.Get(cStart),
			CityData.Get(cDest),
			CargoData.Get(cCargo),
			data.GetFloat(KEY_SALARY),
			data.GetFloat(KEY_URGENCY),
			data.GetInt(KEY_EXPLEVEL),
			(JobState) data.GetInt(KEY_JOBSTATE), 
			data.GetFloat(KEY_DISTANCE_DRIVEN),
			data.GetInt(KEY_SECS_DRIVEN),
			data.GetInt(KEY_ACCIDENT_COUNT),
			data.GetFloat(KEY_RES_AVG_SPEED)
			);
	}
	
	/// <summary>
	/// Traffic rule counts, averageSpeed and the start and completion times are not written here,
	/// so they start from their defaults after a reload.
	/// </summary>
	public Dictionary<string,object> Serialize() {
		Dictionary<string, object> data = new Dictionary<string, object>();
		data[KEY_START] = startCity.ID;
		data[KEY_DESTINATION] = destinationCity.ID;
		data[KEY_CARGO] = cargo.ID;
		data[KEY_SALARY] = salary;
		data[KEY_URGENCY] = urgency;
		data[KEY_EXPLEVEL] = experienceLevel;
		data[KEY_JOBSTATE] = (int) jobState;
		data[KEY_DISTANCE_DRIVEN] = distanceDriven;
		data[KEY_SECS_DRIVEN] = secsDriven;
		data[KEY_ACCIDENT_COUNT] = accidents;
		data[KEY_RES_AVG_SPEED] = resAvgSpeed;
		return data;
	}
	
	
	public JobData(CityData start, CityData dest, CargoData cargo, float salary, float urgency, int experienceLevel, JobState jobState, float distDriven = 0, int secsDriven = 0, int accidentCount = 0, float resAvgSpeed = 0) {
		startCity = start;
		destinationCity = dest;
		this.cargo = cargo;
		// Indexes the start city's distance table by the destination ID.
		distance = start.distances[dest.ID] * Props.GPS_KM_FACTOR;
		this.salary = salary;
		this.urgency = urgency;
		this.experienceLevel = experienceLevel;
		this.jobState = jobState;
		this.distanceDriven = distDriven;
		this.secsDriven = secsDriven;
		this.accidents = accidentCount;
		this.resAvgSpeed = resAvgSpeed;
	}
}
