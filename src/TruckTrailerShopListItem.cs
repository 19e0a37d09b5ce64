/*
 * A shop list row that represents either a truck or a trailer. The Init overload that is called
 * chooses itemType and which data field is filled. The properties then read from that field, so
 * callers need not care which kind the row holds. updateElement uses those properties to show the
 * owned, driven or locked overlays. A click passes the row itself to OnSelect.
 */
using UnityEngine;
using SmartLocalization;

public class TruckTrailerShopListItem : MonoBehaviour {
	
	public enum ItemType {TRAILER, TRUCK};

	public delegate void SelectCallback (TruckTrailerShopListItem item);
	public SelectCallback OnSelect;


	[HideInInspector]
	public ItemType itemType;
	[HideInInspector]
	public TruckData truckData;
	[HideInInspector]
	public TrailerData trailerData;
	[HideInInspector]
	public int index;
	
	public tk2dUIItem button;
	public tk2dSprite spriteLocked;
	public tk2dSprite spriteOwned;
	public tk2dSprite previewSprite;
	public GameObject grayLayer;
	public tk2dBaseSprite background;
	
	public MeshRenderer picture;
	
	void Start () {
		button.OnClick += DoSelect;
	}


	public void Init (TruckData truck) {
		truckData = truck;
		itemType = ItemType.TRUCK;
		previewSprite.SetSprite("preview_" + truck.previewResource);
	}
	
	public void Init (TrailerData trailer) {
		trailerData = trailer;
		itemType = ItemType.TRAILER;
		previewSprite.SetSprite("preview_" + trailer.previewResource);
	}
	
	public bool AlreadyBought {
		get {
			// Only the data field matching itemType is set by Init. Before Init, itemType defaults
			// to TRAILER and trailerData is null, so reading any of these properties throws.
			return (itemType == ItemType.TRUCK) ? truckData.bought : trailerData.bought;
		}
	}
	
	public bool Unlocked {
		get {
			return (itemType == ItemType.TRUCK) ? truckData.unlocked : trailerData.unlocked;
		}
	}
	
	public int RequiredLevel {
		get {
			return (itemType == ItemType.TRUCK) ? truckData.levelRequirement : trailerData.levelRequirement;
		}
	}
	
	public bool RequirementsMatched {
		get {
			if (itemType == ItemType.TRUCK) {
				// For a truck row: with a player at level 5 and a required level of 5, the check 5
				// < 5 is false, so the row returns true.
				return (DataManager.Instance.playerData.level < RequiredLevel) ? false : true;
			} else {
				// For a trailer row: the result is true once any truck with an ID equal to or
				// above any listed ID is bought or unlocked. With requiredTrucks {3} and owned
				// truck 4, it returns true. An empty list returns false.
				foreach (int truckId in trailerData.requiredTrucks) {
					if (DataManager.Instance.trucks.Find(x => (x.ID == truckId || x.ID > truckId) && (x.bought || x.unlocked)) != null) {
						return true;
					}
				}
				return false;
			}
		}
	}

	private void DoSelect () {
		// A row without a subscriber ignores clicks instead of throwing.
		if (OnSelect != null) {
			OnSelect(this);
		}
	}
	
	public void updateElement () {
	    // All overlays are reset first, so each call shows at most the state that is current now.
	    spriteLocked.gameObject.SetActive(false);
	    grayLayer.SetActive(false);
	    spriteOwned.gameObject.SetActive(false);
	    
	    if (AlreadyBought || Unlocked) {
            spriteOwned.gameObject.SetActive(true);
            // Compared with TruckData.Equals, so only the row matching the selected truck gets the
            // driven icon, and trailers never do.
            if (itemType == ItemType.TRUCK && truckData.Equals(DataManager.Instance.playerData.selectedTruck)) 
            {
                spriteOwned.SetSprite("driven_truck_icon");
            } 
            else 
            {
                spriteOwned.SetSprite("check_owned_icon");
            } 
		}
        else if (!RequirementsMatched) 
        {
            spriteLocked.gameObject.SetActive(true);
            grayLayer.SetActive(true);
        }
	}
}
