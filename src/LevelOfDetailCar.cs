/*
 * Switches a car between its detailed and simple model as it crosses the visibility distance.
 * Leaving the region disables every renderer under LODnear and enables those under LODfar, and
 * entering does the reverse. Collision region changes are ignored. In play mode the position used
 * for these checks follows the car every frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelOfDetailCar : LevelOfDetailBase {

	public GameObject LODnear;
	public GameObject LODfar;
	
	private Transform ownTransform;
	private Renderer[] farRenderers;
	private Renderer[] nearRenderers;
	
	public override void Init() {
		base.Init();
		
		this.ownTransform = this.transform;
		this.farRenderers = this.LODfar.GetComponentsInChildren<Renderer>();
		this.nearRenderers = this.LODnear.GetComponentsInChildren<Renderer>();
		
		if (DebugHelper.IsCheatsEnabled && DataManager.Instance.settings.specials[0]) {
			
			LODfar.transform.Rotate(0f, 180f, 0f);
			LODnear.transform.Rotate(0f, 180f, 0f);
			
			
		}
	}
	
	public void Update() {
	    if ( Application.isPlaying )
	    {
			//Only move in play mode.
            this.worldPosition =  this.ownTransform.position; 
		}
		
	}
	
	public override void EnterVisibilityRegion() {
		base.EnterVisibilityRegion();
		
		SetRenderersEnabled(nearRenderers, true);
		SetRenderersEnabled(farRenderers, false);
	}
	
	public override void EnterCollisionRegion() {
	}
	
	public override void LeaveVisibilityRegion() {
		base.EnterVisibilityRegion();
		
		SetRenderersEnabled(nearRenderers, false);
		SetRenderersEnabled(farRenderers, true);
	}
	
	public override void LeaveCollisionRegion() {
	}
	
	private void SetRenderersEnabled(Renderer[] renderers, bool enabled) {
		if ( renderers == null )
		{
			return;
		}
		
		for (int i = 0; i<renderers.Length;i++) {
			// The implicit bool check also skips renderers that have been destroyed since Init
			// collected them.
			if ( renderers[i] )
			{
				renderers[i].enabled = enabled;
			}
		}
	}
}
