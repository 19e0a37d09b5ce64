using UnityEngine;
using System;
using System.Collections.Generic;

using SmartLocalization;

/// <summary>Describes a logistic driver that can be hired for jobs</summary>
public class DriverData
{
	/// <summary>Whats the driver currently up to?</summary>
	public enum DriverStatus
	{
		NONE,
		COLLECT_CASH,	//Driver is coming in and collecting the cash at the end of the job
		IDLE,			//Driver is in a city and is waiting for a new job
		BUSY,			//Driver is delivering an assigned job
		LOST,			//Driver has no assignments and is driving around to find work
		ACCIDENT,		//Driver has got in an accident and is waiting for repair jobs
		SLEEP,			//Driver is currently sleeping
		UNPAID_LEASE,	//Driver's truck has been leased and the lease hasnt been paid for
		MULTILOAD,
	}

	/// <summary>Delegate type for driver stuff to inform others about driver game events</summary>
	public delegate void DriverEvent();

	//driver serialize keys
	const string KEY_NAME = "name";
	const string KEY_HIRED = "hired";
	const string KEY_NATIONALITY = "nationality";
	const string KEY_START_LEVEL = "startLevel";
	const string KEY_EXPERIENCE_LEVEL = "experienceLevel";
	const string KEY_EXPERIENCE = "experience";
	const string KEY_HOME_GARAGE = "garageId";
	const string KEY_CURRENT_JOB = "currentJob";
	const string KEY_STATUS = "status";
	const string KEY_POS_X = "posX";
	const string KEY_POS_Y = "posY";
	const string KEY_CURRENT_NODEID = "nodeId";
	const string KEY_ROUTESTART_NODEID = "routeStartNodeId";
	const string KEY_DRIVENDIST = "drivenDistance";
	const string KEY_ACCIDENTDIST = "accidentDist";

	//public delegates
	public DriverEvent OnDriverEvent;
	public DriverEvent OnUpdatePosition;
	public int ID;

	public string name;
	public bool hired;
	public string Name { get { return LanguageManager.Instance.GetTextValue("GameData.Drivername."+name); } }
	public string nationality = string.Empty;
	public string Nationality{ get{ return "got canceled";} }
	public int startLevel = 1;
	public int experienceLevel = 1;
	public int experience = 0;//current xp in this level
	public string LevelDescr { get{ int i = Mathf.Min(experienceLevel, Props.GD_MAX_DRIVER_LEVEL_DESCR); return LanguageManager.Instance.GetTextValue("Driver.LevelDescr"+i);} }
	public int HireCost{ get{ int i = Mathf.Min(experienceLevel, Props.GD_DRIVER_HIRE_COST.Length); return Props.GD_DRIVER_HIRE_COST[i-1]; } }
	private GarageData garage;
	public GarageData Garage{ get{ return garage; } }
	public Vector2 position;
	public JobData currentJob;
	public int JobShare{ get{ return Mathf.RoundToInt(Props.GD_DRIVER_COST_FACTOR*100f); } }
	public int Loan{ get{ if (currentJob != null) return (int)(Props.GD_DRIVER_COST_FACTOR*currentJob.Payment); return 0; } }
	public float ResultCostFactor { get{ return Props.GD_DRIVER_COST_FACTOR; } }
	public float ResultXPFactor { get{ return Props.GD_DRIVER_XP_FACTOR; } }
	public int currentNodeID = 0;
	public int routeStartNodeID = 0;
	public CityData currentDestCity = null;
	public float DriverSpeed { get{ return Props.GD_DRIVER_REALTIME_SPEED + (experienceLevel * (Props.GD_DRIVER_REALTIME_SPEED/20f)); }  }
	public float AvgSpeed { get{ return 30.0f + (30.0f * experienceLevel); } }
	[HideInInspector] public NTPathFinder.PathResult currentRoute = null;
	private float drivenRouteDist = 0f;
	private float accidentDist = 0f;
	public DriverStatus currentStatus;
	private float realtimeLastUpdate = 0f;

	public int RepairCost { get { return Props.GD_DRIVER_REPAIR_COST * currentJob.experienceLevel; } }

	
	public DriverData(int id, string name_localizationkey, string nationality, int startLevel)
	{
		ID = id;
		name = name_localizationkey;
		this.nationality = nationality;
		currentStatus = DriverStatus.NONE;
		experienceLevel = startLevel;
		experience = 0;
	}


