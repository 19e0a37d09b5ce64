/*
 * Holds one city's static config and unlock state, and builds the delivery jobs offered there.
 * availableJobs creates four jobs on first read through GenerateJobs, which rerolls whole batches
 * from GenerateNewJob until the batch meets its conditions. GenerateJobWithIndex later replaces a
 * single job. Jobs draw on shared DataManager state: the player's level, the trailers, the cargo
 * and the city list. Create and Export use the same config keys, while Serialize and Deserialize
 * carry only the unlocked flag.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using SmartLocalization;
using UnityEngine;

public class CityData {
	public int ID;
	public string name;
	public Vector2 position;
	public int nodeID;
	public bool unlocked;
	public bool isCity = true;

	/// <summary>
	/// Road distance from this city to every other city, indexed by city ID, so it needs an entry
	/// for each ID in the city list.
	/// </summary>
	public int[] distances;
	public int teleportTo;

	private List<JobData> jobs = null;

	public int garageCost;

	public CityData(int id, string name, Vector2 position, int nodeID, bool isCity, int[] distances, int teleportToCityID) {
		this.ID = id;
		this.name = name;
		this.position = position;
		this.nodeID = nodeID;
		this.isCity = isCity;
		this.distances = distances;
		this.teleportTo = teleportToCityID;
	}

	// dictionary-keys
	private static string KEY_ID = "id";
	private static string KEY_NAME = "name";
	private static string KEY_UNLOCKED = "unlocked";
	private static string KEY_POS_X = "posX";
	private static string KEY_POS_Y = "posY";
	private static string KEY_NODE_ID = "nodeId";
	private static string KEY_ISCITY = "isCity";
	private static string KEY_DISTANCES = "distances";
	private static string KEY_TELEPORT = "teleportToCity";

	public bool IsTeleport {
		get {
			return teleportTo != -1;
		}
	}

	public string Name {
		get {
			return LanguageManager.Instance.GetTextValue("GameData.City." + name);
		}
	}

	public string Description {
		get {
			return string.Empty;
		}
	}

	public GarageData garage {
		get {
			// CityData does not override Equals, so this finds the garage that holds this very
			// instance.
			return DataManager.Instance.garages.Find(x => { return x.city.Equals(this); } );
		}
	}

	/// <summary>
	/// Generated on the first read and then kept until GenerateJobs or GenerateJobWithIndex changes
	/// it.
	/// </summary>
	public List<JobData> availableJobs {
		get {
			if (jobs == null)
				GenerateJobs();
			
			return	jobs;
		}
	}

	public static CityData Get(int id) {
		List<CityData> cities = new List<CityData>(DataManager.Instance.cities);
		return	cities.Find(x => { return x.ID == id; });
	}

	/// <summary>
	/// Rerolls all four jobs until the batch has a level-1 container job, a job at the level
	/// GetClosestJobToPlayerLevel looks for, and a job using MustHaveCargo's trailer type. After
	/// 2001 passes it logs an error and keeps the last batch.
	/// </summary>
	public void GenerateJobs() {
		int jobCount = 4;

		string mustHave = MustHaveCargo(true);

		int maxLoop = 0;
		do {
			jobs = new List<JobData>();

			for (int i = 0; i < jobCount; i++) {
				jobs.Add(GenerateNewJob());
			}

			if (maxLoop > 2000) {
				Debug.LogError("Exit [GenerateJobs] by fallback");
				break;
			}

			maxLoop++;
		} while (jobs.Find(x => { return x.experienceLevel == 1 && x.cargo.trailer_type == "container"; }) == null || GetClosestJobToPlayerLevel(jobs) == null || jobs.Find(x => x.cargo.trailer_type == mustHave) == null);

		Debug.Log("GenerateJobs was " + maxLoop + " times looped");
	}

	/// <summary>
	/// Only counts bought trailers that the player's level allows. With true, it takes the type
	/// with the highest buyPrice, and the first one on ties: prices 500, 1200 and 1200 give the
	/// second trailer's type. With fewer than two such trailers the result stays container. With
	/// false, it takes a random trailer's type.
	/// </summary>
	string MustHaveCargo(bool filterMostWorth) {
		string resType = "container";

		List<TrailerData> trailers = DataManager.Instance.trailers.FindAll(x => { return x.bought && !(x.levelRequirement > DataManager.Instance.playerData.level); });
		if (filterMostWorth) {
			if (trailers.Count > 1) {
				int counter = -1;
				for (int i = 0; i < trailers.Count; i++) {
					if (trailers[i].buyPrice > counter) {
						counter = trailers[i].buyPrice;
						resType = trailers[i].type;
					}
				}
			}
		} else {
			resType = trailers[UnityEngine.Random.Range(0, trailers.Count)].type;
		}

		return resType;
	}

	/// <summary>
	/// Expects the jobs to exist already, for example after reading availableJobs. An index past
	/// the end only logs a warning.
	/// </summary>
	public void GenerateJobWithIndex(int index) {
		if (index < jobs.Count) {
			jobs[index] = GenerateNewJob();
		} else {
			Debug.LogWarning("Cant generate that index!");
		}
	}

	private int CountMatchingJobs() {
		int counter = 0;
		foreach (var job in jobs) {
			if (job.experienceLevel <= DataManager.Instance.playerData.level && TrailerData.TrailerOwned(job.cargo.trailer_type)) {
				counter++;
			}
		}

		return	counter;
	}

	private JobData GenerateNewJob() {
		int playerLevel = DataManager.Instance.playerData.level;

		// Levels past the end of the table have no distance limit; otherwise level n reads entry
		// n-1, so level 3 uses index 2.
		float maxDist = playerLevel > Props.GD_JOB_MAX_DIST_PER_LEVEL.Length ? float.MaxValue : Props.GD_JOB_MAX_DIST_PER_LEVEL[playerLevel - 1];
		maxDist /= Props.NEW_JOB_RADIUS_FACTOR;

		List<CityData> toCities = DataManager.Instance.cities.FindAll(x => { return this.distances[x.ID] <= maxDist && !(x.ID == this.ID); });
		if (toCities.Count < 1) {
			Debug.LogError("Cant find any possible Destination for Jobs!");
		}
		CityData toCity = toCities[UnityEngine.Random.Range(0, toCities.Count)];
		CityData fromCity = this;

		int minCargoLevel = 1;
		// Once any current job can be taken, cargo is capped at the player's level; otherwise the
		// cap is one level higher half the time, because the int Random.Range excludes its
		// maximum. GenerateJobs starts each batch empty, so its first job always gets this chance.
		int maxCargoLevel = (CountMatchingJobs() > 0) ? playerLevel : playerLevel + UnityEngine.Random.Range(0, 2);

		List<CargoData> cargo = DataManager.Instance.cargo.FindAll(x => { return x.minLevel >= minCargoLevel && !(x.minLevel > maxCargoLevel) && x.AvailableIn(this); });

		CargoData newCargo;
		do {
			// While no current job can be taken, cargo is drawn again until its trailer is owned;
			// the outer loop then repeats the whole pick with a chance of about 30%.
			do {
				newCargo = cargo[UnityEngine.Random.Range(0, cargo.Count)];
			} while (CountMatchingJobs() == 0 && !TrailerData.TrailerOwned(newCargo.trailer_type));
		} while (UnityEngine.Random.Range(0f, 1f) < 0.3f);

		// 1 to 5 plus 1 to 4, divided by 10, gives 0.2 to 0.9.
		float progressPerSec = ((float)UnityEngine.Random.Range(1, 6) + (float)UnityEngine.Random.Range(1, 5)) / 10f;


		int fromID = fromCity.ID;
		int toID = toCity.ID;
		// Jobs between the cities with IDs 16 and 23, in either direction, pay a flat 1 instead of
		// a generated salary.
		bool SiloBugFix = (fromID == 16 && toID == 23) || (fromID == 23 && toID == 16);
		float pay = (SiloBugFix) ? 1f : newCargo.GenerateSalary(true, true);
		JobData job = new JobData(fromCity, toCity, newCargo,
			pay, progressPerSec, newCargo.minLevel, JobData.JobState.NONE);

		return job;
	}

	/// <summary>
	/// Looks for a job at the player's level, or at the highest cargo minLevel when the player is
	/// above it. With a highest cargo level of 10 and player level 12, it looks for a level 10 job.
	/// Returns null if there is none.
	/// </summary>
	private JobData GetClosestJobToPlayerLevel(List<JobData> jobs) {
		
		JobData result = null;
		PlayerData player = DataManager.Instance.playerData;
		List<CargoData> cargo = DataManager.Instance.cargo;

		int maxCargoLevel = 0;
		for (int i = 0; i < cargo.Count; i++)
			if (cargo[i].minLevel > maxCargoLevel)
				maxCargoLevel = cargo[i].minLevel;

		if (player.level > maxCargoLevel) {
			result = jobs.Find(x => { return x.experienceLevel == maxCargoLevel; } );
		} else {
			result = jobs.Find(x => { return x.experienceLevel == player.level; } );
		}

		return	result;
	}

	public static CityData Create(int id, JSONDict<string, object> config) {
		List<int> distances = new List<int>();
		List<object> d = (config.Get(KEY_DISTANCES)) as List<object>;
		foreach (var item in d) {
			distances.Add(Convert.ToInt32(item));
		}

		// A missing teleport key becomes -1, which IsTeleport reads as no teleport, so configs
		// written by Export read back unchanged.
		return new CityData(
			config.GetInt(KEY_ID),
			config.GetStr(KEY_NAME),
			new Vector2(config.GetFloat(KEY_POS_X), config.GetFloat(KEY_POS_Y)),
			config.GetInt(KEY_NODE_ID),
			config.GetBool(KEY_ISCITY),
			distances.ToArray(),
			(config.ContainsKey(KEY_TELEPORT)) ? config.GetInt(KEY_TELEPORT) : -1
		);
	}

	/// <summary>
	/// Save data holds only the unlocked flag; the rest comes from the config through Create.
	/// </summary>
	public Dictionary<string, object> Serialize() {
		Dictionary<string, object> data = new Dictionary<string, object>();

		data[KEY_UNLOCKED] = unlocked;

		return	data;
	}

	public void Deserialize(JSONDict<string, object> dict) {
		unlocked = dict.GetBool(KEY_UNLOCKED);
	}

	public Dictionary<string, object> Export() {
		Dictionary<string, object> result = new Dictionary<string, object>();

		result[KEY_ID] = ID;
		result[KEY_NAME] = name;
		result[KEY_POS_X] = position.x;
		result[KEY_POS_Y] = position.y;
		result[KEY_NODE_ID] = nodeID;
		result[KEY_ISCITY] = isCity;
		result[KEY_DISTANCES] = distances;
		result[KEY_TELEPORT] = teleportTo;

		return	result;
	}
}
