using UnityEngine;
using System.Collections.Generic;

public class LevelOfDetailManager : MonoBehaviour 
{
	#region general
	public enum VisibilityRegion
	{
		// if nothing else fits
		Default = 0,
		// for trees spawning in etc. Distance is lower to avoid seeing this
		Trees = 1,
		BuildingsBig = 2,
		// for things like street lights and fences
		TinyStuff = 3,
		// use this for any amount of road objects
		RoadLong = 4,
		// for dirt or sideways road, can have a short shut-off distance (350m) since we don't see it anyway
		RoadShort = 5,
		// used for road crossings when the player can decide to drive over them or onto the left or right afterwards
		CrossingBig = 6,
		// used for road crossings from one sideways road to another where the player mostly will simply go straight on
		CrossingSmall = 7,
		Cars = 8,
		Terrains = 9,
		BuildingsMedium = 10,
		BuildingsSmall = 11
	}

    public enum CollisionRegion
    {
		// if nothing else fits
		Default = 0,
		// for trees spawning in etc. Distance is lower to avoid seeing this
		Trees = 1,
		BuildingsBig = 2,
		// for things like street lights and fences
		TinyStuff = 3,
		// use this for any amount of road objects
		RoadLong = 4,
		// for dirt or sideways road, can have a short shut-off distance (350m) since we don't see it anyway
		RoadShort = 5,
		// used for road crossings when the player can decide to drive over them or onto the left or right afterwards
		CrossingBig = 6,
		// used for road crossings from one sideways road to another where the player mostly will simply go straight on
		CrossingSmall = 7,
		Cars = 8,
		Terrains = 9,
		BuildingMedium = 10,
		BuildingSmall = 11
    }
	
	public const float CAMERA_DIST_FACTOR = 0.6f;
	
	public const int QUALITY_SETTING_LOW = 0;
    public const int QUALITY_SETTING_MEDIUM = 2;
	public const int QUALITY_SETTING_HIGH = 3;

	public const float CAMERA_DISTANCE_LOW = 300.0f;
	public const float CAMERA_DISTANCE_MEDIUM = 500.0f;
	public const float CAMERA_DISTANCE_HIGH = 800.0f;
	
	public const float FOG_START_LOW = 100.0f;
	public const float FOG_END_LOW = CAMERA_DISTANCE_LOW; //180
	
	public const float FOG_START_MEDIUM = 200.0f;
	public const float FOG_END_MEDIUM = CAMERA_DISTANCE_MEDIUM; //300
	
	public const float FOG_START_HIGH = 400.0f;
	public const float FOG_END_HIGH = CAMERA_DISTANCE_HIGH; //480
	
	// this could be dependent of the distance as well
	private const int objectToCheckRatio = 3;

	public Camera playerCamera;
	private Transform cameraTransform;
	
	private static LevelOfDetailManager instance;

	public bool showDistanceAreas = true;
	public VisibilityRegionDistance[] visiblityDistances = new VisibilityRegionDistance[]
	{
		new VisibilityRegionDistance(VisibilityRegion.Default, 500.0f), new VisibilityRegionDistance(VisibilityRegion.Trees, 400.0f), new VisibilityRegionDistance(VisibilityRegion.BuildingsBig, 800.0f), new VisibilityRegionDistance(VisibilityRegion.TinyStuff, 200.0f),
		new VisibilityRegionDistance(VisibilityRegion.RoadLong, 900.0f), new VisibilityRegionDistance(VisibilityRegion.RoadShort, 350.0f), new VisibilityRegionDistance(VisibilityRegion.CrossingBig, 700.0f), new VisibilityRegionDistance(VisibilityRegion.CrossingSmall, 200.0f),
		new VisibilityRegionDistance(VisibilityRegion.Cars, 150.0f), new VisibilityRegionDistance(VisibilityRegion.Terrains, 650.0f), new VisibilityRegionDistance(VisibilityRegion.BuildingsMedium, 500.0f), new VisibilityRegionDistance(VisibilityRegion.BuildingsSmall, 300.0f)
	};

    public CollisionRegionDistance[] collisionDistances = new CollisionRegionDistance[]
	{
		new CollisionRegionDistance(CollisionRegion.Default, 100.0f), new CollisionRegionDistance(CollisionRegion.Trees, 150.0f), new CollisionRegionDistance(CollisionRegion.BuildingsBig, 200.0f), new CollisionRegionDistance(CollisionRegion.TinyStuff, 200.0f),
		new CollisionRegionDistance(CollisionRegion.RoadLong, 600.0f), new CollisionRegionDistance(CollisionRegion.RoadShort, 250.0f), new CollisionRegionDistance(CollisionRegion.CrossingBig, 400.0f), new CollisionRegionDistance(CollisionRegion.CrossingSmall, 200.0f),
        new CollisionRegionDistance(CollisionRegion.Cars, 70.0f), new CollisionRegionDistance(CollisionRegion.Terrains, 300.0f), new CollisionRegionDistance(CollisionRegion.BuildingMedium, 200.0f), new CollisionRegionDistance(CollisionRegion.BuildingSmall, 100.0f)
	};
	
