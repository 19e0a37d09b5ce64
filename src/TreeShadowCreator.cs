/*
 * Paints soft shadows under trees, bushes and straw into a terrain's splat map as an editor tool.
 * Ticking activateTreeShadows or revert in the inspector runs one action on the next Update, and
 * Start disables the component in play mode. CreateTreeShadows takes matching meshes under a
 * sibling "deco" object that stand on this terrain, sorts each into a big, medium or small shadow
 * by name, and darkens a square of splat cells around each one.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TreeShadowCreator : MonoBehaviour {

	public Terrain terrain;
	public string[] bigShadows = {"env_tree_foliage", "env_tree_pine_02"};
	public string[] mediumShadows = {"env_tree_poplar", "env_straw_02", "env_tree_elm", "env_tree_hackberry", "env_tree_pine"};
	public string[] smallShadows = {"env_straw_01", "env_bush_01", "env_tree_citybirch"};
	public float shadowOpacity = 0.3f;
	public int indexOfShadowTexture = 0;
	public bool addInsteadOfSetOpacity = false;
	public bool activateTreeShadows = false;
	public bool revert = false;

	public float[] treeShadowWidthBig = {1.0f, 0.4f, 0.2f, 0.1f, 0.05f, 0.01f};
	public float[] treeShadowWidthMedium = {1.0f, 0.8f, 0.4f, 0.1f};
	public float[] treeShadowWidthSmall = {1.0f, 0.5f, 0.2f};

	/// <summary>
	/// Undo stack of full splat-map copies: each shadow run pushes one, and each revert restores
	/// and pops the newest, so several runs can be undone in order.
	/// </summary>
	private List<float[,,]> alphamapSaves = new List<float[,,]>();

	public enum TreeShadowType{
		Big, Medium, Small
	};

	public class TreeShadowInfo{
		public int x;
		public int y;
		public TreeShadowType shadowSize;
		public TreeShadowInfo(int _x, int _y, TreeShadowType shadowType){
			x = _x;
			y = _y;
			shadowSize = shadowType;
		}
	}

	// Use this for initialization
	void Start () {
		if(GetComponent<Terrain>() != null){
			terrain = GetComponent<Terrain>();
		}
		enabled = !Application.isPlaying;
	}
	
	// Update is called once per frame
	public void Update () {
		if(revert){
			revert = false;
			RevertLastChange();
		}

		if(activateTreeShadows){
			activateTreeShadows = false;
			CreateTreeShadows();
		}
	}

	private void RevertLastChange (){
		if(alphamapSaves.Count < 1){
			Debug.LogError("AlphaMap Save is null. Cannot restore.");
			return;
		}
		if(terrain == null){
			Debug.LogError("Before using the revert function on the TreeShadowCreator Script you need to set the terrain to be reset!");
			return;
		}
		terrain.terrainData.SetAlphamaps(0,0,alphamapSaves[alphamapSaves.Count -1]);
		alphamapSaves.RemoveAt(alphamapSaves.Count -1);
	}

	private void CreateTreeShadows (){
		if(terrain == null){
			Debug.LogError("Before using the TerrainShadowCreator SET TERRAIN AND LIGHTSOURCE FIRST!");
			return;
		}
		var data = terrain.terrainData;

		var shadowPositions = new List<TreeShadowInfo>();

		var scaleFactor = 2f;
		var decoContainer = transform.parent.FindChild("deco");
		MeshRenderer[] meshRenderers = decoContainer.GetComponentsInChildren<MeshRenderer>();
		foreach(var meshRenderer in meshRenderers){
			var localPos = transform.InverseTransformPoint(meshRenderer.transform.position);
			if (meshRenderer.name.Contains("tree") || meshRenderer.name.Contains("bush") || meshRenderer.name.Contains("straw")){
				if (localPos.x <= 0 || localPos.z <= 0 || localPos.x >= data.size.x || localPos.z >= data.size.z){
					Debug.LogError(meshRenderer.name+" IS OUT OF BOUNDS, PLEASE FIX IT IMMEDIATELY!", meshRenderer.gameObject);
					continue;
				}
				// Casts down from height 1000 and keeps only objects whose first hit is a collider
				// with terrain in its name, so objects standing on other geometry get no shadow.
				var startPosition = new Vector3(meshRenderer.transform.position.x, 1000, meshRenderer.transform.position.z);
				var ray = new Ray(startPosition, Vector3.down);
				RaycastHit hit;
				if(!Physics.Raycast(ray, out hit, Mathf.Infinity))
					continue;
				if (!hit.collider.name.Contains("terrain"))
					continue;

				// A renderer that matches several lists gets only the first match, checked in the
				// order big, medium, small; the count check stops a later list from adding a
				// second entry.
				var shadowCountBefore = shadowPositions.Count;
				foreach(var bigShadow in bigShadows){
					if (meshRenderer.name.Contains(bigShadow)){
						// Local positions are divided by scaleFactor and truncated, so 37.6
						// becomes 18; z gives the first index and x the second.
						shadowPositions.Add(new TreeShadowInfo((int)(localPos.z/scaleFactor), (int)(localPos.x/scaleFactor), TreeShadowType.Big));
						break;
					}
				}

				foreach(var mediumShadow in mediumShadows){
					if (shadowPositions.Count == shadowCountBefore && meshRenderer.name.Contains(mediumShadow)){
						shadowPositions.Add(new TreeShadowInfo((int)(localPos.z/scaleFactor), (int)(localPos.x/scaleFactor), TreeShadowType.Medium));
						break;
					}
				}

				foreach(var smallShadow in smallShadows){
					if (shadowPositions.Count == shadowCountBefore && meshRenderer.name.Contains(smallShadow)){
						shadowPositions.Add(new TreeShadowInfo((int)(localPos.z/scaleFactor), (int)(localPos.x/scaleFactor), TreeShadowType.Small));
						break;
					}
				}
			}

		}
		alphamapSaves.Add(data.GetAlphamaps(0,0,data.alphamapWidth, data.alphamapHeight));
		float[, ,] splatmapData = data.GetAlphamaps(0, 0,
			                          data.alphamapWidth,
			                          data.alphamapHeight);
		foreach(var shadowPosition in shadowPositions){
			float[] shadowFallOffs = new float[0];
			switch(shadowPosition.shadowSize){
			case TreeShadowType.Big:
				shadowFallOffs = treeShadowWidthBig;
				break;
			case TreeShadowType.Medium:
				shadowFallOffs = treeShadowWidthMedium;
				break;
			case TreeShadowType.Small:
				shadowFallOffs = treeShadowWidthSmall;
				break;
			}
			// The square reaches halfwidth cells each way, and each cell takes the falloff entry
			// at its larger axis distance. With the default big array of 6 entries, halfwidth is
			// 3, which gives a 7x7 square: the center uses 1.0, the next ring 0.4, the ring after
			// that 0.2, and the outer ring 0.1. Edges are clamped to the map.
			int halfwidth = (int)(shadowFallOffs.Length/2f);
			int minX = Mathf.Clamp(shadowPosition.x-halfwidth,0,data.alphamapWidth-1);
			int minY = Mathf.Clamp(shadowPosition.y-halfwidth,0,data.alphamapHeight-1);
			int maxX = Mathf.Clamp(shadowPosition.x+halfwidth,0,data.alphamapWidth-1);
			int maxY = Mathf.Clamp(shadowPosition.y+halfwidth,0,data.alphamapHeight-1);
			for (int x = minX; x <= maxX; x++){
				for (int y = minY; y <= maxY; y++){
					int dx = Mathf.Abs(shadowPosition.x - x);
					int dy = Mathf.Abs(shadowPosition.y - y);
					float shadowOpacity = shadowFallOffs[Mathf.Max(dx,dy)];
					SetOpacity(terrain, splatmapData, indexOfShadowTexture, shadowOpacity, x, y, addInsteadOfSetOpacity);
				}
			}
		}
				
		data.SetAlphamaps(0, 0, splatmapData);
	}

	/// <summary>
	/// Sets or adds opacity on the target layer and rescales the other layers by otherScale, which
	/// divides out their old share 1 - swapvalue, so weights that summed to 1 still do. In set
	/// mode, target 0.2 with opacity 0.5 gives target 0.5 and others 0.8 / 0.8 × 0.5 = 0.5. In add
	/// mode, opacity 0.3 gives target 0.5 and others 0.5. A target already at 1 makes otherScale 0.
	/// </summary>
	public void SetOpacity(Terrain ter, float[, ,] map, int targetTextureIndex, float opacity, int xPos, int yPos, bool addValue = true){
		var swapvalue = map[xPos,yPos,targetTextureIndex];
		float otherScale = swapvalue < 1f ? 1f / (1-swapvalue) : 0f;
		
		for (int i = 0; i < ter.terrainData.alphamapLayers; i++){
			if (addValue){
				if (i == targetTextureIndex){
					map[xPos,yPos,i] = Mathf.Min(map[xPos,yPos,i] + opacity, 1f);
				}else{
					map[xPos,yPos,i] = map[xPos,yPos,i] * otherScale * Mathf.Max(1-opacity-swapvalue, 0f);
				}
			}else{
				if(i == targetTextureIndex){
					map[xPos,yPos,i] = opacity;
				}else{
					map[xPos,yPos,i] = map[xPos,yPos,i] * otherScale * (1-opacity);
				}
			}
		}
	}

}
