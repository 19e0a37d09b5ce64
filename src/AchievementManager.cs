/*
 * Keeps local progress for every achievement ID and forwards completions to the online achievement
 * service. The constructor fills one AchievementLocalData per ID with a threshold, some taken from
 * DataManager.Instance list sizes, so those lists must be loaded before construction. Each Check
 * method computes a current value, usually a running total stored in one tier's record, and feeds
 * that same value to every tier of its group through updateAchievement, which submits once the
 * threshold is reached and a platform is signed in. Serialize and Deserialize save and restore the
 * records in a flat dictionary keyed by ID index, and OnAchievementReported records the service's
 * confirmation.
 */
using UnityEngine;
using System.Collections.Generic;

[UnityEngine.SerializeField]
public class AchievementManager
{
    /// <summary>
    /// Values are used as indices into achievementLocalData; UNDEFINED at 0 gets no record and MAX
    /// is the array size, so new IDs must go before MAX. CheckLevel relies on the REACH_LEVEL
    /// entries being contiguous and last.
    /// </summary>
    public enum ID
    {
        UNDEFINED = 0,

        UNLOCK_CITIES_50_PERCENT,
        UNLOCK_CITIES_100_PERCENT,

        UNLOCK_GARAGES_50_PERCENT,
        UNLOCK_GARAGES_100_PERCENT,

        UNLOCK_TRAILERS_50_PERCENT,
        UNLOCK_TRAILERS_100_PERCENT,

        MONEY_EARNED_100_K,
        MONEY_EARNED_500_K,
        MONEY_EARNED_1000_K,

        MONEY_SPEND_100_K,
        MONEY_SPEND_500_K,
        MONEY_SPEND_1000_K,

        DRIVEN_KM_100,
        DRIVEN_KM_1000,
        DRIVEN_KM_10000,

        DRIVEN_MAX_SPEED_130,
        DRIVEN_MAX_SPEED_140,
        DRIVEN_MAX_SPEED_150,

        DRIVEN_ACCIDENTS_10,
        DRIVEN_ACCIDENTS_100,
        DRIVEN_ACCIDENTS_1000,

        DRIVEN_WITHOUT_ACCIDENT_10,
        DRIVEN_WITHOUT_ACCIDENT_100,
        DRIVEN_WITHOUT_ACCIDENT_1000,

        JOB_DONE_1,
        JOB_DONE_10,
        JOB_DONE_100,

        DROVE_ALL_TRUCKS,

        REACH_LEVEL_2,
        REACH_LEVEL_3,
        REACH_LEVEL_4,
        REACH_LEVEL_5,
        REACH_LEVEL_6,
        REACH_LEVEL_7,
        REACH_LEVEL_8,
        REACH_LEVEL_9,
        REACH_LEVEL_10,

        MAX
    }

    /// <summary>
    /// One achievement's local progress: the value fed in last, the threshold at which it counts as
    /// earned, and flags for whether it was submitted or is waiting for a sign-in.
    /// </summary>
    public class AchievementLocalData
    {
        public AchievementManager.ID ID;
        public float currentValue;
        public float maxValue;
        /// <summary>
        /// Set true by OnAchievementReported and cleared whenever updateAchievement accepts a
        /// value; it is not saved.
        /// </summary>
        public bool onlineUpdated;
        public bool achieved;
        /// <summary>
        /// True when the threshold has been met but no platform was signed in to submit it, which
        /// lets updateAchievement retry with an unchanged value.
        /// </summary>
        public bool onlinePending;

        public AchievementLocalData(AchievementManager.ID _ID, float _currentValue, float _maxValue)
        {
            ID = _ID;
            currentValue = _currentValue;
            maxValue = _maxValue;
        }