	// This list has a cycle length of maxUpdateCheckCount per frame. It therefore goes through every object maxUpdateCheckCount times per second
	private LinkedList<LevelOfDetailBase> lodObjects = new LinkedList<LevelOfDetailBase>();

	public int maxUpdateCheckCount = 10;
	
	
	private LevelOfDetailManager()
	{
		instance = this;
	}
	
	public static LevelOfDetailManager Instance
	{
		get
		{
			return instance;
		}
	}
	#endregion
	
	private int graphicQualityCache = -1;

	#region unity methods
	
	private void Start()
	{
		if(playerCamera != null)
		{
			cameraTransform = playerCamera.transform;
		}
		
		SetQualityLevelFromSettings();
	}

    private LinkedListNode<LevelOfDetailBase> lodObjectsIterator;
	private void Update() 
	{
		int checksPerFrame = Mathf.Clamp(lodObjects.Count / objectToCheckRatio, 1, maxUpdateCheckCount);

		for (int i = 0; i < checksPerFrame; i++)
        {
			// temporary fix to not having Update called after the only existing LOD object is removede
			if (lodObjects.Count == 0)
                break;	
			
            if (lodObjectsIterator == null)
            {
                lodObjectsIterator = lodObjects.First;
            }
            else
            {
                // get and update the LOD object
                LevelOfDetailBase lodObject = lodObjectsIterator.Value;
                if (lodObject != null)
                {
                    UpdateObject(lodObject);
                }
                else
                {
                    try
                    {
                        lodObjects.Remove(lodObjectsIterator);
                    }
                    catch (System.InvalidOperationException e)
                    {
                        Debug.LogError (e.ToString() + "\n\n" + (e.InnerException != null ? e.InnerException.ToString() : ""));
                    }
                }

                // get list element for next turn
                lodObjectsIterator = lodObjectsIterator.Next;
            }
        }
	}
	
	public void SetAllTrue()
	{
		Debug.Log("LOD SetAllTrue");
		
		if (lodObjects.Count > 0)
		{
			var lodObjectsItr = lodObjects.First;
			while (lodObjectsItr != lodObjects.Last.Next)
			{
				lodObjectsItr.Value.IsVisible = true;
				lodObjectsItr.Value.EnterVisibilityRegion();
				
				lodObjectsItr.Value.IsCollidable = true;
				lodObjectsItr.Value.EnterCollisionRegion();
				
				lodObjectsItr = lodObjectsItr.Next;
			}
		}
		else
		{
			Debug.LogWarning ("LevelOfDetailManager: no LOD objects present");
		}
	}
	#endregion
	
	#region Management of objects to keep LOD to
	public void AddObject(LevelOfDetailBase lodObject)
	{
		if (Debug.isDebugBuild)
		{
			if(lodObject == null)
			{
				Debug.LogWarning("Trying to add a LOD-object which is null");
				return;
			}
			
			if(lodObjects.Contains(lodObject))
			{
				Debug.LogWarning("Trying to add a LOD-object which is already registered");
				return;
			}
		}
		
		lodObjects.AddLast(lodObject);
		UpdateObject(lodObject);
	}
	
	public void RemoveObject(LevelOfDetailBase lodObject)
	{
		if (Debug.isDebugBuild)
		{
			if(lodObject == null)
			{
				Debug.LogWarning("Trying to remove a LOD-object which is null");
				return;
			}
			
			if(!lodObjects.Contains(lodObject))
			{
				Debug.LogWarning("Trying to remove a LOD-object which is not registered");
				return;
			}
		}
		lodObjects.Remove(lodObject);
	}
	#endregion
	
	#region Distance management
	
	[System.Serializable]
	public class VisibilityRegionDistance
	{
		public string name;
		public VisibilityRegion region;	
		public float distance;
		
		public VisibilityRegionDistance(VisibilityRegion region, float distance)
		{
			this.name = region.ToString();
			this.region = region;
			this.distance = distance;
		}
		
	}

	public float GetVisiblityDistance(VisibilityRegion regionType)
	{
		foreach(VisibilityRegionDistance visibilityRegionDistance in visiblityDistances)
		{
			if(visibilityRegionDistance.region == regionType)
			{
				return visibilityRegionDistance.distance;
			}
		}
		
		Debug.LogError("No region type " + regionType + " found in LevelOfDetailManager");
		return FOG_START_LOW;
	}
	
	[System.Serializable]
	public class CollisionRegionDistance
	{
		public string name;
		public CollisionRegion region;	
		public float distance;
		
		public CollisionRegionDistance(CollisionRegion region, float distance)
		{
			this.name = region.ToString();
			this.region = region;
			this.distance = distance;
		}
	}

