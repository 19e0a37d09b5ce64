/*
 * Builds one lazily created instance that loads the static city, driver, truck, trailer and cargo
 * tables from Resources, then keeps per-profile progress on top of those same objects. Saving
 * gathers player, achievements, cities, garages, tutorial flags, drivers, encountered trucks,
 * bought trailers and archived jobs into one JSON object and writes it to a per-slot file under
 * the persistent data path. Loading applies a saved file back onto the config-built objects, so
 * the tables must be loaded first, which Init does. Reads try the main file, then a sibling
 * "backup" file, and delete any file that fails to parse. User settings live in a separate JSON
 * file read in Init and written on demand.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Entrypoint for the data management. This is where the savegame is read and written every time
/// </summary>
public sealed class DataManager
{
	#region SETTINGS BEGIN
	// Version constraint. This is used, when the incompatible versions get loaded.
	// For small changes, ignore this! Must be updated after the milestone release. Version x.5 means at least one feature got added/updated, x.0 ist a BIG release!
	public static readonly float version = 6.2f;
	
	/// <summary>
	/// Returns the static version; SaveGame stores it in every file and LoadGame rejects any file
	/// whose stored value is not exactly equal.
	/// </summary>
	public float GameVersion => version;
	#endregion SETTINGS END
	
	/// <summary>
	/// Set true by SaveCurrentGame just before SaveGame, set false once SaveGame has written the
	/// file or skipped it, and reset in Init; BackUpSaveGame does nothing while it is true.
	/// </summary>
	public static bool saveOngoing
	{
		get; private set;
	}

	/// <summary>
	/// Sentinel passed in place of a slot number; FilterPID swaps it for msCurrentProfile, so calls
	/// with it follow whatever SetCurrentProfile chose last.
	/// </summary>
	public const int CURRENT_PROFILE_ID = -666;

	// Path constants
	private static string CONFIG_PATH = "Config/";
	private string PATH_CITYDATA = CONFIG_PATH + "citydata";
	private string PATH_DRIVERDATA = CONFIG_PATH + "driverdata";
	private string PATH_TRUCKDATA = CONFIG_PATH + "truckdata";
	private string PATH_TRAILERDATA = CONFIG_PATH + "trailerdata";
	private string PATH_CARGODATA = CONFIG_PATH + "cargodata";
	/// <summary>
	/// GetPath appends "_&lt;slot&gt;.save" and the backup path appends "backup" to that, e.g. slot
	/// 2 gives ".../savegame_2.save" and ".../savegame_2.savebackup".
	/// </summary>
	private static readonly string PATH_SAVEGAME_NAME = Application.persistentDataPath + "/savegame";
	private readonly string PATH_SETTINGS = Application.persistentDataPath + "/settings.cfg";

	/// <summary>
	/// JSON keys
	/// </summary>
	private const string KEY_VERSION = "version";
	/// <summary>
	/// The key text must stay as written, because LoadGame reads the timestamp of existing files
	/// under this same key.
	/// </summary>
	private const string KEY_TIMESTAMP = "timespamp";
	private const string KEY_PLAYER = "player";
	private const string KEY_CITIES = "cities";
	private const string KEY_DRIVERS = "drivers";
	private const string KEY_GARAGES = "garages";
	private const string KEY_ARCHIVEDJOBS = "archivedJobs";
	private const string KEY_ACHIEVEMENTS = "achievements";
	private const string KEY_PLAYER_TRUCKS = "trucks";
	private const string KEY_PLAYER_TRAILERS = "trailers";
	private const string KEY_SMV_COMPLETED_POPUPS = "smvCompletedPopUps";

	// Currently selected character slot
	protected static int msCurrentProfile = 1;
	// Set to TRUE when gameLoaded. Used to prevent that StartGame is called multiple times (every time a player selects a truck for example)
	public static bool gameLoaded = false;

	/// <summary>
	/// Data models
	/// </summary>
	public int timespamp;
	public PlayerData playerData;
	public AchievementManager achievements;
	public List<CityData> cities;
	public List<DriverData> drivers;
	public List<GarageData> garages;
	public List<TruckData> trucks;
	public List<CargoData> cargo;
	public List<TrailerData> trailers;
	public List<JobData> archivedJobs;
	public List<CargoData> archivedCargo;
    public SettingData settings;

	//used for FirtSinglePlayerLoading showcase
	public List<bool> SMVTutorialPopUpsCompleted = new List<bool>(new bool[] { false, false, false, false, false, false, false,
	false, false, false, false, false, false, false, false, false});

	/// <summary>
	/// Example: with msCurrentProfile at 1, FilterPID(CURRENT_PROFILE_ID) returns 1, while
	/// FilterPID(3) returns 3 unchanged.
	/// </summary>
	private static int FilterPID(int _profileID)
	{
		return (CURRENT_PROFILE_ID == _profileID) ? msCurrentProfile : _profileID;
	}

	private static string GetPath(int _profileID)
	{
		// remap ID
		int lTempPID = FilterPID(_profileID);
		
		// return path
		return PATH_SAVEGAME_NAME + "_" + lTempPID + ".save";
	}

	/// <summary>
	/// Affects every later call that passes CURRENT_PROFILE_ID, including SaveCurrentGame and
	/// BackUpSaveGame.
	/// </summary>
	public static void SetCurrentProfile(int pid)
	{
		msCurrentProfile = pid;
	}

	#region SINGLETON BEGIN
	private static DataManager instance = null;

	/// <summary>
	/// The first access builds the object and runs Init, which loads all config tables; after
	/// Destroy the next access does this again from scratch.
	/// </summary>
	public static DataManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new DataManager();
				instance.Init();
			}

			return instance;
		}
	}

	/// <summary>
	/// Removes both the main and backup file of a slot; exceptions are only logged, and a failure
	/// on the main file skips the backup delete since both share one try.
	/// </summary>
	public static void DeleteSavegame(int _profileID)
	{
		try
		{
			string lDataPath = GetPath(_profileID);
			if (File.Exists(lDataPath))
			{
				File.Delete(GetPath(_profileID));
			}

            string lBackupFile = lDataPath + "backup";
            if (File.Exists(lBackupFile))
            {
                File.Delete(lBackupFile);
            }
        }
		catch (Exception e)
		{
			Debug.LogError("Savegame could not be reseted: " + e.Message);
		}
	}

	public static void Destroy()
	{
		instance = null;
	}

	/// <summary>
	/// Order matters: InitGame fills the config lists that LoadGame later writes into by position
	/// or id, then the profile objects start empty, then stored settings replace the defaults.
	/// </summary>
	public void Init()
	{
		Debug.Log("Data manager initialized");

		if(!DebugHelper.IsDistributionBuild)
		{
			Debug.LogWarning("Debug Mode. Disable for milestones and distribution.");
		}

		if(DebugHelper.IsCheatsEnabled)
		{
			Debug.LogWarning("Cheat Mode. Disable for distribution.");
		}

        InitGame();

		playerData = new PlayerData();
		achievements = new AchievementManager();
		garages = new List<GarageData>();
		archivedJobs = new List<JobData>();
		settings = new SettingData();
		
		LoadConfigurationSettings();
		
		saveOngoing = false;
	}

	/// <summary>
	/// Each entry gets the list's current Count as its id before being added, so the first city is
	/// 0, the second 1, and so on; each config's top level must be a JSON array of objects or the
	/// casts throw.
	/// </summary>
	private void InitGame()
	{

		cities = new List<CityData>();
		var citiesList = (List<object>)MiniJSON.Json.Deserialize(ReadConfig(PATH_CITYDATA));
		foreach (MiniJSON.JSONDict<string, object> city in citiesList)
		{
			cities.Add(CityData.Create(cities.Count, (MiniJSON.JSONDict<string, object>)city));
		}

		drivers = new List<DriverData>();
		var driverList = (List<object>)MiniJSON.Json.Deserialize(ReadConfig(PATH_DRIVERDATA));
		foreach (MiniJSON.JSONDict<string, object> driver in driverList)
		{
			drivers.Add(DriverData.Create(drivers.Count, (MiniJSON.JSONDict<string, object>)driver));
		}

		trucks = new List<TruckData>();
		var truckList = (List<object>)MiniJSON.Json.Deserialize(ReadConfig(PATH_TRUCKDATA));
		foreach (MiniJSON.JSONDict<string, object> truck in truckList)
		{
			trucks.Add(TruckData.Create(trucks.Count, (MiniJSON.JSONDict<string, object>)truck));
		}

		trailers = new List<TrailerData>();
		var trailerList = (List<object>)MiniJSON.Json.Deserialize(ReadConfig(PATH_TRAILERDATA));
		foreach (MiniJSON.JSONDict<string, object> trailer in trailerList)
		{
			trailers.Add(TrailerData.Create(trailers.Count, (MiniJSON.JSONDict<string, object>)trailer));
		}
		
		cargo = new List<CargoData>();
		var cargoList = (List<object>)MiniJSON.Json.Deserialize(ReadConfig(PATH_CARGODATA));
		foreach (MiniJSON.JSONDict<string, object> c in cargoList)
		{
			cargo.Add(CargoData.Create(cargo.Count, (MiniJSON.JSONDict<string, object>)c));
		}

		Debug.Log("Game initialized.");
	}
	
	/// <summary>
	/// In presentation builds nothing is saved unless force is true.
	/// </summary>
	public void SaveCurrentGame(bool force = false)
	{
		if (!DebugHelper.IsPresentationBuild || force)
		{
            saveOngoing = true;
            SaveGame(DataManager.CURRENT_PROFILE_ID);
        }
	}

	public void SaveGame(int _profileID)
	{
		// Without a headquarter no file is written at all.
		if(this.playerData.headquarter == null)
		{
			Debug.LogWarning("Player hasn't selected a headquarter yet!");
			saveOngoing = false;
			return;
		}

		// Top-level object of the save file; the timestamp is whole seconds since 1970 from
		// UnbiasedTime, truncated to int.
		var data = new Dictionary<string, object>();

		// version
		data[KEY_VERSION] = version;
		
		// timespamp
		data[KEY_TIMESTAMP] = (int)UnbiasedTime.Instance.Now().Subtract(new DateTime(1970, 1, 1)).TotalSeconds;

		var playerData = this.playerData.Serialize();
		data[KEY_PLAYER] = playerData;

		var achievementMgrData = this.achievements.Serialize();
		data[KEY_ACHIEVEMENTS] = achievementMgrData;

		// Cities are written in list order and LoadGame re-applies them by position, so the order
		// of the city config must stay the same between save and load.
		var cityData = new List<Dictionary<string, object>>();
		foreach(var city in cities)
		{
			cityData.Add(city.Serialize());
		}
		data[KEY_CITIES] = cityData;

		var garageData = new List<Dictionary<string, object>>();
		foreach (var garage in garages)
		{
			garageData.Add(garage.Serialize());
		}
		data[KEY_GARAGES] = garageData;

		data[KEY_SMV_COMPLETED_POPUPS] = SMVTutorialPopUpsCompleted;

		var driversData = new List<Dictionary<string, object>>();
		foreach(var d in drivers)
		{
			driversData.Add(d.Serialize());
		}
		data[KEY_DRIVERS] = driversData;

		// Save truck list
		var trucksData = new List<Dictionary<string, object>>();
		// Trucks are filtered here, but LoadGame finds each entry by its "id" value rather than
		// its position, so skipped trucks simply keep their config state.
		foreach (var truck in trucks)
		{
			// Only include trucks, the player already encountered
			if (truck.bought || truck.unlocked)
			{
				trucksData.Add(truck.Serialize());
			}
		}
		data[KEY_PLAYER_TRUCKS] = trucksData;

		// Save player trailers
		var trailersData = new List<Dictionary<string, object>>();
		foreach (var trailer in trailers)
		{
			// Only include bought trailers for now
			if (trailer.bought)
			{
				trailersData.Add(trailer.Serialize());
			}
		}
		data[KEY_PLAYER_TRAILERS] = trailersData;

		var jobsData = new List<Dictionary<string, object>>();
		foreach(var job in archivedJobs)
		{
			jobsData.Add(job.Serialize());
		}
		data[KEY_ARCHIVEDJOBS] = jobsData;

		// The whole profile is written in one go; write errors are only logged by WriteToFile.
		WriteToFile(GetPath(_profileID), MiniJSON.Json.Serialize(data));

		Debug.Log("Game saved: " + GetPath(_profileID));

		saveOngoing = false;
	}

	/// <summary>
	/// Returns the player name from the main file, falling back to the backup; an empty result
	/// means neither file gave a usable name.
	/// </summary>
	public string CheckForProfileName(int pID)
	{
		string profileName = CheckForSaveGame(pID);
		if(profileName == string.Empty)
		{
			Debug.LogWarning("#IO# Save not found for slot " + pID + ". Trying to use BackUp. (Usually a harmless msg if no error is on the hatch)");
			profileName = CheckForSaveGame(pID, true);
			if(profileName == string.Empty)
			{
				Debug.LogWarning("#IO# BackUp not found for slot " + pID + " (Usually a harmless msg if no error is on the hatch)");
			}
		}
		return profileName;
	}

	/// <summary>
	/// Retrieves the profile name for the given pID, should there be a savegame for that pID
	/// </summary>
	private string CheckForSaveGame(int _profileID, bool useBackUp = false)
	{
		// Any exception while reading, such as invalid JSON leaving data null or a missing player
		// entry, lands in the catch, which deletes the file just read, so a corrupt main file is
		// gone before the backup is tried.
		string saveGameName = string.Empty;
		string lTargetFile = GetPath(_profileID);
		if(useBackUp)
			lTargetFile += "backup";

		try
        {
            if (File.Exists(lTargetFile))
            {
                //read from json

                // Read JSON Contenet, so that we can use it
                MiniJSON.JSONDict<string, object> data = MiniJSON.Json.Deserialize(ReadFromFile(lTargetFile)) as MiniJSON.JSONDict<string, object>;

                // Extract player Name from JSON Content
                MiniJSON.JSONDict<string, object> player = (MiniJSON.JSONDict<string, object>)data.Get(KEY_PLAYER);
                // set the player name at last. If an exception is thrown, the catch should be taken.
                saveGameName = player.GetStr("name");

                // If we just loaded a backup, inform the player
                if (useBackUp && saveGameName != string.Empty)
                {
                    // Shown only when the backup produced a non-empty name, telling the player the
                    // main save was lost.
                    string msg = "Save game " + _profileID + " is irreversible corrupted. BackUp file found!";
                    AndroidMessage.Create("Oooops!", msg);
                    Debug.LogError("#IO# Backup file used for slot " + _profileID);
                }
            }
        }
        catch
        {

            if (File.Exists(lTargetFile))
                File.Delete(lTargetFile);

            if (useBackUp)
            {
                string msg = "Save game " + _profileID + " is irreversible corrupted!";
                AndroidMessage.Create("We are sorry!", msg);
                Debug.LogError("#IO# Backup file broken for slot " + _profileID);
            }
        }

		return saveGameName;
	}

	/// <summary>
	/// Same as DeleteSavegame but on the instance and logged as a warning.
	/// </summary>
	public void ResetSavegame(int _profileID)
	{
		string savegame = GetPath(_profileID);
		string backupFile = savegame + "backup";
		try
		{
            if (File.Exists(savegame))
            {
                File.Delete(savegame);
            }

            if (File.Exists(backupFile))
            {
                File.Delete(backupFile);
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("Save game could not be reseted: " + e.Message);
        }
	}

	/// <summary>
	/// The backup is read only if the main file fails; for example a main file from another version
	/// returns false without being deleted, then the backup is tried.
	/// </summary>
	public bool TryLoadGame(int pID)
	{
		if(!LoadGame(pID) && !LoadGame(pID, true))
			return false;

		return true;
	}

	private bool LoadGame(int _profileID, bool useBackUp = false)
	{
		string lTargetFile = GetPath(_profileID);
		if(useBackUp)
			lTargetFile += "backup";

		try
		{
			MiniJSON.JSONDict<string, object> data = MiniJSON.Json.Deserialize(ReadFromFile(lTargetFile)) as MiniJSON.JSONDict<string, object>;

			// An exact float compare: a file written with 6.2 loads only while version is still
			// 6.2.
			if (data.GetFloat(KEY_VERSION) != version) {
				Debug.LogWarning("Savegame version is out of date!");
				return false;
			}
			
			// timespamp
			timespamp = data.GetInt(KEY_TIMESTAMP);

			var cityList = data.GetList(KEY_CITIES);
			// Bounded by both counts, so extra saved entries or extra config entries are ignored.
			for (int i = 0; i < cities.Count && i < cityList.Count; i++)
			{
				cities[i].Deserialize((MiniJSON.JSONDict<string, object>)cityList[i]);
			}

			// Garages are replaced as a whole, unlike cities and drivers which update existing
			// objects.
			garages = new List<GarageData>();
			var garageList = data.GetList(KEY_GARAGES);
			foreach (var g in garageList)
			{
				garages.Add(GarageData.Create((MiniJSON.JSONDict<string, object>)g));
			}

			// smv pop ups completed list has to be read before all other things
			var messageList = data.GetList(KEY_SMV_COMPLETED_POPUPS);
			// Writes into the fixed list of sixteen flags; a save with more entries throws, which
			// the catch treats as a corrupt file.
			for (int i = 0; i < messageList.Count; i++)
			{
				SMVTutorialPopUpsCompleted[i] = (bool)messageList[i];
			}			

			// Load achievement data before the drivers, whose offline deliveries count in it
			achievements.Deserialize((MiniJSON.JSONDict<string, object>)data.Get(KEY_ACHIEVEMENTS));

			var driverList = data.GetList(KEY_DRIVERS);
			for (int i = 0; i < drivers.Count && i < driverList.Count; i++)
			{
				drivers[i].Deserialize((MiniJSON.JSONDict<string, object>)driverList[i]);
			}

			var truckList = data.GetList(KEY_PLAYER_TRUCKS);
			foreach (MiniJSON.JSONDict<string, object> truckData in truckList)
			{
				var id = truckData.GetInt("id");
				// An id outside the trucks list throws and is handled as a corrupt file; the same
				// holds for trailers below.
				trucks[id].Deserialize(truckData);
			}

			var trailerList = data.GetList(KEY_PLAYER_TRAILERS);
			foreach (MiniJSON.JSONDict<string, object> trailerData in trailerList)
			{
				var id = trailerData.GetInt("id");
				trailers[id].Deserialize(trailerData);
			}

			// Load player data
			playerData.Deserialize((MiniJSON.JSONDict<string, object>)data.Get(KEY_PLAYER));

			// The local name hides the field, hence this.archivedJobs; loaded jobs are appended
			// onto the list Init created.
			var archivedJobs = data.GetList(KEY_ARCHIVEDJOBS);
			foreach(var job in archivedJobs)
			{
				this.archivedJobs.Add(JobData.Create((MiniJSON.JSONDict<string, object>)job));
			}

			Debug.Log("Game loaded from: " + GetPath(_profileID));
			gameLoaded = true;
		}
		catch
		{
			// Values already applied before the exception keep their new state; only the flag and
			// the file are reset here.
			gameLoaded = false;
			// Save corruptet. Remove it!
			if(File.Exists(lTargetFile))
				File.Delete(lTargetFile);
			
			Debug.LogError("#IO# Save game broken for slot " + _profileID + "! Backup file too?: " + useBackUp + ". File gently auto deleted if existed!");
		}
		
		return gameLoaded;
	}
	
	/// <summary>
	/// Returns an empty string when reading fails, so callers then deserialize empty text instead
	/// of receiving an exception here.
	/// </summary>
	private String ReadFromFile(String path)
	{
		String fileContent = string.Empty;
		try
		{
			using (StreamReader sr = new StreamReader(path))
			{
				fileContent = sr.ReadToEnd();
			}
		}
		catch(Exception e)
		{
			Debug.LogError("The file could not be read: " + e.Message);
		}
		
		return fileContent;
	}

	/// <summary>
	/// Backups the save game.
	/// </summary>
	public void BackUpSaveGame()
	{
		// Do not backup while ongoing!
		if(saveOngoing)
			return;

		// Copies the current profile's main file over its backup; when no main file exists the old
		// backup is left alone.
		string lSavegamePath = GetPath(DataManager.CURRENT_PROFILE_ID);
		string lBackupPath = lSavegamePath + "backup";

		// Only copy if we have a current save (backup old shit)
		if(File.Exists(lSavegamePath))
		{
			try
			{
				Debug.LogWarning("#IO# Old save valid. Mega-Power-Ranger-Transformation to the backup!!1");
				// Delete old backup
				if(File.Exists(lBackupPath))
                    File.Delete(lBackupPath);

				// Create new backup
				File.Copy(lSavegamePath, lBackupPath);
			}
			catch(Exception e)
			{
				Debug.LogError("Backup couldn't be created: " + e.Message);
			}
		}
	}

	private void WriteToFile(String path, String data)
	{
		Debug.Log("Write to: " + path);
		try
		{
			// If writing then fails, the error is only logged and the slot has no main file until
			// the next successful save.
			if (File.Exists(path))
			{
				File.Delete(path);
			}
			
			using (StreamWriter sw = new StreamWriter(path))
			{
				sw.Write(data);
			}
		}
		catch (Exception e)
		{
			Debug.LogError("The file could not be written: " + e.Message);
		}
	}
	
	private String ReadConfig(String path)
	{
		// Path is relative to a Resources folder and has no extension, e.g. "Config/citydata".
		TextAsset textAsset = Resources.Load(path) as TextAsset;

		if (textAsset == null)
		{
			Debug.LogError("Can not load Configfile: " + path);
		}

		return textAsset.text;
	}

	/// <summary>
	/// Without a settings file the defaults from the new SettingData stay in place.
	/// </summary>
	public void LoadConfigurationSettings()
	{
        if (File.Exists(PATH_SETTINGS))
        {
            //read from json
            MiniJSON.JSONDict<string, object> data = MiniJSON.Json.Deserialize(ReadFromFile(PATH_SETTINGS)) as MiniJSON.JSONDict<string, object>;
            settings.Deserialize(data);
        }
    }

	/// <summary>
	/// Writes the whole settings object, replacing the previous file.
	/// </summary>
	public void SaveConfigurationSettings()
	{
        WriteToFile(PATH_SETTINGS, MiniJSON.Json.Serialize(settings.Serialize()));
    }
	#endregion
}