        /// <summary>
        /// Does nothing unless the value changed or a submission is pending. Once the stored value
        /// reaches maxValue and the achievement is not yet achieved, it is marked pending; if
        /// Google Play is connected or the Game Center player is authenticated, it pushes an
        /// analytics event, submits progress as a percentage and marks it achieved. Returns true
        /// only on that submission, e.g. a value of 12 against a threshold of 10 submits 120. After
        /// achieved, later values are still stored but the result is false.
        /// </summary>
        public bool updateAchievement(float _newVal)
        {
            if (_newVal != currentValue || onlinePending)
            {
                onlineUpdated = false;
                currentValue = _newVal;

                if (currentValue >= maxValue && achieved == false)
                {
                    onlineUpdated = false;
                    onlinePending = true;
                    if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED || GameCenterManager.IsPlayerAuthenticated)
                    {
                        AnalyticsIntegration.PushEvent("Achievements", "Unlocked", ID.ToString());
                        OSServicesManager.Inst.ScoreManager.SubmitAchievement(OnlineADB.GetFromID(ID).ServiceID, (currentValue / maxValue) * 100);
                        achieved = true;
                        onlinePending = false;
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Key prefixes for the saved dictionary; Serialize appends the ID index, so the current value
    /// for index 5 is stored under "curValue5".
    /// </summary>
    private const string KEY_NUM = "length";
    private const string KEY_ID = "id";
    private const string KEY_CURVALUE = "curValue";
    private const string KEY_MAXVALUE = "maxValue";
    private const string KEY_ONLINEUPDATED = "update";
    private const string KEY_ACHIEVED = "achieved";
    private const string KEY_PENDING = "pending";

    /// <summary>
    /// Indexed by (int)ID; slot 0 stays null, so loops over the array start at 1.
    /// </summary>
    public AchievementLocalData[] achievementLocalData;

    public AchievementManager()
    {
        // construct local data array
        achievementLocalData = new AchievementLocalData[(int)ID.MAX];

        // The half thresholds use integer division, e.g. 7 cities give a threshold of 3, so the 50
        // percent tier is met at 3 unlocked.
        achievementLocalData[(int)AchievementManager.ID.UNLOCK_CITIES_50_PERCENT] = new AchievementLocalData(AchievementManager.ID.UNLOCK_CITIES_50_PERCENT, 0, DataManager.Instance.cities.Count / 2);
        achievementLocalData[(int)AchievementManager.ID.UNLOCK_CITIES_100_PERCENT] = new AchievementLocalData(AchievementManager.ID.UNLOCK_CITIES_100_PERCENT, 0, DataManager.Instance.cities.Count);

        // Garage thresholds are fixed: 3 for the lower tier and Props.GD_MAX_GARAGES for the top.
        achievementLocalData[(int)AchievementManager.ID.UNLOCK_GARAGES_50_PERCENT] = new AchievementLocalData(AchievementManager.ID.UNLOCK_GARAGES_50_PERCENT, 0, 3);
        achievementLocalData[(int)AchievementManager.ID.UNLOCK_GARAGES_100_PERCENT] = new AchievementLocalData(AchievementManager.ID.UNLOCK_GARAGES_100_PERCENT, 0, Props.GD_MAX_GARAGES);

        achievementLocalData[(int)AchievementManager.ID.UNLOCK_TRAILERS_50_PERCENT] = new AchievementLocalData(AchievementManager.ID.UNLOCK_TRAILERS_50_PERCENT, 0, DataManager.Instance.trailers.Count / 2);
        achievementLocalData[(int)AchievementManager.ID.UNLOCK_TRAILERS_100_PERCENT] = new AchievementLocalData(AchievementManager.ID.UNLOCK_TRAILERS_100_PERCENT, 0, DataManager.Instance.trailers.Count);

        achievementLocalData[(int)AchievementManager.ID.MONEY_EARNED_100_K] = new AchievementLocalData(AchievementManager.ID.MONEY_EARNED_100_K, 0, 100000);
        achievementLocalData[(int)AchievementManager.ID.MONEY_EARNED_500_K] = new AchievementLocalData(AchievementManager.ID.MONEY_EARNED_500_K, 0, 500000);
        achievementLocalData[(int)AchievementManager.ID.MONEY_EARNED_1000_K] = new AchievementLocalData(AchievementManager.ID.MONEY_EARNED_1000_K, 0, 1000000);

        achievementLocalData[(int)AchievementManager.ID.MONEY_SPEND_100_K] = new AchievementLocalData(AchievementManager.ID.MONEY_SPEND_100_K, 0, 100000);
        achievementLocalData[(int)AchievementManager.ID.MONEY_SPEND_500_K] = new AchievementLocalData(AchievementManager.ID.MONEY_SPEND_500_K, 0, 500000);
        achievementLocalData[(int)AchievementManager.ID.MONEY_SPEND_1000_K] = new AchievementLocalData(AchievementManager.ID.MONEY_SPEND_1000_K, 0, 1000000);

        achievementLocalData[(int)AchievementManager.ID.DRIVEN_KM_100] = new AchievementLocalData(AchievementManager.ID.DRIVEN_KM_100, 0, 100);
        achievementLocalData[(int)AchievementManager.ID.DRIVEN_KM_1000] = new AchievementLocalData(AchievementManager.ID.DRIVEN_KM_1000, 0, 1000);
        achievementLocalData[(int)AchievementManager.ID.DRIVEN_KM_10000] = new AchievementLocalData(AchievementManager.ID.DRIVEN_KM_10000, 0, 10000);

        achievementLocalData[(int)AchievementManager.ID.DRIVEN_MAX_SPEED_130] = new AchievementLocalData(AchievementManager.ID.DRIVEN_MAX_SPEED_130, 0, 130);
        achievementLocalData[(int)AchievementManager.ID.DRIVEN_MAX_SPEED_140] = new AchievementLocalData(AchievementManager.ID.DRIVEN_MAX_SPEED_140, 0, 140);
        achievementLocalData[(int)AchievementManager.ID.DRIVEN_MAX_SPEED_150] = new AchievementLocalData(AchievementManager.ID.DRIVEN_MAX_SPEED_150, 0, 150);

        achievementLocalData[(int)AchievementManager.ID.DRIVEN_ACCIDENTS_10] = new AchievementLocalData(AchievementManager.ID.DRIVEN_ACCIDENTS_10, 0, 10);
        achievementLocalData[(int)AchievementManager.ID.DRIVEN_ACCIDENTS_100] = new AchievementLocalData(AchievementManager.ID.DRIVEN_ACCIDENTS_100, 0, 100);
        achievementLocalData[(int)AchievementManager.ID.DRIVEN_ACCIDENTS_1000] = new AchievementLocalData(AchievementManager.ID.DRIVEN_ACCIDENTS_1000, 0, 1000);

        achievementLocalData[(int)AchievementManager.ID.DRIVEN_WITHOUT_ACCIDENT_10] = new AchievementLocalData(AchievementManager.ID.DRIVEN_WITHOUT_ACCIDENT_10, 0, 10);
        achievementLocalData[(int)AchievementManager.ID.DRIVEN_WITHOUT_ACCIDENT_100] = new AchievementLocalData(AchievementManager.ID.DRIVEN_WITHOUT_ACCIDENT_100, 0, 100);
        achievementLocalData[(int)AchievementManager.ID.DRIVEN_WITHOUT_ACCIDENT_1000] = new AchievementLocalData(AchievementManager.ID.DRIVEN_WITHOUT_ACCIDENT_1000, 0, 1000);

        achievementLocalData[(int)AchievementManager.ID.JOB_DONE_1] = new AchievementLocalData(AchievementManager.ID.JOB_DONE_1, 0, 1);
        achievementLocalData[(int)AchievementManager.ID.JOB_DONE_10] = new AchievementLocalData(AchievementManager.ID.JOB_DONE_10, 0, 10);
        achievementLocalData[(int)AchievementManager.ID.JOB_DONE_100] = new AchievementLocalData(AchievementManager.ID.JOB_DONE_100, 0, 100);

        achievementLocalData[(int)AchievementManager.ID.DROVE_ALL_TRUCKS] = new AchievementLocalData(AchievementManager.ID.DROVE_ALL_TRUCKS, 0, DataManager.Instance.trucks.Count);

        achievementLocalData[(int)AchievementManager.ID.REACH_LEVEL_2] = new AchievementLocalData(AchievementManager.ID.REACH_LEVEL_2, 0, 2);
        achievementLocalData[(int)AchievementManager.ID.REACH_LEVEL_3] = new AchievementLocalData(AchievementManager.ID.REACH_LEVEL_3, 0, 3);
        achievementLocalData[(int)AchievementManager.ID.REACH_LEVEL_4] = new AchievementLocalData(AchievementManager.ID.REACH_LEVEL_4, 0, 4);
        achievementLocalData[(int)AchievementManager.ID.REACH_LEVEL_5] = new AchievementLocalData(AchievementManager.ID.REACH_LEVEL_5, 0, 5);
        achievementLocalData[(int)AchievementManager.ID.REACH_LEVEL_6] = new AchievementLocalData(AchievementManager.ID.REACH_LEVEL_6, 0, 6);
        achievementLocalData[(int)AchievementManager.ID.REACH_LEVEL_7] = new AchievementLocalData(AchievementManager.ID.REACH_LEVEL_7, 0, 7);
        achievementLocalData[(int)AchievementManager.ID.REACH_LEVEL_8] = new AchievementLocalData(AchievementManager.ID.REACH_LEVEL_8, 0, 8);
        achievementLocalData[(int)AchievementManager.ID.REACH_LEVEL_9] = new AchievementLocalData(AchievementManager.ID.REACH_LEVEL_9, 0, 9);
        achievementLocalData[(int)AchievementManager.ID.REACH_LEVEL_10] = new AchievementLocalData(AchievementManager.ID.REACH_LEVEL_10, 0, 10);
    }
    
    /// <summary>
    /// call when game starts or even online achievements are disabled. useful to check if event happen during offline mode
    /// </summary>
    public void CheckForAchievements()
    {
        // Every check runs with a zero increment, so each group re-feeds its stored total; a
        // pending achievement with an unchanged value is submitted now if a platform has since
        // been signed in.
        Debug.LogWarning("### CheckForAllAchievements");

        CheckCity();
        CheckGarages();
        CheckTrailers();

        CheckMoneyEarned();
        CheckMoneySpend();

        CheckAccidents(0);
        CheckTimeWithoutAccident();

        CheckDrivenKilometers(DataManager.Instance.playerData.DrivenKilometers);
        CheckMaxSpeed(0);

        CheckJob();

        CheckAllTrucks(0);

        CheckLevel(DataManager.Instance.playerData.level);
    }

    // ##### check after levelload
    public void CheckCity()
    {
        float val = 0;

        // just count the unlocked Cities
        val = DataManager.Instance.cities.FindAll(delegate(CityData x) { bool b = true; return x.unlocked == b; }).Count;

        Debug.LogWarning("### CheckCity: " + val);

        if (achievementLocalData[(int)AchievementManager.ID.UNLOCK_CITIES_100_PERCENT].updateAchievement(val) == true)
        {
            Debug.Log("Achievements: You've unlocked 100% of all Cities");
        }

        if (achievementLocalData[(int)AchievementManager.ID.UNLOCK_CITIES_50_PERCENT].updateAchievement(val) == true)
        {
            Debug.Log("Achievements: You've unlocked 50% of all Cities");
        }
    }

    // ##### check after levelload
    public void CheckGarages()
    {
        float val = 0;

        // just count the owned Garages
        val = DataManager.Instance.garages.Count;

        Debug.LogWarning("### CheckGarages: " + val);

        if (achievementLocalData[(int)AchievementManager.ID.UNLOCK_GARAGES_50_PERCENT].updateAchievement(val) == true)
        {
            Debug.Log("Achievements: You've unlocked 50% of all Garages");
        }

        if (achievementLocalData[(int)AchievementManager.ID.UNLOCK_GARAGES_100_PERCENT].updateAchievement(val) == true)
        {
            Debug.Log("Achievements: You've unlocked 100% of all Garages");
        }
    }


    // ##### check after levelload
    public void CheckTrailers()
    {
        int val = 0;

        // just count the unlocked Trailers
        val = DataManager.Instance.trailers.FindAll(delegate(TrailerData x) { return DataManager.Instance.playerData.level >= x.levelRequirement; }).Count;

        Debug.LogWarning("### CheckTrailers: " + val);

        if (achievementLocalData[(int)AchievementManager.ID.UNLOCK_TRAILERS_50_PERCENT].updateAchievement(val) == true)
        {
            Debug.Log("Achievements: You've unlocked 50% of all Trailers");
        }

        if (achievementLocalData[(int)AchievementManager.ID.UNLOCK_TRAILERS_100_PERCENT].updateAchievement(val) == true)
        {
            Debug.Log("Achievements: You've unlocked 100% of all Trailers");
        }
    }

    // ##### check after every job
    public void CheckMoneyEarned(int amount = 0)
    {
        // The running total lives in the 1000_K record; amount is added and the sum is fed to all
        // three tiers, keeping their current values equal. With 480,000 stored and 30,000 added,
        // 510,000 reaches the 500K threshold.
        float val = achievementLocalData[(int)AchievementManager.ID.MONEY_EARNED_1000_K].currentValue;
        val += amount;

        if (achievementLocalData[(int)AchievementManager.ID.MONEY_EARNED_100_K].updateAchievement(val) == true)
        {
            Debug.Log("Achievement: You've earned 100.000 tc");
        }

        if (achievementLocalData[(int)AchievementManager.ID.MONEY_EARNED_500_K].updateAchievement(val) == true)
        {
            Debug.Log("Achievement: You've earned 500.000 tc");
        }

        if (achievementLocalData[(int)AchievementManager.ID.MONEY_EARNED_1000_K].updateAchievement(val) == true)
        {
            Debug.Log("Achievement: You've earned 1.000.000 tc");
        }
    }


    // ##### check after every job
    public void CheckMoneySpend(int amount = 0)
    {
        // Same running-total scheme as CheckMoneyEarned, kept in the MONEY_SPEND_1000_K record.
        float val = achievementLocalData[(int)AchievementManager.ID.MONEY_SPEND_1000_K].currentValue;
        val += amount;

        if (achievementLocalData[(int)AchievementManager.ID.MONEY_SPEND_100_K].updateAchievement(val) == true)
        {
            Debug.Log("Achievement: You've spend 100.000 tc");
        }

        if (achievementLocalData[(int)AchievementManager.ID.MONEY_SPEND_500_K].updateAchievement(val) == true)
        {
            Debug.Log("Achievement: You've spend 500.000 tc");
        }

        if (achievementLocalData[(int)AchievementManager.ID.MONEY_SPEND_1000_K].updateAchievement(val) == true)
        {
            Debug.Log("Achievement: You've spend 1.000.000 tc");
        }
    }

    public void CheckAccidents(int accidents = 1)
    {
        // The running accident count is kept in the 1000 tier; the default argument adds one
        // accident per call.
        float val = achievementLocalData[(int)AchievementManager.ID.DRIVEN_ACCIDENTS_1000].currentValue;
        val += accidents;

        if (achievementLocalData[(int)AchievementManager.ID.DRIVEN_ACCIDENTS_10].updateAchievement(val) == true)
        {
            Debug.Log("Achievement: You did 10 Accidents");
        }

        if (achievementLocalData[(int)AchievementManager.ID.DRIVEN_ACCIDENTS_100].updateAchievement(val) == true)
        {
            Debug.Log("Achievement: You did 100 Accidents");
        }

        if (achievementLocalData[(int)AchievementManager.ID.DRIVEN_ACCIDENTS_1000].updateAchievement(val) == true)
        {
            Debug.Log("Achievement: You did 1000 Accidents");
        }
    }

    /// <summary>
    /// Checks the time without accident.
    /// </summary>
    /// <param name="amount">kilometers driven without accident to add</param>
    public void CheckTimeWithoutAccident(float amount = 0)
    {
        // The distance total is kept in the 1000 tier; AccidentMeter.AddExperience passes the
        // kilometers of each award interval.
        float val = achievementLocalData[(int)AchievementManager.ID.DRIVEN_WITHOUT_ACCIDENT_1000].currentValue;
        val += amount;

        if (achievementLocalData[(int)AchievementManager.ID.DRIVEN_WITHOUT_ACCIDENT_10].updateAchievement(val) == true)
        {
            Debug.Log("Achievement: You drove 10 KM without an accident");
        }

        if (achievementLocalData[(int)AchievementManager.ID.DRIVEN_WITHOUT_ACCIDENT_100].updateAchievement(val) == true)
        {
            Debug.Log("Achievement: You drove 500 KM without an accident");
        }

        if (achievementLocalData[(int)AchievementManager.ID.DRIVEN_WITHOUT_ACCIDENT_1000].updateAchievement(val) == true)
        {
            Debug.Log("Achievement: You drove 50000 KM without an accident");
        }
    }

    public void CheckDrivenKilometers(float kilometers)
    {
        // Takes an absolute kilometer value rather than an increment, so callers pass the player's
        // stored total.
        if (achievementLocalData[(int)AchievementManager.ID.DRIVEN_KM_100].updateAchievement(kilometers) == true)
        {
            Debug.Log("Achievement: You drove 100 KM");
        }

        if (achievementLocalData[(int)AchievementManager.ID.DRIVEN_KM_1000].updateAchievement(kilometers) == true)
        {
            Debug.Log("Achievement: You drove 50000 KM");
        }

        if (achievementLocalData[(int)AchievementManager.ID.DRIVEN_KM_10000].updateAchievement(kilometers) == true)
        {
            Debug.Log("Achievement: You drove 10000000 KM");
        }
    }

    /// <summary>
    /// Checks the max speed.
    /// </summary>
    /// <param name="amount">km/h or mp/h depending on "SettingData.UseKm"</param>
    public void CheckMaxSpeed(float amount)
    {
        // Scales the amount by Props.KM_PER_MILES when miles are in use, so the thresholds are
        // compared against kilometer-based values.
        if (SettingData.UseKm == false)
            amount *= Props.KM_PER_MILES;

        // Keeps the highest speed seen: the stored top-tier value is replaced only by a higher or
        // equal amount, e.g. stored 135 and a new 128 leaves 135.
        float val = achievementLocalData[(int)AchievementManager.ID.DRIVEN_MAX_SPEED_150].currentValue;

        if(amount >= val)
        {
            val = amount;
        }

        if (achievementLocalData[(int)AchievementManager.ID.DRIVEN_MAX_SPEED_130].updateAchievement(val) == true)
        {
            Debug.Log("Achievement: You drove 80 Km/h... with a truck... !!!");
        }

        if (achievementLocalData[(int)AchievementManager.ID.DRIVEN_MAX_SPEED_140].updateAchievement(val) == true)
        {
            Debug.Log("Achievement: You drove 120 Km/h... with a truck... !!!!");
        }

        if (achievementLocalData[(int)AchievementManager.ID.DRIVEN_MAX_SPEED_150].updateAchievement(val) == true)
        {
            Debug.Log("Achievement: You are Incredible you drove 180 Km/h... with a truck... !!!!!");
        }
    }

    public void CheckJob(int amount = 0)
    {
        // The job count is stored in the JOB_DONE_1 record, unlike the other groups, and amount is
        // added to it.
        float val = achievementLocalData[(int)AchievementManager.ID.JOB_DONE_1].currentValue;
        val += amount;

        if (achievementLocalData[(int)AchievementManager.ID.JOB_DONE_1].updateAchievement(val) == true)
        {
            Debug.Log("Achievement: You did 1 Jobs");
        }

        if (achievementLocalData[(int)AchievementManager.ID.JOB_DONE_10].updateAchievement(val) == true)
        {
            Debug.Log("Achievement: You did 10 Jobs");
        }

        if (achievementLocalData[(int)AchievementManager.ID.JOB_DONE_100].updateAchievement(val) == true)
        {
            Debug.Log("Achievement: You did 100 Jobs");
        }
    }

    /// <summary>
    /// Checks the level. called after levelload: If you reach a new level all achievements from below are getting unlock
    /// </summary>
    /// <param name="level">Level.</param>
    public void CheckLevel(int level)
    {
        // Runs from REACH_LEVEL_2 to the end of the array; each record's threshold is its own
        // level, so level 5 meets the thresholds of levels 2 to 5 on one call. The logged level is
        // recovered from the index, e.g. REACH_LEVEL_4 gives 2 + 2 = 4.
        for (var i = (int)ID.REACH_LEVEL_2; i < (int)ID.MAX; i++)
        {
            if (achievementLocalData[i].updateAchievement(level))
            {
                Debug.Log("Achievement: You reached Level " + (i - (int)ID.REACH_LEVEL_2 + 2));
            }
        }
    }

    /// <summary>
    /// Checks all truckIDs. called when new truck found: an ID that is "registered" in here is "used"
    /// </summary>
    /// <param name="truckID">If a truck is used (departed) which is "Not in the used List" it is added to the list</param>
    public void CheckAllTrucks(int truckID)
    {
        // The list holds no duplicates, so its count is the number of distinct trucks used,
        // compared against the number of trucks in DataManager.
        if (!DataManager.Instance.playerData.usedTrucksList.Contains(truckID))
        {
            DataManager.Instance.playerData.usedTrucksList.Add(truckID);
        }

        if (achievementLocalData[(int)AchievementManager.ID.DROVE_ALL_TRUCKS].updateAchievement(DataManager.Instance.playerData.usedTrucksList.Count) == true)
        {
            Debug.Log("Achievements: You've unlocked 100% of all Trucks");
        }
    }

    /// <summary>
    /// Searches the array for the given ID. If found, nothing is stored -> return 0.
    /// If not found, the ID is stored in the first free (-1) slot and 1 is returned.
    /// </summary>
    /// <returns>1 if the ID was newly stored, otherwise 0.</returns>
    /// <param name="array">Array.</param>
    /// <param name="ID">ID to look for.</param>
    private int CheckForID(int[] array, int ID)
    {
        // -1 marks a free slot; if the ID is absent and no slot is free, the array is left as it
        // is and 0 is returned.
        int vFindex = array.Length;
        int vStatus = 0;
        bool vAlreadyExistInList = false;
        int i;

        for (i = 0; i < vFindex; i++)
        {
            if (array[i] == ID)
            {
                vAlreadyExistInList = true;
                break;
            }
        }
        if (vAlreadyExistInList == false)
        {
            for (i = 0; i < vFindex; i++)
            {
                if (array[i] == -1)
                {
                    array[i] = ID;
                    vStatus = 1;
                    break;
                }
            }
        }

        return vStatus;
    }

    // Serializer/Deserializer

    public Dictionary<string, object> Serialize()
    {
        // Writes the array length under "length", then for each index from 1 its ID, current
        // value, threshold and achieved and pending flags; onlineUpdated is not written.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data[KEY_NUM] = achievementLocalData.Length;
        for (int i = 1; i < (int)ID.MAX; i++)
        {
            data[KEY_ID + i] = (int)achievementLocalData[i].ID;
            data[KEY_CURVALUE + i] = achievementLocalData[i].currentValue;
            data[KEY_MAXVALUE + i] = achievementLocalData[i].maxValue;
            data[KEY_ACHIEVED+ i] = achievementLocalData[i].achieved;
            data[KEY_PENDING+ i] = achievementLocalData[i].onlinePending;
       }

        return data;
    }

    public void Deserialize(MiniJSON.JSONDict<string, object> data)
    {
	    // A length mismatch is only logged; loading continues over the current array, reading keys
	    // by index.
	    int num = data.GetInt(KEY_NUM);
        
        if(achievementLocalData.Length != num)
            Debug.LogError("AchievementManager: Number of achievements mismatch");

        for (int i = 1; i < achievementLocalData.Length; i++)
        {
            // Saved IDs and thresholds replace those set by the constructor, so a threshold
            // derived from a list size keeps its saved value.
            achievementLocalData[i].ID = (AchievementManager.ID)(data.GetInt(KEY_ID + i));
            achievementLocalData[i].currentValue = data.GetFloat(KEY_CURVALUE + i);
            achievementLocalData[i].maxValue = data.GetFloat(KEY_MAXVALUE + i);
            achievementLocalData[i].achieved = data.GetBool(KEY_ACHIEVED + i);
            achievementLocalData[i].onlinePending = data.GetBool(KEY_PENDING + i);
        }
    }

    /// <summary>
    /// Called when the service confirms a submission; only the onlineUpdated flag changes.
    /// </summary>
    public void OnAchievementReported(AchievementManager.ID _id)
    {
        achievementLocalData[(int)_id].onlineUpdated = true;
        Debug.Log("[AchievementManager]: " + _id + " submit received :)");
    }
}
