/*
 * Holds one trailer type's config data and the player's ownership state for it. Create builds an
 * instance from a config dictionary. Serialize and Deserialize store and restore only the id,
 * upgrade level and material id, and Deserialize also marks the trailer as bought. Static lookups
 * search DataManager's trailers list by id or by type, and an owned lookup accepts trailers that
 * are bought or unlocked. Display strings come from localization keys built from the name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MiniJSON;
using SmartLocalization;

public class TrailerData
{
    //Properties for config reading
    private const string KEY_VENDOR = "vendor";
    private const string KEY_NAME = "name";
    private const string KEY_UNLOCKED = "unlocked";
    private const string KEY_TYPE = "trailerType";
    private const string KEY_PREFAB = "trailerPrefab";
    private const string KEY_BUY_PRICE = "buyPrice";
    private const string KEY_LEVEL_REQUIREMENT = "level_requirement";
    private const string KEY_REQUIRED_TRUCKS = "requiredTrucks";
    private const string KEY_PREVIEW_RESOURCE = "previewResource";
    private const string KEY_PREVIEW_SPRITE_ID = "sprite_id";
    private const string KEY_UPGRADE_PRICES = "upgrades_cost";
    private const string KEY_UPGRADE_NAMES = "upgrades_name";
    private const string KEY_PAINT_COST = "paint_cost";

    /// <summary>
    /// These keys exist only in saved data, written by Serialize and read by Deserialize.
    /// </summary>
    private const string KEY_UPGRADE_LEVEL = "upgrade_level";
    private const string KEY_MATERIAL_ID = "material_id";



    public const string KEY_ID = "id";

    public int ID;
    public string vendor;
    public string name;
    public bool unlocked;
    public string description;
    public string type;
    public int buyPrice;
    public string previewResource;
    public int previewSpriteId;
    public int levelRequirement;
    public int[] requiredTrucks;
    public int localizationId;
    public int[] upgradeCosts;
    public string[] upgradeNames;
    public int paintCost;
    /// <summary>
    /// bought stays false until Deserialize restores a save entry for this trailer.
    /// </summary>
    public bool bought = false;
    public int upgradedLevel;
    public int materialId;
    public string prefab;

    /// <summary>
    /// The constructor sets only config fields. description, previewSpriteId, localizationId,
    /// upgradeCosts, upgradeNames and paintCost keep their default values.
    /// </summary>
    public TrailerData(int id, string vendor, string name, bool unlocked, string type, string prefab, int buyPrice, int levelRequirement, int[] requiredTrucks, string previewResource)
    {
        this.ID = id;
        this.vendor = vendor;
        this.name = name;
        this.unlocked = unlocked;
        this.type = type;
        this.prefab = prefab;
        this.buyPrice = buyPrice;
        this.levelRequirement = levelRequirement;
        this.requiredTrucks = requiredTrucks;
        this.previewResource = previewResource;
    }

    public string Name
    {
        get
        {
            // For a name of "Box", the keys are "TrailerShop.Box", "TrailerShop.Box.ShortName" and
            // "TrailerShop.BoxDescription".
            return LanguageManager.Instance.GetTextValue("TrailerShop."+name);
        }
    }
    public string shortName
    {
        get
        {
            return LanguageManager.Instance.GetTextValue("TrailerShop." + name + ".ShortName");
        }
    }
    
    public string Description
    {
        get
        {
            return LanguageManager.Instance.GetTextValue("TrailerShop."+ name + "Description");
        }
    }

    public string[] RequiredTrucks
    {
        get
        {
            // Each required truck id is turned into its TruckData name, keeping the config order.
            List<string> nameList = new List<string>();

            foreach (int id in requiredTrucks)
            {
                nameList.Add(TruckData.Get(id).name);
            }

            return nameList.ToArray();
        }
    }

    public static TrailerData Get(int id)
    {
        // Find returns the first trailer with a matching ID, or null.
        return DataManager.Instance.trailers.Find(x => x.ID == id);
    }

    /// <summary>
    /// An owned lookup returns the first trailer of this type that is bought or unlocked. Only a
    /// failed lookup that is not an owned lookup logs a config error, so an owned lookup can return
    /// null without a log.
    /// </summary>
    public static TrailerData GetByType(string type,bool owned=false){
    	TrailerData result;
    	if(owned)
    	{
    		result = DataManager.Instance.trailers.Find(x => x.type==type&&(x.bought||x.unlocked));
    	}
    	else
    	{
    		result = DataManager.Instance.trailers.Find(x => x.type==type);
    	}
		if(result==null&&owned==false)
		{
			Debug.LogError("Unknown TrailerType: "+type+" check config files!");
		}
		return result;
    }

    /// <summary>
    /// A trailer type counts as owned when any trailer of that type is bought or unlocked.
    /// </summary>
    public static bool TrailerOwned(string type){
    	if(TrailerData.GetByType(type,true)!=null)
    	{
    		return true;
    	}
    	return false;
    }

    public static TrailerData Create(int id, JSONDict<string, System.Object> config)
    {
        // The arguments follow the constructor's order, and each value is read from the config
        // under its matching key.
        return new TrailerData(
            id,
            config.GetStr(KEY_VENDOR),
            config.GetStr(KEY_NAME),
            config.GetBool(KEY_UNLOCKED),
            config.GetStr(KEY_TYPE),
            config.GetStr(KEY_PREFAB),
            config.GetInt(KEY_BUY_PRICE),
            config.GetInt(KEY_LEVEL_REQUIREMENT),
            config.GetIntArr(KEY_REQUIRED_TRUCKS),
            config.GetStr(KEY_PREVIEW_RESOURCE)
        );
    }


    public Dictionary<string, System.Object> Serialize()
    {
        // Only per-player state is saved here; the config fields are rebuilt by Create.
        Dictionary<string, System.Object> data = new Dictionary<string, System.Object>();

        data[KEY_ID] = ID;
        data[KEY_UPGRADE_LEVEL] = upgradedLevel;
        data[KEY_MATERIAL_ID] = materialId;

        return data;
    }

    public void Deserialize(JSONDict<string, System.Object> data)
    {
        upgradedLevel = data.GetInt(KEY_UPGRADE_LEVEL);
        materialId = data.GetInt(KEY_MATERIAL_ID);
        // Any trailer restored from save data is treated as bought.
        bought = true;
    }
}
