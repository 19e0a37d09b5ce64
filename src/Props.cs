/*
 * Static holder for the game's tuning values: road geometry, autosave and backup timing, economy
 * and progression numbers, unit conversions, scene names, physics layer numbers, layer masks built
 * from those numbers, audio priorities and timescale bounds. Values that C# allows as compile-time
 * constants are `const`. Colors and arrays are `static readonly` instead, and a few floats are
 * plain `static` fields. Nothing here runs logic, so readers depend only on each value and, for
 * arrays, on its length.
 */
using System.Xml.Serialization;
using UnityEngine;

public static class Props
{
  /// <summary>
  /// Because this is `const`, any code that branches on it is decided at compile time.
  /// </summary>
  public const bool USE_TERRAIN_MESH = false;
  public const float ROAD_LANE_WIDTH = 6f;
  /// <summary>
  /// Aliases the road lane width, so both names always resolve to the same 6 units.
  /// </summary>
  public const float LANE_WIDTH = ROAD_LANE_WIDTH;
  public const float HALF_STREET_BORDER_WIDTH = 0f;

  /// <summary>
  /// Five colors ordered from cyan to red. `Color` is a struct, so it cannot be `const` and is
  /// `static readonly` instead.
  /// </summary>
  public static readonly Color[] COLOR_GRADIENT = { Color.cyan, Color.blue, Color.green, Color.yellow, Color.red };
  public static readonly Color COLOR_BUTTON_DISABLED = new Color(0.2f, 0.2f, 0.2f);
  public static readonly Color COLOR_BUTTON_CLICKED = Color.gray;

  public const int CFG_AUTOSAVE_TICK = 8;
  public const int CFG_AUTOBACKUP_TICK = 5;
	public const int CFG_AUTOSAVE_TICK_INTERVAL = 120;
	public const float CFG_BLEND_STRETCH = 0.83f;
	public const float CFG_NOTRESPASS_DISTANCE = 235f;
	public const bool CFG_FULL_ENERGY_TO_GOOGLE_ANALYTICS = true;
	public const int CFG_NEWJOB_COOLDOWN = 8;

	public const string CFG_BACKUP_FILE_POSTFIX_EXT = "backup";

  // game design values
  public static readonly int GD_PLAYER_STARTMONEY = 15000;
  public static readonly int GD_PLAYER_TUTORIAL_XP = 400;

  public static readonly float GD_FINE_CANCEL_JOB_FACTOR = 0.2f;
  public static readonly int GD_FINE_RESET_POSITION = 50;
  public static readonly int GD_FINE_RESET_TO_CITY = 50;
  public static readonly int GD_FINE_RESET_TO_GARAGE = 50;
  public static readonly int GD_FINE_REDTRAFFIC = 300;
  public static readonly int GD_FINE_SPEEDLIMIT = 300;
  public static readonly int GD_FINE_CRASH = 50;
  public static readonly int GD_FINE_CARGODAMAGED = 50;
  public static readonly float GD_FINE_RESET_FACTOR = 2.0f;

  /// <summary>
  /// Holds five entries, so only indices 0 to 4 are valid. Index 2, for example, gives 300 km.
  /// </summary>
  public static readonly float[] GD_JOB_MAX_DIST_PER_LEVEL = { 150, 200, 300, 500, 1000 }; // km
  public static readonly float GD_JOB_START_DEST_MAX_DIST = 60f;
  public static readonly int GD_JOB_GENERATE_NEW_JOBS_FEE = 150;
  public static readonly int GD_JOB_ACCIDENT_COST = 30;
  public static readonly int GD_JOB_MAX_ACCIDENT_COST = 500;
  public static readonly float GD_JOB_ACCIDENT_COST_PAYMENT_RELATIVE_FACTOR = 0.3f;  
  public static readonly float GD_JOB_FUEL_COST_PER_KM = 0.5f;
  public static readonly float GD_JOB_SECURE_DRIVING_BONUS = 500f; // obtained money
  public static readonly float GD_JOB_URGENCY_MINSPEED = 30f; // km/h no bonus 
  /// <summary>
  /// Together with the minimum, this spans a 20 km/h band between no bonus at 30 and full bonus at
  /// 50.
  /// </summary>
  public static readonly float GD_JOB_URGENCY_MAXSPEED = 50f; // km/h maximum bonus
  public static readonly float GD_JOB_MIN_TIMEBONUS = 100f; // obtained money if maximum speed reached if car trip < DISTANCE_BASED_BONUS_THRESHOLD
  public static readonly float GD_JOB_MAX_TIMEBONUS = 1000f; // obtained money if maximum speed reached if car trip >= DISTANCE_BASED_BONUS_THRESHOLD
  public static readonly float GD_JOB_SALARY_FACTOR = 0.3556f;
  public static readonly float GD_JOB_EXP_FACTOR = 0.423f;

  public static readonly int GD_MAX_GARAGES = 5;
	public static readonly int GD_GARAGE_COUNT_TO_LEVEL_OFFSET = 2;
  public static readonly int GD_GARAGE_BUILD_COST = 10000;
  /// <summary>
  /// Holds three entries, so only three upgrade steps can be looked up.
  /// </summary>
  public static readonly int[] GD_GARAGE_UPGRADE_COSTS = { 2500, 5000, 7500 };
  public static readonly int GD_GARAGE_MOVE_COST = 10000;
  public static readonly float GD_GARAGE_SELL_FACTOR = 0.5f;

  public static readonly int GD_EXPERIENCE_METER_TO_DRIVE = 10000; // meters
  public static readonly int GD_EXPERIENCE_AMOUNT = 10; // xp
  public static readonly int GD_EXPERIENCE_AMOUNT_STEP = 5; // xp
  public static readonly int GD_EXPERIENCE_AMOUNT_MAX = 50; // xp

