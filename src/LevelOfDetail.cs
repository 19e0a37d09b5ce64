/*
 * Switches the renderers and colliders on this object and its children on or off when the base
 * class reports entering or leaving the visibility and collision regions. Both sets are cached
 * once in Awake.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelOfDetail : LevelOfDetailBase
{
	protected Collider[] colliders;
	protected Renderer[] renderers;
	
	void Awake()
	{
		colliders = GetComponentsInChildren<Collider>();
		renderers = GetComponentsInChildren<Renderer>();
	}
	
	public override void Init()
	{
		base.Init();
		// Captures the position at Init time, after base initialisation.
		worldPosition = transform.position;
	}
	
	public override void EnterVisibilityRegion()
	{
		base.EnterVisibilityRegion();
		SetRenderersEnabled(true);
	}
	
	public override void EnterCollisionRegion()
	{
		base.EnterCollisionRegion();
		SetCollidersEnabled(true);
	}
	
	public override void LeaveVisibilityRegion()
	{
		base.LeaveVisibilityRegion();
		SetRenderersEnabled(false);
	}
	
	public override void LeaveCollisionRegion()
	{
		base.LeaveCollisionRegion();
		SetCollidersEnabled(false);
	}
	
	void SetRenderersEnabled(bool enabled)
	{
		if(renderers == null) return;
		
		for(int i = 0; i < renderers.Length; i++)
		{
			// Skips entries destroyed since Awake cached the array.
			if(renderers[i])
				renderers[i].enabled = enabled;
		}
	}
	
	void SetCollidersEnabled(bool enabled)
	{
		if(colliders == null) return;
		
		for(int i = 0; i < colliders.Length; i++)
		{
			if(colliders[i])
				colliders[i].enabled = enabled;
		}
	}
}