	#region public interface

	/// <summary>Add experience to the drive and check whether this lets him level up</summary>
	public void AddExperience(int xp)
	{
		experience += xp;
		if (experienceLevel == Props.GD_DRIVER_LEVELUP_XP.Length)
		{
			experience = Props.GD_DRIVER_LEVELUP_XP[experienceLevel-1];
		}
		else
		{
			while(experienceLevel < Props.GD_DRIVER_LEVELUP_XP.Length && experience >= Props.GD_DRIVER_LEVELUP_XP[experienceLevel-1])
			{
				experience -= Props.GD_DRIVER_LEVELUP_XP[experienceLevel-1];
				experienceLevel++;
			}
			if (experienceLevel == Props.GD_DRIVER_LEVELUP_XP.Length)
			{
				experience = Props.GD_DRIVER_LEVELUP_XP[experienceLevel-1];
			}
		}
	}

	/// <summary>Hire this driver to a garage</summary>
	public void HireDriver(GarageData garage)
	{
		hired = true;
		this.garage = garage;
		position = garage.city.position;
		currentNodeID = garage.city.nodeID;
		InitRoute();
		SetDriverStatus(DriverStatus.IDLE);
		AnalyticsIntegration.PushEvent("Game Flow", "Hired Drivers", name, 0);
	}

	/// <summary>Dismiss the driver from his active garage</summary>
	public void DismissDriver()
	{
		hired = false;
		garage = null;
		SetDriverStatus(DriverStatus.NONE);
	}

	/// <summary>Driver accepts a job</summary>
	public void AssignJob(JobData job)
	{
		currentJob = job;
		currentJob.AcceptJob();
		SetDriverStatus(DriverStatus.BUSY);
		UpdateRoute();
		DataManager.Instance.SaveCurrentGame(false);
	}
	/// <summary>Removes a job from the driver (called on job canceled)</summary>
	public void RemoveJob()
	{
		currentJob = null;
		SetDriverStatus(DriverStatus.IDLE);
		UpdateRoute();
	}

	/// <summary>Driver cancels his job</summary>
	public void CancelJob()
	{
		currentJob.CancelJob(false); // Driver-Canceling is a Game Flow Metric
		currentJob = null;
		SetDriverStatus(DriverStatus.IDLE);
		UpdateRoute();
	}

	public void SetToCity(CityData cityData)
	{
		position = cityData.position;
		currentNodeID = cityData.nodeID;
	}

	public void Repair()
	{
		accidentDist = 0f;
		realtimeLastUpdate = 0f;
		SetDriverStatus(DriverStatus.BUSY);
	}


	#endregion

	
	#region driver status interface
	/// <summary>Set a new driver status</summary>
	public void SetDriverStatus(DriverStatus status)
	{
		currentStatus = status;
		if (OnDriverEvent != null) OnDriverEvent();
	}
	#endregion

	/// <summary>Init driver route based on job states</summary>
	private void InitRoute()
	{
		if (currentJob == null)
		{
			NTNodeInfo node = NTNodeDatabaseManager.Inst.DB.GetNode(currentNodeID);
			position = new Vector2(node.position.x, node.position.z);
			drivenRouteDist = 0f;
		}
		else
		{
			Debug.Log("Init Driver with JobState: "+currentJob.jobState);
			switch(currentJob.jobState)
			{
			case JobData.JobState.ACCEPTED:
				currentRoute = NTPathFinder.ComputePath(NTNodeDatabaseManager.Inst.DB.GetNode(routeStartNodeID), NTNodeDatabaseManager.Inst.DB.GetNode(currentJob.startCity.nodeID));
				currentDestCity = currentJob.startCity;
				float distance = currentRoute.DistanceCalculated - drivenRouteDist;
				CalculatePosition();
				DriveOffline();
				if(currentJob.jobState == JobData.JobState.STARTED)
					DriveOffline(distance / (DriverSpeed/Props.GPS_KM_FACTOR/3600));
				break;
			case JobData.JobState.STARTED:
				currentRoute = NTPathFinder.ComputePath(NTNodeDatabaseManager.Inst.DB.GetNode(routeStartNodeID), NTNodeDatabaseManager.Inst.DB.GetNode(currentJob.destinationCity.nodeID));
				currentDestCity = currentJob.destinationCity;
				CalculatePosition();
				DriveOffline();
				break;
			case JobData.JobState.COMPLETED:
				currentRoute = null;
				drivenRouteDist = 0f;
				currentNodeID = currentJob.destinationCity.nodeID;
				NTNodeInfo node = NTNodeDatabaseManager.Inst.DB.GetNode(currentJob.destinationCity.nodeID);
				position = new Vector2(node.position.x, node.position.z);
				break;
			default:
				Debug.LogError("Cant init Driver with JobState: "+currentJob.jobState.ToString());
				break;
			}
		}
	}

