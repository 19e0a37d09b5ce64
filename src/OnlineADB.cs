/*
 * Static lookup table of achievements: a static constructor builds one AchievementData per listed
 * AchievementManager.ID, and two lookups read it, one by that enum value and one by an online
 * service identifier. Each entry pairs the enum value with a name string, a description string, a
 * Game Center identifier and a Google Play identifier. ServiceID returns the Google Play
 * identifier, so GetFromOnlineID matches only those strings. The lookups never change the table.
 */
using System.Collections.Generic;

public static class OnlineADB
{
    /// <summary>
    /// Its properties have protected setters, so outside this class and its subclasses they are set
    /// only by the constructor.
    /// </summary>
    public class AchievementData
    {
        /// <summary>
        /// Arguments are stored as given, without checks; note the positional order is name,
        /// description, Game Center identifier, Google Play identifier, which differs from the
        /// order of the properties.
        /// </summary>
        public AchievementData(AchievementManager.ID _id, string _commonName, string _description, string _gameCenter, string _googlePlay)
        {
            ID = _id;
            CommonName = _commonName;
            Description = _description;
            IDGameCenter = _gameCenter;
            IDGooglePlay = _googlePlay;
        }

        public AchievementManager.ID ID { get; protected set; }
        public string IDGameCenter { get; protected set; }
        public string IDGooglePlay { get; protected set; }
        public string CommonName { get; protected set; }
        public string Description { get; protected set; }

        /// <summary>
        /// IDGameCenter is stored but neither lookup in this class reads it.
        /// </summary>
        public string ServiceID
        {
            get
            {
                return IDGooglePlay;
            }
        }
    }

    /// <summary>
    /// readonly fixes only the reference; entries can still be added or removed through it, and
    /// both lookups read whatever it holds at call time.
    /// </summary>
    public static readonly Dictionary<AchievementManager.ID, AchievementData> ACHIEVEMENTS;
    