	/// <summary>
	/// Holds ten thresholds, so valid indices are 0 to 9. The last step jumps from 3652 to 12000.
	/// </summary>
	public static readonly int[] GD_LEVELUP_XP = { 396, 523, 690, 911, 1203, 1588, 2096, 2767, 3652, 12000 };

  /// <summary>
  /// Holds nine thresholds, so valid indices are 0 to 8.
  /// </summary>
  public static readonly int[] GD_DRIVER_LEVELUP_XP = { 500, 800, 1280, 2048, 3277, 5000, 6000, 7000, 8000 };
  // array position is index of the level
  public static readonly int GD_MAX_DRIVER_LEVEL_DESCR = 6; // the driver level a player can go without having a driver without descriments (for immobility etc.)

  public static readonly float GD_DRIVER_REALTIME_SPEED = 140;
  public static readonly float GD_DRIVER_OFFLINE_QUOTIENT = 36f; // magic value for offline-progress :)  
  public static readonly float GD_DRIVER_COST_FACTOR = 0.7f;
  public static readonly float GD_DRIVER_XP_FACTOR = 0.435f;
  public static readonly int GD_DRIVER_REPAIR_COST = 1000;
  public static readonly int GD_DRIVER_SENDTOGARAGE_COST = 500;
  public static readonly int[] GD_DRIVER_HIRE_COST = { 5000, 10000, 17000, 40000, 70000, 100000};
  public static readonly float GD_WEEKLYBILL_INTERVAL = 720f; // 30 days x 24 hours
  public static readonly int GD_WEEKLYBILL_GARAGECOST = 1000;
  public static readonly int GD_WEEKLYBILL_DRIVERLOAN = 500;

  public static readonly int GD_LOW_MONEY_THRESHOLD = 500;

	/// <summary>
	/// Nearly the reciprocal of the next value: 0.621 × 1.609 ≈ 0.999.
	/// </summary>
	public static float MILES_PER_KM = 0.621f;
	public static float KM_PER_MILES = 1.609f;
	public static float GPS_KM_FACTOR = 0.028f;
	public static float METERS_PER_SPEED = 21.39f;
  public static float NEW_JOB_RADIUS_FACTOR = 0.02f;
  public static float MINIMAL_SQRDIST_BETWEEN_NODES = 9f;

  // SCENE 
  public const string SCENE_APPRELOAD = "AppReload";
  public const string SCENE_APPSTART = "AppStart";
  public const string SCENE_TITLE_MENU = "TitleMenu";
  public const string SCENE_STREETMAP_VIEWER = "StreetmapViewer";
  public const string SCENE_DRIVING_MODE = "DrivingMode";

	// LAYERS
	public const int CAR_LAYER = 8;
	public const int TERRAIN_LAYER = 9;
	public const int ROAD_LAYER = 10;
	public const int WATER_LAYER = 4;
  public const int TERRAIN_TUNNEL_LAYER = 16;
  public const int TERRAIN_BRIDGE_LAYER = 17;
  public const int TERRAIN_HEAP_LAYER = 18;
  public const int SPLINED_CAR_MOVING_LAYER = 12;
  public const int SPLINED_CAR_CRASHED_LAYER = 13;

  // splinegeneration
  public const float NTROAD_ROAD_WIDTH = 12f;
  public const float NTROAD_SPLINE_FIX_DIST_FAR = 30f;
  public const float NTROAD_SPLINE_FIX_DIST_NEAR = 10f;
  public const float NTROAD_GEO_RESOLUTION = 5f; // equals smoothness of the road, small values create more tris, lower values smoothen corners / curves
  /// <summary>
  /// The same number as `ROAD_LAYER`.
  /// </summary>
  public const int NTROAD_LAYER_AFTER_FINISHING = 10;

	// LAYERMASKS
	public const int CAR_AI_RAYCAST_LAYERMASK = (1 << TERRAIN_LAYER) | (1 << ROAD_LAYER);
  /// <summary>
  /// The literals 12 and 13 equal the moving and crashed spline-car layers, so wheels also collide
  /// with those cars. The mask is 512 + 1024 + 4096 + 8192 = 13824.
  /// </summary>
  public const int WHEEL_LAYER_MASK = (1 << TERRAIN_LAYER) | (1 << ROAD_LAYER) | (1 << 12) | (1 << 13);
  public const int TRUCK_LAYER = 15;
  /// <summary>
  /// The truck layer is 15, so this mask is 1 &lt;&lt; 15 = 32768. Layer 15 is declared just above
  /// so the shift can use it.
  /// </summary>
  public const int TRUCK_LAYER_MASK = 1 << TRUCK_LAYER;

	/// <summary>
	/// Values rise from music (10) through GUI, truck, trailer and NPC to ambient (175), with
	/// `DEFAULT` at 0.
	/// </summary>
	public enum AUDIO_PRIORITIES : int {
		DEFAULT = 0,
		SFX_PRIORITY_MUSIC = 10,
		SFX_PRIORITY_GUI = 25,
		SFX_PRIORITY_TRUCK = 50,
		SFX_PRIORITY_TRAILER = 75,
		SFX_PRIORITY_NPC = 125,
		SFX_PRIORITY_AMBIENT = 175,
  }

  /// <summary>
  /// Timescale is bounded to the range 0 to 1.
  /// </summary>
  public const float CFG_MIN_TIMESCALE = 0f;
  public const float CFG_MAX_TIMESCALE = 1f;

}