	/// <summary>Simulate real-time driving</summary>
	public void DriveInRT()
	{
		float realtimeSinceStartup = Time.realtimeSinceStartup;
		float deltaTime = ((realtimeLastUpdate == 0f)? 0f : realtimeSinceStartup - realtimeLastUpdate);

		float dist = (deltaTime * (DriverSpeed/Props.GPS_KM_FACTOR/3600)); //drive about 120kmh on real time. In km/s = 0.033333333

		//if wanted accident has occured
		if (accidentDist > 0f && drivenRouteDist+dist >= accidentDist)
		{
			drivenRouteDist = accidentDist;
			accidentDist = 0f;
			position = CalculatePosition();
			SetDriverStatus(DriverStatus.ACCIDENT);
		}
		//if driver is actually driving
		else if (currentStatus == DriverStatus.BUSY)
		{
			if (currentJob.jobState == JobData.JobState.ACCEPTED)
			{
				float dif = currentRoute.DistanceCalculated - drivenRouteDist;
				UpdateDistance(dist > dif ? dif : dist);
				if(currentJob.jobState == JobData.JobState.STARTED) {
					dif = Mathf.Clamp(dif, 0f, currentRoute.DistanceCalculated);	//dif could be > routed distance
					float distToDest = currentRoute.DistanceCalculated;
					float distToDriveInNewDirection = dist-dif > distToDest ? distToDest : dist-dif;
					UpdateDistance(distToDriveInNewDirection);
				}
			}
			else
			{
				UpdateDistance(dist);
			}
			realtimeLastUpdate = realtimeSinceStartup;
		}
	}

	/// <summary>Drive for X offline seconds, less the seconds already driven on an earlier leg</summary>
	private void DriveOffline(float offlineSecsUsed = 0f)
	{
		float duration = (int)UnbiasedTime.Instance.Now().Subtract(new DateTime(1970, 1, 1)).TotalSeconds - DataManager.Instance.timespamp - offlineSecsUsed;
		Debug.LogWarning("DriveOffline(): offlineSecs = "+duration);
		float dist = duration * (DriverSpeed/Props.GPS_KM_FACTOR/3600); //drive about 120kmh on real time. In km/s = 0.033333333
		dist = Mathf.Clamp(dist, 0f, currentRoute.DistanceCalculated-drivenRouteDist);
		Debug.LogWarning("DriveOffline(): DriverData.DriverSpeed = "+DriverSpeed);
		Debug.LogWarning("DriveOffline(): offlineDist = "+dist);
		//if accident occured while app was closed
		if (currentStatus == DriverStatus.ACCIDENT)
		{
			position = CalculatePosition();
		}
		else if (accidentDist > 0f && drivenRouteDist+dist >= accidentDist)
		{
			drivenRouteDist = accidentDist;
			accidentDist = 0f;
			position = CalculatePosition();
			SetDriverStatus(DriverStatus.ACCIDENT);
		}
		//no accident
		else
		{
			UpdateDistance(dist);
		}
	}

	/// <summary>Update the distance that the driver drove by the given amount</summary>
	private void UpdateDistance(float dist)
	{
		if(currentRoute == null) {
			Debug.Log("current route is NULL");
			return;
		}
		drivenRouteDist+=dist;
		if (drivenRouteDist >= currentRoute.DistanceCalculated)
		{
			if (currentJob != null)
			{
				switch(currentJob.jobState)
				{
				case JobData.JobState.ACCEPTED:	//we arrived at the loading city, start job here
					currentJob.StartDelivering(false);
					currentNodeID = currentJob.startCity.nodeID;
					position = currentJob.startCity.position;
					currentJob.DriveDistance(drivenRouteDist);
					Debug.Log("Driver "+Name+" reached "+currentJob.startCity.name+" and started delivering to "+currentJob.destinationCity.name);
					break;
				case JobData.JobState.STARTED:	//we arrived at the destination city, finish job here
					Debug.Log("Driver "+Name+" reached "+currentJob.destinationCity.name);
					currentJob.DriveDistance(drivenRouteDist);
					currentJob.CompleteJob(AvgSpeed, false);
					currentNodeID = currentJob.destinationCity.nodeID;
					position = currentJob.destinationCity.position;
					SetDriverStatus(DriverStatus.COLLECT_CASH);	//set collect cash state in order to show cash ui in driver selection
					break;
				default:
					break;
				}
			}
			UpdateRoute();
		}
		else
		{
			position = CalculatePosition();
			CalculateEstTime();
		}
	}