    /// <summary>
    /// Runs once, before the first use of the class. Dictionary.Add throws ArgumentException on a
    /// repeated key, which fails the type initializer and makes every later use of OnlineADB throw
    /// TypeInitializationException.
    /// </summary>
    static OnlineADB()
    {
        var _achievements = new Dictionary<AchievementManager.ID, AchievementData>();
        // Every entry follows one pattern: the key and ID are the same enum value, the name and
        // description are that value's name followed by NAME or DESC, the Game Center identifier
        // is the bare name, and the Google Play identifier ends in a two-digit number rising by
        // one per entry, from 01 here to 37 at REACH_LEVEL_10. Keeping those numbers distinct is
        // what lets GetFromOnlineID find a single match.
        _achievements.Add(AchievementManager.ID.UNLOCK_CITIES_50_PERCENT, new AchievementData(AchievementManager.ID.UNLOCK_CITIES_50_PERCENT, "UNLOCK_CITIES_50_PERCENT NAME", "UNLOCK_CITIES_50_PERCENT DESC", "UNLOCK_CITIES_50_PERCENT", "GOOGLE_PLAY_ACHIEVEMENT_ID_01"));
        _achievements.Add(AchievementManager.ID.UNLOCK_CITIES_100_PERCENT, new AchievementData(AchievementManager.ID.UNLOCK_CITIES_100_PERCENT, "UNLOCK_CITIES_100_PERCENT NAME", "UNLOCK_CITIES_100_PERCENT DESC", "UNLOCK_CITIES_100_PERCENT", "GOOGLE_PLAY_ACHIEVEMENT_ID_02"));
        // Garage and trailer unlock entries take numbers 03 to 06, each at 50 and 100 percent like
        // the city pair above.
        _achievements.Add(AchievementManager.ID.UNLOCK_GARAGES_50_PERCENT, new AchievementData(AchievementManager.ID.UNLOCK_GARAGES_50_PERCENT, "UNLOCK_GARAGES_50_PERCENT NAME", "UNLOCK_GARAGES_50_PERCENT DESC", "UNLOCK_GARAGES_50_PERCENT", "GOOGLE_PLAY_ACHIEVEMENT_ID_03"));
        _achievements.Add(AchievementManager.ID.UNLOCK_GARAGES_100_PERCENT, new AchievementData(AchievementManager.ID.UNLOCK_GARAGES_100_PERCENT, "UNLOCK_GARAGES_100_PERCENT NAME", "UNLOCK_GARAGES_100_PERCENT DESC", "UNLOCK_GARAGES_100_PERCENT", "GOOGLE_PLAY_ACHIEVEMENT_ID_04"));
        _achievements.Add(AchievementManager.ID.UNLOCK_TRAILERS_50_PERCENT, new AchievementData(AchievementManager.ID.UNLOCK_TRAILERS_50_PERCENT, "UNLOCK_TRAILERS_50_PERCENT NAME", "UNLOCK_TRAILERS_50_PERCENT DESC", "UNLOCK_TRAILERS_50_PERCENT", "GOOGLE_PLAY_ACHIEVEMENT_ID_05"));
        _achievements.Add(AchievementManager.ID.UNLOCK_TRAILERS_100_PERCENT, new AchievementData(AchievementManager.ID.UNLOCK_TRAILERS_100_PERCENT, "UNLOCK_TRAILERS_100_PERCENT NAME", "UNLOCK_TRAILERS_100_PERCENT DESC", "UNLOCK_TRAILERS_100_PERCENT", "GOOGLE_PLAY_ACHIEVEMENT_ID_06"));
        // Three MONEY_EARNED thresholds take numbers 07 to 09, and the matching MONEY_SPEND
        // thresholds take 10 to 12.
        _achievements.Add(AchievementManager.ID.MONEY_EARNED_100_K, new AchievementData(AchievementManager.ID.MONEY_EARNED_100_K, "MONEY_EARNED_100_K NAME", "MONEY_EARNED_100_K DESC", "MONEY_EARNED_100_K", "GOOGLE_PLAY_ACHIEVEMENT_ID_07"));
        _achievements.Add(AchievementManager.ID.MONEY_EARNED_500_K, new AchievementData(AchievementManager.ID.MONEY_EARNED_500_K, "MONEY_EARNED_500_K NAME", "MONEY_EARNED_500_K DESC", "MONEY_EARNED_500_K", "GOOGLE_PLAY_ACHIEVEMENT_ID_08"));
        _achievements.Add(AchievementManager.ID.MONEY_EARNED_1000_K, new AchievementData(AchievementManager.ID.MONEY_EARNED_1000_K, "MONEY_EARNED_1000_K NAME", "MONEY_EARNED_1000_K DESC", "MONEY_EARNED_1000_K", "GOOGLE_PLAY_ACHIEVEMENT_ID_09"));
        _achievements.Add(AchievementManager.ID.MONEY_SPEND_100_K, new AchievementData(AchievementManager.ID.MONEY_SPEND_100_K, "MONEY_SPEND_100_K NAME", "MONEY_SPEND_100_K DESC", "MONEY_SPEND_100_K", "GOOGLE_PLAY_ACHIEVEMENT_ID_10"));
        _achievements.Add(AchievementManager.ID.MONEY_SPEND_500_K, new AchievementData(AchievementManager.ID.MONEY_SPEND_500_K, "MONEY_SPEND_500_K NAME", "MONEY_SPEND_500_K DESC", "MONEY_SPEND_500_K", "GOOGLE_PLAY_ACHIEVEMENT_ID_11"));
        _achievements.Add(AchievementManager.ID.MONEY_SPEND_1000_K, new AchievementData(AchievementManager.ID.MONEY_SPEND_1000_K, "MONEY_SPEND_1000_K NAME", "MONEY_SPEND_1000_K DESC", "MONEY_SPEND_1000_K", "GOOGLE_PLAY_ACHIEVEMENT_ID_12"));
        // Numbers 13 to 24 go in groups of three: DRIVEN_KM, DRIVEN_MAX_SPEED, DRIVEN_ACCIDENTS
        // and DRIVEN_WITHOUT_ACCIDENT.
        _achievements.Add(AchievementManager.ID.DRIVEN_KM_100, new AchievementData(AchievementManager.ID.DRIVEN_KM_100, "DRIVEN_KM_100 NAME", "DRIVEN_KM_100 DESC", "DRIVEN_KM_100", "GOOGLE_PLAY_ACHIEVEMENT_ID_13"));
        _achievements.Add(AchievementManager.ID.DRIVEN_KM_1000, new AchievementData(AchievementManager.ID.DRIVEN_KM_1000, "DRIVEN_KM_1000 NAME", "DRIVEN_KM_1000 DESC", "DRIVEN_KM_1000", "GOOGLE_PLAY_ACHIEVEMENT_ID_14"));
        _achievements.Add(AchievementManager.ID.DRIVEN_KM_10000, new AchievementData(AchievementManager.ID.DRIVEN_KM_10000, "DRIVEN_KM_10000 NAME", "DRIVEN_KM_10000 DESC", "DRIVEN_KM_10000", "GOOGLE_PLAY_ACHIEVEMENT_ID_15"));
        _achievements.Add(AchievementManager.ID.DRIVEN_MAX_SPEED_130, new AchievementData(AchievementManager.ID.DRIVEN_MAX_SPEED_130, "DRIVEN_MAX_SPEED_130 NAME", "DRIVEN_MAX_SPEED_130 DESC", "DRIVEN_MAX_SPEED_130", "GOOGLE_PLAY_ACHIEVEMENT_ID_16"));
        _achievements.Add(AchievementManager.ID.DRIVEN_MAX_SPEED_140, new AchievementData(AchievementManager.ID.DRIVEN_MAX_SPEED_140, "DRIVEN_MAX_SPEED_140 NAME", "DRIVEN_MAX_SPEED_140 DESC", "DRIVEN_MAX_SPEED_140", "GOOGLE_PLAY_ACHIEVEMENT_ID_17"));
        _achievements.Add(AchievementManager.ID.DRIVEN_MAX_SPEED_150, new AchievementData(AchievementManager.ID.DRIVEN_MAX_SPEED_150, "DRIVEN_MAX_SPEED_150 NAME", "DRIVEN_MAX_SPEED_150 DESC", "DRIVEN_MAX_SPEED_150", "GOOGLE_PLAY_ACHIEVEMENT_ID_18"));
        _achievements.Add(AchievementManager.ID.DRIVEN_ACCIDENTS_10, new AchievementData(AchievementManager.ID.DRIVEN_ACCIDENTS_10, "DRIVEN_ACCIDENTS_10 NAME", "DRIVEN_ACCIDENTS_10 DESC", "DRIVEN_ACCIDENTS_10", "GOOGLE_PLAY_ACHIEVEMENT_ID_19"));
        _achievements.Add(AchievementManager.ID.DRIVEN_ACCIDENTS_100, new AchievementData(AchievementManager.ID.DRIVEN_ACCIDENTS_100, "DRIVEN_ACCIDENTS_100 NAME", "DRIVEN_ACCIDENTS_100 DESC", "DRIVEN_ACCIDENTS_100", "GOOGLE_PLAY_ACHIEVEMENT_ID_20"));
        _achievements.Add(AchievementManager.ID.DRIVEN_ACCIDENTS_1000, new AchievementData(AchievementManager.ID.DRIVEN_ACCIDENTS_1000, "DRIVEN_ACCIDENTS_1000 NAME", "DRIVEN_ACCIDENTS_1000 DESC", "DRIVEN_ACCIDENTS_1000", "GOOGLE_PLAY_ACHIEVEMENT_ID_21"));
        _achievements.Add(AchievementManager.ID.DRIVEN_WITHOUT_ACCIDENT_10, new AchievementData(AchievementManager.ID.DRIVEN_WITHOUT_ACCIDENT_10, "DRIVEN_WITHOUT_ACCIDENT_10 NAME", "DRIVEN_WITHOUT_ACCIDENT_10 DESC", "DRIVEN_WITHOUT_ACCIDENT_10", "GOOGLE_PLAY_ACHIEVEMENT_ID_22"));
        _achievements.Add(AchievementManager.ID.DRIVEN_WITHOUT_ACCIDENT_100, new AchievementData(AchievementManager.ID.DRIVEN_WITHOUT_ACCIDENT_100, "DRIVEN_WITHOUT_ACCIDENT_100 NAME", "DRIVEN_WITHOUT_ACCIDENT_100 DESC", "DRIVEN_WITHOUT_ACCIDENT_100", "GOOGLE_PLAY_ACHIEVEMENT_ID_23"));
        _achievements.Add(AchievementManager.ID.DRIVEN_WITHOUT_ACCIDENT_1000, new AchievementData(AchievementManager.ID.DRIVEN_WITHOUT_ACCIDENT_1000, "DRIVEN_WITHOUT_ACCIDENT_1000 NAME", "DRIVEN_WITHOUT_ACCIDENT_1000 DESC", "DRIVEN_WITHOUT_ACCIDENT_1000", "GOOGLE_PLAY_ACHIEVEMENT_ID_24"));
        // JOB_DONE entries take 25 to 27; DROVE_ALL_TRUCKS takes 28 and is the only entry with no
        // number in its name.
        _achievements.Add(AchievementManager.ID.JOB_DONE_1, new AchievementData(AchievementManager.ID.JOB_DONE_1, "JOB_DONE_1 NAME", "JOB_DONE_1 DESC", "JOB_DONE_1", "GOOGLE_PLAY_ACHIEVEMENT_ID_25"));
        _achievements.Add(AchievementManager.ID.JOB_DONE_10, new AchievementData(AchievementManager.ID.JOB_DONE_10, "JOB_DONE_10 NAME", "JOB_DONE_10 DESC", "JOB_DONE_10", "GOOGLE_PLAY_ACHIEVEMENT_ID_26"));
        _achievements.Add(AchievementManager.ID.JOB_DONE_100, new AchievementData(AchievementManager.ID.JOB_DONE_100, "JOB_DONE_100 NAME", "JOB_DONE_100 DESC", "JOB_DONE_100", "GOOGLE_PLAY_ACHIEVEMENT_ID_27"));
        _achievements.Add(AchievementManager.ID.DROVE_ALL_TRUCKS, new AchievementData(AchievementManager.ID.DROVE_ALL_TRUCKS, "DROVE_ALL_TRUCKS NAME", "DROVE_ALL_TRUCKS DESC", "DROVE_ALL_TRUCKS", "GOOGLE_PLAY_ACHIEVEMENT_ID_28"));
        // REACH_LEVEL entries cover levels 2 to 10 with numbers 29 to 37; an enum value with no
        // Add line here gets null from GetFromID.
        _achievements.Add(AchievementManager.ID.REACH_LEVEL_2, new AchievementData(AchievementManager.ID.REACH_LEVEL_2, "REACH_LEVEL_2 NAME", "REACH_LEVEL_2 DESC", "REACH_LEVEL_2", "GOOGLE_PLAY_ACHIEVEMENT_ID_29"));
        _achievements.Add(AchievementManager.ID.REACH_LEVEL_3, new AchievementData(AchievementManager.ID.REACH_LEVEL_3, "REACH_LEVEL_3 NAME", "REACH_LEVEL_3 DESC", "REACH_LEVEL_3", "GOOGLE_PLAY_ACHIEVEMENT_ID_30"));
        _achievements.Add(AchievementManager.ID.REACH_LEVEL_4, new AchievementData(AchievementManager.ID.REACH_LEVEL_4, "REACH_LEVEL_4 NAME", "REACH_LEVEL_4 DESC", "REACH_LEVEL_4", "GOOGLE_PLAY_ACHIEVEMENT_ID_31"));
        _achievements.Add(AchievementManager.ID.REACH_LEVEL_5, new AchievementData(AchievementManager.ID.REACH_LEVEL_5, "REACH_LEVEL_5 NAME", "REACH_LEVEL_5 DESC", "REACH_LEVEL_5", "GOOGLE_PLAY_ACHIEVEMENT_ID_32"));
        _achievements.Add(AchievementManager.ID.REACH_LEVEL_6, new AchievementData(AchievementManager.ID.REACH_LEVEL_6, "REACH_LEVEL_6 NAME", "REACH_LEVEL_6 DESC", "REACH_LEVEL_6", "GOOGLE_PLAY_ACHIEVEMENT_ID_33"));
        _achievements.Add(AchievementManager.ID.REACH_LEVEL_7, new AchievementData(AchievementManager.ID.REACH_LEVEL_7, "REACH_LEVEL_7 NAME", "REACH_LEVEL_7 DESC", "REACH_LEVEL_7", "GOOGLE_PLAY_ACHIEVEMENT_ID_34"));
        _achievements.Add(AchievementManager.ID.REACH_LEVEL_8, new AchievementData(AchievementManager.ID.REACH_LEVEL_8, "REACH_LEVEL_8 NAME", "REACH_LEVEL_8 DESC", "REACH_LEVEL_8", "GOOGLE_PLAY_ACHIEVEMENT_ID_35"));
        _achievements.Add(AchievementManager.ID.REACH_LEVEL_9, new AchievementData(AchievementManager.ID.REACH_LEVEL_9, "REACH_LEVEL_9 NAME", "REACH_LEVEL_9 DESC", "REACH_LEVEL_9", "GOOGLE_PLAY_ACHIEVEMENT_ID_36"));
        _achievements.Add(AchievementManager.ID.REACH_LEVEL_10, new AchievementData(AchievementManager.ID.REACH_LEVEL_10, "REACH_LEVEL_10 NAME", "REACH_LEVEL_10 DESC", "REACH_LEVEL_10", "GOOGLE_PLAY_ACHIEVEMENT_ID_37"));
        
        // The field is assigned only after all 37 Add calls succeed, so it never holds a partly
        // filled table.
        ACHIEVEMENTS = _achievements;        
    }

    /// <summary>
    /// TryGetValue avoids the exception the indexer would throw, so an ID with no entry yields
    /// null, which callers must check.
    /// </summary>
    public static AchievementData GetFromID(AchievementManager.ID _id)
    {
        AchievementData _achievement = null;

        if (ACHIEVEMENTS.TryGetValue(_id, out _achievement))
        {
            return _achievement;
        }
        return null;
    }

    /// <summary>
    /// Linear scan using string ==, which is ordinal and case-sensitive:
    /// "GOOGLE_PLAY_ACHIEVEMENT_ID_05" returns the UNLOCK_TRAILERS_50_PERCENT entry, while that
    /// entry's Game Center string returns null. A null argument also returns null, since no stored
    /// ServiceID is null.
    /// </summary>
    public static AchievementData GetFromOnlineID(string _onlineID)
    {
        foreach(var kp in ACHIEVEMENTS)
        {
            if (kp.Value.ServiceID == _onlineID)
                return kp.Value;
        }
        return null;
    }
}
