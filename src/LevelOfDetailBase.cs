/*
 * Holds the shared state for objects whose detail switches with distance. Init registers the
 * object with LevelOfDetailManager, looks up the visibility and collision distances for its
 * assigned regions, caches their squares and records the current position. Subclasses override the
 * Enter and Leave methods to swap visuals or colliders and call the base versions, which only
 * raise the updated flags. Re-enabling the object clears those flags again.
 */
using UnityEngine;

[ExecuteInEditMode]
public abstract class LevelOfDetailBase : MonoBehaviour {
	
	public Vector3 worldPosition;
	public LevelOfDetailManager.VisibilityRegion visiblityRegion;
	public LevelOfDetailManager.CollisionRegion collisionRegion;
	public SettingData.GraphicQuality requiredQuality; //not yet included
	
	public bool changeVisbility = true;
	public bool ChangeVisbility 
	{
		get 
		{
			return changeVisbility;
		}
	}
	
	public bool changeCollider = true;
	public bool ChangeCollider
	{
		get 
		{
			return changeCollider;
		}
	}
	
	private bool isVisible = false;
	private bool isCollidable = true;
	
	/// <summary>
	/// Raised by EnterVisibilityRegion and LeaveVisibilityRegion and cleared in OnEnable, so it
	/// reads false until a visibility change has been applied since the object was last enabled.
	/// </summary>
	private bool updatedVisuals = false;
	public bool UpdatedVisuals 
	{
		get 
		{
			return updatedVisuals;
		}
		private set { }
	}
	
	private bool updatedColliders = false;
	public bool UpdatedColliders 
	{
		get 
		{
			return updatedColliders;
		}
		private set { }
	}
	
	private float cachedVisiblityDistance = 0;
	public LevelOfDetailManager.VisibilityRegion VisiblityRegion
	{
		get 
		{
			return visiblityRegion;
		}
	}
	
	private float cachedCollisionDistance = 0;
	public LevelOfDetailManager.CollisionRegion CollisionRegion
	{
		get 
		{
			return collisionRegion;
		}
	}
	
	public bool IsVisible 
	{
		get 
		{
			return isVisible;
		}
		set 
		{
			isVisible = value;
		}
	}
	public bool IsCollidable 
	{
		get 
		{
			return isCollidable;
		}
		set 
		{
			isCollidable = value;
		}
	}

    public float CachedVisiblityDistance
    {
        get
        {
            return cachedVisiblityDistance;
        }
    }

    public float CachedCollisionDistance
    {
        get
        {
            return cachedCollisionDistance;
        }
    }

	/// <summary>
	/// Because of ExecuteInEditMode this also runs in the editor, so objects register with the
	/// manager outside play mode as well.
	/// </summary>
	private void Start() {
		Init();
	}
	
	private void OnEnable() {
		
		updatedVisuals = false;
		updatedColliders = false;
	}
	
	public virtual void Init() {
		
		// Without a manager instance the object is never registered and both caches stay at 0.
		if ( LevelOfDetailManager.Instance )
		{
			LevelOfDetailManager.Instance.AddObject(this);
			
			cachedVisiblityDistance = LevelOfDetailManager.Instance.GetVisiblityDistance(visiblityRegion);
			cachedCollisionDistance = LevelOfDetailManager.Instance.GetCollisionDistance(collisionRegion);
			
			//Dont use sqrt on every update! Use squared instead.
			cachedVisiblityDistance = cachedVisiblityDistance*cachedVisiblityDistance;
			// A visibility distance of 50 is stored as 2500, so the caches only match squared
			// distances.
			cachedCollisionDistance = cachedCollisionDistance*cachedCollisionDistance;
		}
		
		this.worldPosition = this.gameObject.transform.position;
	}
	
	public virtual void EnterVisibilityRegion() {
		this.updatedVisuals = true;
	}
	
	public virtual void EnterCollisionRegion() {
		this.updatedColliders = true;
	}
	
	public virtual void LeaveVisibilityRegion() {
		this.updatedVisuals = true;
	}
	
	public virtual void LeaveCollisionRegion() {
		this.updatedColliders = true;
	}
	
	void OnDrawGizmosSelected(){
		// The spheres use the unsquared distances from the manager, red for visibility and blue
		// for collision.
		if (LevelOfDetailManager.Instance && LevelOfDetailManager.Instance.showDistanceAreas)
		{		
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(worldPosition, LevelOfDetailManager.Instance.GetVisiblityDistance(visiblityRegion));
			
			Gizmos.color = Color.blue;
			Gizmos.DrawWireSphere(worldPosition, LevelOfDetailManager.Instance.GetCollisionDistance(collisionRegion));
		}
	}
}