	/// <summary>Update Route based on states</summary>
	private void UpdateRoute()
	{
		currentRoute = null;
		drivenRouteDist = 0f;
		realtimeLastUpdate = 0f;
		accidentDist = 0f;
		
		if (currentJob != null)
		{
			Debug.Log("Update Route with JobState: "+currentJob.jobState);
			switch(currentJob.jobState)
			{
			case JobData.JobState.ACCEPTED:
				currentRoute = NTPathFinder.ComputePath(NTNodeDatabaseManager.Inst.DB.GetNode(currentNodeID), NTNodeDatabaseManager.Inst.DB.GetNode(currentJob.startCity.nodeID));
				routeStartNodeID = currentNodeID;
				currentDestCity = currentJob.startCity;
				accidentDist = CalculateAccident();
				break;
			case JobData.JobState.STARTED:
				currentRoute = NTPathFinder.ComputePath(NTNodeDatabaseManager.Inst.DB.GetNode(currentNodeID), NTNodeDatabaseManager.Inst.DB.GetNode(currentJob.destinationCity.nodeID));
				routeStartNodeID = currentNodeID;
				currentDestCity = currentJob.destinationCity;
				accidentDist = CalculateAccident();
				break;
			default:
				break;
			}
		}
	}

	public float estTimeLeft { get; private set; }
	private void CalculateEstTime()
	{
		estTimeLeft = (currentRoute.DistanceCalculated - drivenRouteDist) / (DriverSpeed * 3.6f);

		float correctionFactor = 3.783f;		// I have no idea why we add this correction factor, but otherwise, the estimated time display will be too short by a factor of 3.8
		estTimeLeft *= correctionFactor;
	}

	private float CalculateAccident()
	{
		float routeDistance = currentRoute.DistanceCalculated;
		Debug.Log("Route Len: "+routeDistance);

		//calculate accident chance here
		float routeAccident = Mathf.Clamp(routeDistance * Props.GPS_KM_FACTOR, 100f, 500f) / 8000f;
		float generalXPChance = 1f/experienceLevel/20;
		float jobLevelAccident = 0f;
		if(currentJob != null && currentJob.jobState == JobData.JobState.STARTED)
			jobLevelAccident = Mathf.Clamp(currentJob.cargo.minLevel - experienceLevel, 0, 5)/2f;
		float chanceForAccident = routeAccident + generalXPChance + jobLevelAccident;
		Debug.Log("Chance for accident: "+chanceForAccident+" (routeAccident: "+routeAccident+", generalXPChance: "+generalXPChance+", jobLevelAccident: "+jobLevelAccident+")");
		float wantedAccident = 0f;
		if (UnityEngine.Random.Range(0f, 1f) < chanceForAccident && routeDistance*Props.GPS_KM_FACTOR > 10)
		{
			wantedAccident = UnityEngine.Random.Range(routeDistance/8, routeDistance-(routeDistance/8));
			Debug.Log("Calculated Accident at: "+wantedAccident);
		}

		return wantedAccident;
	}