	public float GetCollisionDistance(CollisionRegion regionType)
	{
		foreach(CollisionRegionDistance collisionRegionDistance in collisionDistances)
		{
			if(collisionRegionDistance.region == regionType)
			{
				return collisionRegionDistance.distance;
			}
		}
		
		Debug.LogError("No region type " + regionType + " found in LevelOfDetailManager");
		return FOG_START_LOW;
	}
	
	public void SetQualityLevelFromSettings()
	{
		graphicQualityCache = (int) DataManager.Instance.settings.graphicQuality;

        switch (DataManager.Instance.settings.graphicQuality)
        {
            case SettingData.GraphicQuality.High:
				QualitySettings.SetQualityLevel(QUALITY_SETTING_HIGH);
				Camera.main.farClipPlane = CAMERA_DISTANCE_HIGH * CAMERA_DIST_FACTOR;
                
				RenderSettings.fogStartDistance = FOG_START_HIGH * CAMERA_DIST_FACTOR;
				RenderSettings.fogEndDistance = FOG_END_HIGH * CAMERA_DIST_FACTOR;
                break;
            case SettingData.GraphicQuality.Medium:
				QualitySettings.SetQualityLevel(QUALITY_SETTING_MEDIUM);
				Camera.main.farClipPlane = CAMERA_DISTANCE_MEDIUM * CAMERA_DIST_FACTOR;
				RenderSettings.fogStartDistance = FOG_START_MEDIUM * CAMERA_DIST_FACTOR;
				RenderSettings.fogEndDistance = FOG_END_MEDIUM * CAMERA_DIST_FACTOR;
                break;
            case SettingData.GraphicQuality.Low:
				QualitySettings.SetQualityLevel(QUALITY_SETTING_LOW);
				Camera.main.farClipPlane = CAMERA_DISTANCE_LOW * CAMERA_DIST_FACTOR;
				RenderSettings.fogStartDistance = FOG_START_LOW * CAMERA_DIST_FACTOR;
				RenderSettings.fogEndDistance = FOG_END_LOW * CAMERA_DIST_FACTOR;
				break;

        }

        DeviceSpecs.SetResolutionFromPreset(DataManager.Instance.settings.resolution);
	}
	#endregion
	
	#region Dynamic LOD Update
	private void UpdateObject(LevelOfDetailBase lodObject)
	{
		if (cameraTransform == null)
		{
			if (playerCamera == null)
				return;
			cameraTransform = playerCamera.transform;
		}
		float distance = CalculateSquareDistance2D(cameraTransform.position, lodObject.worldPosition);
		
		if(lodObject.ChangeVisbility)
		{
            // some objects will always be visible or invisible
            if (distance < lodObject.CachedVisiblityDistance && (int)lodObject.requiredQuality <= graphicQualityCache)
            {
                // objects that can be toggled
                if (!lodObject.IsVisible || !lodObject.UpdatedVisuals)
                {
                    lodObject.IsVisible = true;
                    lodObject.EnterVisibilityRegion();
                }
            }
            else
            {
                if (lodObject.IsVisible || !lodObject.UpdatedVisuals)
                {
                    lodObject.IsVisible = false;
                    lodObject.LeaveVisibilityRegion();
                }
            }
		}
		
		if(lodObject.ChangeCollider)
		{
            if (distance < lodObject.CachedCollisionDistance && (int)lodObject.requiredQuality <= graphicQualityCache)
            {
                if(!lodObject.IsCollidable || !lodObject.UpdatedColliders)
                {
                    lodObject.IsCollidable = true;
                    lodObject.EnterCollisionRegion();
                }
            }
            else
            {
                if(lodObject.IsCollidable || !lodObject.UpdatedColliders)
                {
                    lodObject.IsCollidable = false;
                    lodObject.LeaveCollisionRegion();
                }
            }
		}
	}

	public void UpdateObjects()
	{
		Debug.Log("LOD UpdateObjects");
		
		var lodObjectsItr = lodObjects.First;
		while (lodObjectsItr != null)
		{
			UpdateObject(lodObjectsItr.Value);
			lodObjectsItr = lodObjectsItr.Next;
		}
	}
	
	public void RemoveUnusedObjects()
	{
		// count how many objects will be removed from the check list
		int removedObjectsCount = 0;
		var lodObjectsItr = lodObjects.First;
		while (lodObjectsItr != null)
		{
			var nextItr = lodObjectsItr.Next;
			if (lodObjectsItr.Value == null)
			{
				if (lodObjectsIterator == lodObjectsItr)
					lodObjectsIterator = null;
				lodObjects.Remove (lodObjectsItr);
				++removedObjectsCount;
			}
			lodObjectsItr = nextItr;
		}
		Debug.Log("LevelOfDetailManager.RemoveUnusedObjects() removed objects: " + removedObjectsCount);
	} 
	#endregion
	
	#region utility methods
	
	private float CalculateSquareDistance2D(Vector3 position, Vector3 otherPosition)
	{
		float xDist = position.x - otherPosition.x;
		float zDist = position.z - otherPosition.z;
		xDist *= xDist;
		zDist *= zDist;
		
		return xDist + zDist;
	}
	#endregion
}
