/*
 * Holds one truck's catalogue entry together with the player's state for it. Create builds an
 * entry from a JSON config dictionary, and the per-level arrays are read through properties
 * indexed by upgradedLevel. Serialize and Deserialize save and restore only the player's part, id,
 * upgrade level and material. Get looks an entry up by ID in DataManager.Instance.trucks.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using TruckResults = System.Collections.Generic.IList<object>;
using TruckResultData = System.Collections.Generic.IDictionary<string, object>;

public class TruckData
{
    /// <summary>
    /// Keys of the catalogue config read by Create.
    /// </summary>
    private const string KEY_VENDOR = "vendor";
    private const string KEY_NAME = "name";
    private const string KEY_UNLOCKED = "unlocked";
    private const string KEY_MODEL = "model";
    private const string KEY_POWER = "power";
    private const string KEY_FORCE = "force";
    private const string KEY_WEIGHT = "weight";
    private const string KEY_CAPACITY = "capacity";
    private const string KEY_CONSUMPTION = "consumption";
    private const string KEY_UPGRADE_PRICES = "upgradeCosts";
    private const string KEY_UPGRADE_VALUES = "upgradeValues";
    private const string KEY_PREFABNAME = "prefabName";
    private const string KEY_BUY_PRICE = "buyPrice";
    private const string KEY_PREVIEW_RESOURCE = "previewResource";
    private const string KEY_LEVEL_REQUIREMENT = "level_requirement";
    private const string KEY_PREVIEW_SPRITE_ID = "sprite_id";
    private const string KEY_LOCALIZATION_ID = "localization_id";
    private const string KEY_UPGRADE_NAMES = "upgrades_name";
    private const string KEY_PAINT_COST = "paint_cost";

    /// <summary>
    /// Keys of the saved player state written by Serialize and read by Deserialize.
    /// </summary>
    private const string KEY_UPGRADE_LEVEL = "upgrade_level";
    private const string KEY_MATERIAL_ID = "material_id";
    private static readonly string TruckResourcesPath = "Trucks/";

    public const string KEY_ID = "id";
    public int ID;
    public string vendor;
    public string name;
    public bool unlocked;
    /// <summary>
    /// Indexed by upgrade level; each must have more entries than the highest upgradedLevel used.
    /// </summary>
    public string[] model;
    public int[] power;
    public int[] force;
    public string[] capacity;
    public int[] weight;
    public int[] consumption;
    public int[] upgradeCosts;
    public int[] upgradeValues;
    public string prefabName;
    public int buyPrice;
    public string previewResource;
    public int previewSpriteId;
    public int levelRequirement;
    public int localizationId;
    public string[] upgradeNames;
    public int paintCost;

    /// <summary>
    /// Player state, not part of the catalogue config.
    /// </summary>
    public bool bought = false;
    public int upgradedLevel = 0;
    public int materialId;

    public static TruckData Get(int id)
    {
        // First truck with a matching ID, or null when none matches.
        return DataManager.Instance.trucks.Find(x => x.ID == id);
    }

    public string Model {
        get {
            // Throws when upgradedLevel is outside the array, as do the other per-level
            // properties.
            return model[upgradedLevel];
        }
    }

    public int Power
    {
        get {
            return power[upgradedLevel];
        }
    }
    public int Force
    {
        get {
            return force[upgradedLevel];
        }
    }
    public int Weight
    {
        get {
            return weight[upgradedLevel];
        }
    }
    public string Capacity
    {
        get {
            return capacity[upgradedLevel];
        }
    }
    public int Consumption
    {
        get {
            return consumption[upgradedLevel];
        }
    }
    public int ConsumptionPerMiles
    {
        get {
            // Consumption divided by Props.MILES_PER_KM and rounded to the nearest whole number.
            return Mathf.RoundToInt(Consumption / Props.MILES_PER_KM);
        }
    }
    
    /// <summary>
    /// Parameter order differs from field order: weight and consumption come before capacity, and
    /// Create passes them in that order. Arrays are kept by reference.
    /// </summary>
    public TruckData(int id, string vendor, string name, bool unlocked, string[] model, int[] power, int[] force, int[] weight, int[] consumption, string[] capacity, int[] upgradeValues, string prefabName, int buyPrice, string resourceName, int levelRequirement, int spriteId, int localizationId, int[] upgradeCosts, string[] upgradeNames)
    {
        ID = id;
        this.vendor = vendor;
        this.name = name;
        this.unlocked = unlocked;
        this.model = model;
        this.power = power;
        this.force = force;
        this.capacity = capacity;
        this.weight = weight;
        this.consumption = consumption;
        this.upgradeValues = upgradeValues;
        this.prefabName = prefabName;
        this.buyPrice = buyPrice;
        this.previewResource = resourceName;
        this.levelRequirement = levelRequirement;
        this.previewSpriteId = spriteId;
        this.localizationId = localizationId;
        this.upgradeCosts = upgradeCosts;
        this.upgradeNames = upgradeNames;
    }

    public static TruckData Create(int id, JSONDict<string, object> config)
    {
        return new TruckData(
            id,
            config.GetStr(KEY_VENDOR),
            config.GetStr(KEY_NAME),
            config.GetBool(KEY_UNLOCKED),
            config.GetStrArr(KEY_MODEL),
            config.GetIntArr(KEY_POWER),
            config.GetIntArr(KEY_FORCE),
            config.GetIntArr(KEY_WEIGHT),
            config.GetIntArr(KEY_CONSUMPTION),
            config.GetStrArr(KEY_CAPACITY),
            config.GetIntArr(KEY_UPGRADE_VALUES),
            config.GetStr(KEY_PREFABNAME),
            config.GetInt(KEY_BUY_PRICE),
            config.GetStr(KEY_PREVIEW_RESOURCE),
            config.GetInt(KEY_LEVEL_REQUIREMENT),
            config.GetInt(KEY_PREVIEW_SPRITE_ID),
            config.GetInt(KEY_LOCALIZATION_ID),
            config.GetIntArr(KEY_UPGRADE_PRICES),
            config.GetStrArr(KEY_UPGRADE_NAMES)
            );
    }

    public Dictionary<string, object> Serialize()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        // Only id, level and material are written; catalogue fields are left out.
        dict[KEY_ID] = ID;
        dict[KEY_UPGRADE_LEVEL] = upgradedLevel;
        dict[KEY_MATERIAL_ID] = materialId;

        return dict;
    }

    public string GetResourcePath() {
        // Path is prefabName under the Trucks/ folder.
        return TruckResourcesPath + prefabName;
    }

    /// <summary>
    /// Writes the player's part onto an entry that already holds catalogue data, so unlocked must
    /// already be set when this runs.
    /// </summary>
    public void Deserialize(JSONDict<string, object> data)
    {
        this.upgradedLevel = data.GetInt(KEY_UPGRADE_LEVEL);
        this.materialId = data.GetInt(KEY_MATERIAL_ID);
        // Only bought or unlocked trucks are saved, and an unlocked truck is the player's without a purchase.
        this.bought = !this.unlocked;
    }

}