	/// <summary>Calculates the driven position on the web of nodes (roads)</summary>
	private Vector3 CalculatePosition()
	{
		if (currentRoute == null)
		{
			Debug.LogError("Driver route is NULL! - deleting Job!");
			currentJob = null;
			return garage.city.position;
		}

		if (OnUpdatePosition != null) OnUpdatePosition();

		NTRoadInfo.NTRoadExit[] roads = currentRoute.Roads;
		float accumulatedDistance = 0f;
		for (int curr=0; curr<roads.Length; curr++)
		{
			NTRoadInfo.NTRoadExit roadInfo = roads[curr];
			NTRoadInfo road = roadInfo.Road;
			if (curr == 0 || accumulatedDistance+road.DistanceLength >= drivenRouteDist)
			{
				NTNodeInfo[] nodes = (NTNodeInfo[]) road.Nodes.Clone();
				if(!roadInfo.Direction) {
					Array.Reverse(nodes);
				}
				for (int i=0; i<nodes.Length-1; i++)
				{
					NTNodeInfo nodeA = nodes[i];
					NTNodeInfo nodeB = nodes[i+1];
					Vector3 diff = nodeA.position - nodeB.position;
					float d = diff.magnitude;
					if (accumulatedDistance+d >= drivenRouteDist)
					{	//position is on current street between nodeA and nodeB
						currentNodeID = nodeB.ID;
						float f = (accumulatedDistance+d-drivenRouteDist)/d;
						Vector3 pos = Vector3.Lerp(nodeB.position, nodeA.position, f);

						return new Vector2(pos.x, pos.z);	//return 2d pos
					}
					else
					{	//position is farer down the road
						currentNodeID = nodeA.ID;
						accumulatedDistance+=d;
					}
				}
			}
			else
			{
				accumulatedDistance+=road.DistanceLength;
			}
		}
		NTNodeInfo lnode = NTNodeDatabaseManager.Inst.DB.GetNode(currentNodeID);
		if (lnode == null)
		{
			Debug.LogError("Cant find current node: "+currentNodeID);
			return Vector2.zero;
		}
		else
		{
			return new Vector2(lnode.position.x, lnode.position.z);
		}
	}

	#region static helpers
	public static List<DriverData> GetHiredDrivers()
	{
		return DataManager.Instance.drivers.FindAll(delegate(DriverData x) {
			bool towhat = true;
			return x.hired == towhat;
		});
	}

	public static List<DriverData> GetIdleDrivers()
	{
		List<DriverData> list = new List<DriverData>();
		List<DriverData> hired = DriverData.GetHiredDrivers();
		foreach (DriverData d in hired)
			if (d.currentStatus == DriverStatus.IDLE) list.Add(d);

		return list;
	}
	
	public static List<DriverData> GetDriverInGarage(GarageData garage)
	{
		return DataManager.Instance.drivers.FindAll(x => garage.Equals(x.garage));
	}
	#endregion

	#region create and serialize
	public static DriverData Create(int id, MiniJSON.JSONDict<string, object> config)
	{
		return new DriverData(id, config.GetStr(KEY_NAME), config.GetStr(KEY_NATIONALITY), config.GetInt(KEY_START_LEVEL));
	}

	public Dictionary<string, object> Serialize()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data[KEY_HIRED] = hired;
		if (hired)
		{
			data[KEY_HOME_GARAGE] = garage.ID;
			data[KEY_STATUS] = (int)currentStatus;
			if (currentJob != null)
				data[KEY_CURRENT_JOB] = currentJob.Serialize();
			data[KEY_POS_X] = position.x;
			data[KEY_POS_Y] = position.y;
			data[KEY_CURRENT_NODEID] = currentNodeID;
			data[KEY_ROUTESTART_NODEID] = routeStartNodeID;
			data[KEY_DRIVENDIST] = drivenRouteDist;
			data[KEY_ACCIDENTDIST] = accidentDist;
		}
		data[KEY_EXPERIENCE_LEVEL] = experienceLevel;
		data[KEY_EXPERIENCE] = experience;

		return data;
	}

	public void Deserialize(MiniJSON.JSONDict<string, object> data)
	{
		hired = data.GetBool(KEY_HIRED);
		experienceLevel = data.GetInt(KEY_EXPERIENCE_LEVEL);
		experience = data.GetInt(KEY_EXPERIENCE);
		if (hired)
		{
			garage = GarageData.Get(data.GetInt(KEY_HOME_GARAGE));
			currentStatus = (DriverStatus)data.GetInt(KEY_STATUS);
			if (data.ContainsKey(KEY_CURRENT_JOB))
				currentJob = JobData.Create(data.Get(KEY_CURRENT_JOB) as MiniJSON.JSONDict<string, object>);
			position = new Vector2(data.GetFloat(KEY_POS_X), data.GetFloat(KEY_POS_Y));
			currentNodeID = data.GetInt(KEY_CURRENT_NODEID);
			routeStartNodeID = data.GetInt(KEY_ROUTESTART_NODEID);
			drivenRouteDist = data.GetFloat(KEY_DRIVENDIST);
			accidentDist = data.GetFloat(KEY_ACCIDENTDIST);
			InitRoute();
		}
	}
	#endregion
}
