/*
 * Paints a shadow texture layer into a terrain's splat map wherever the ground faces away from a
 * light. Ticking activateTerrainShadows makes Update raycast down at every alphamap cell and build
 * triangle normals from neighbouring hits. Each normal is compared with the light's direction, and
 * matching cells receive the shadow layer through SetOpacity. Every run first pushes a copy of the
 * alphamaps onto alphamapSaves. Ticking revert pops and restores the newest copy, so runs are
 * undone in reverse order.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lets Start and Update run in the editor, so the inspector flags work without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class TerrainShadowCreator : MonoBehaviour {

	//This class creates shadow maps by reading the texture splat map of the terrain, the light source in the scene and the world position of all vertices.
	//With those information it creates shadow maps by calculating the angle between the light direction and the normal of each 
	//cross product of three world points.

    public Terrain terrain;
	public Light lightSource;
	/// <summary>
	/// This is an alphamap layer index and must be below the terrain's alphamapLayers.
	/// </summary>
	public int indexOfShadowTexture = 0;
	/// <summary>
	/// Measured in degrees. A cell is shaded when 180 minus the angle between the light's forward
	/// direction and the triangle normal reaches this value.
	/// </summary>
	public int angleTolerance = 40;
	public float shadowOpacity = 0.3f;
    public bool addInsteadOfSetOpacity = false;
	public bool activateTerrainShadows = false;


	//Only with 'revert' you can set the map back to the state before you set your shadow map.
	//Useful if you want to change the values and don't want to save and reopen Unity from the start.
	//You can use it a lot of times to get the state before the start of this script.
	public bool revert = false;
	
	/// <summary>
	/// Holds one full alphamap copy per run. Being private, it is not serialized.
	/// </summary>
	private List<float[,,]> alphamapSaves = new List<float[,,]>();
	

	// Use this for initialization
	void Start () {
         if (GetComponent<Terrain>() != null)
             terrain = GetComponent<Terrain>();
         if (GetComponent<Light>() != null)
             lightSource = GetComponent<Light>();
		 // The component disables itself in play mode, so the flags are only acted on while
		 // editing.
		 enabled = !Application.isPlaying;
	}
    public void Update()
    {
        if (revert)
        {
            // Each flag is cleared before its action runs, so one tick triggers exactly one
            // action, like a button.
            revert = false;
            RevertLastChange();
        }

        if (activateTerrainShadows)
        {
            activateTerrainShadows = false;
            CreateTerrainShadows();
        }
    }
	private void RevertLastChange()
	{
		if (alphamapSaves.Count < 1) {
			Debug.LogError ("AlphaMap Save is null. Cannot restore."); 
			return;
		}
		if (terrain == null) {
			Debug.LogError ("Before using the revert function on the TerrainShadowCreator Script you need to set the terrain to be reset!"); 
			return;
		}
		// Writes the newest copy back at the origin and drops it. Repeated reverts walk back
		// through earlier runs.
		terrain.terrainData.SetAlphamaps (0,0,alphamapSaves [alphamapSaves.Count - 1]);
		alphamapSaves.RemoveAt (alphamapSaves.Count - 1);
	}
	public void SetOpacity(Terrain ter, float[,,] map, int targetTextureIndex, float opacity, int xPos, int yPos, bool addValue = true)
	{

		//Only when you want to write a shadow map this function is called.
		
		float initialOpacity = map [xPos, yPos, targetTextureIndex];
		float otherScale = initialOpacity < 1f ? 1f / (1 - initialOpacity) : 0f;
		
		// initialOpacity is read before the loop because the target layer is overwritten during
		// the loop while the other layers still need its old value.
		for (int c = 0; c < ter.terrainData.alphamapLayers; c++) 
		{

			//With addValue the opacity is added to the target texture and the other textures
			//are scaled down so that they keep their share of what is left.
			//Without addValue the target texture is set to the opacity and the other textures
			//are scaled to fill the rest.

			if (addValue) 
			{
				if (c == targetTextureIndex) 
				{
					map [xPos, yPos, c] = Mathf.Min(map [xPos, yPos, c] + opacity, 1f);
				} 
				else 
				{
					// Example: the target is 0.2, one other layer is 0.8, and opacity is 0.3. The
					// target becomes 0.5 and the other layer 0.8 / 0.8 * 0.5 = 0.5, so the weights
					// still sum to 1.
					map [xPos, yPos, c] = map [xPos, yPos, c] * otherScale * Mathf.Max(1 - opacity - initialOpacity, 0f);
				}
			}
			else 
			{
				if (c == targetTextureIndex) 
				{
					map [xPos, yPos, c] = opacity;
				} 
				else 
				{
					// Example: the target is 0.2, the other layer is 0.8, and opacity is 0.3. The
					// target becomes 0.3 and the other layer 0.8 / 0.8 * 0.7 = 0.7.
					map [xPos, yPos, c] = map [xPos, yPos, c] * otherScale * (1 - opacity);
				}
			}
		}
	}


	private void CreateTerrainShadows()
	{
		if (terrain == null || lightSource == null)
		{
			Debug.LogError ("Before using the TerrainShadowCreator SET TERRAIN AND LIGHTSOURCE FIRST!"); 
			return;
		}

		TerrainData terDat = terrain.terrainData;

		//vectorList is our first step.
		//We want to have all world positions of each vertex to calculate a normal to each three of them.
		//That means that we don't only need one position but the next few as well.
		//To make it easier we store them in a list that has again a list in it.

		List<List<Vector3>> vectorList = new List<List<Vector3>>();

		//We fill the list with our vertices.

		for (int i = 0; i < terDat.alphamapWidth; i++) {

			// There is one list per alphamap column i, holding one hit point per row j.
			vectorList.Add(new List<Vector3>());


			for (int j = 0; j < terDat.alphamapHeight; j++) {

				// Physics.Raycast hits any collider, so an object standing on the terrain can
				// supply the point instead of the ground.
				Ray ray = new Ray(getWorldPos(terrain, i, j), Vector3.down);

				RaycastHit hit; 
				if (Physics.Raycast(ray, out hit, Mathf.Infinity)) {
					// Every ray must hit something, because the triangle loop indexes
					// vectorList[i][j] directly. A missed cell would shift the rest of that list.
					vectorList[i].Add (hit.point);
				}
            }
        }

		//For the calculation of the angle we need the direction of the light source and a normal from our triangle.
		//We use a cross product between three vertices to calculate the normal of the triangle.

		Vector3 lightNormal = lightSource.transform.TransformDirection(Vector3.forward);

		//We now save our alphamaps because we want at the end a possibility to get our state back
		//to before this script started.

		alphamapSaves.Add(terDat.GetAlphamaps(0,0,terDat.alphamapWidth,terDat.alphamapHeight));

		//In a map of all textures there are always stored the data that tell us, how much of each texture is on the target point.
		//If a point is 30% of texture 1 it's 70% texture 2, if it's 50% of texture 1
		//it's 50% of texture 2 and of course if it's 100% of texture 1 
		//it's 0% of texture 2 for all targeted points.
		
		float[,,] map = terDat.GetAlphamaps(0,0,terDat.alphamapWidth,terDat.alphamapHeight);

		//Here we start the main algorithm of the TerrainShadowCreator.
		//We make for each three points a triangle. The resolution depends on the texture size.

		for (int j = 0; j < terDat.alphamapHeight - 1; j++) {
			// Each triangle uses the neighbours i+1 and j+1, so the loops stop one short. A 512 by
			// 512 alphamap gives 511 by 511 triangles, and the last row and column are never
			// shaded.
			for (int i = 0; i < terDat.alphamapWidth - 1; i++) {

				// Example: with a tolerance of 40, an angle of 150 between light and normal gives
				// 30 and is skipped. An angle of 120 gives 60 and is shaded.
				Vector3 triangleNormal = GetCrossProduct(vectorList[i][j], vectorList[i + 1][j], vectorList[i][j + 1]);

				//Triangles facing away from the light by at least the angle tolerance get the shadow texture.

				if (180-Vector3.Angle(lightNormal, triangleNormal) >= angleTolerance) {

					for(int c = 0; c < terDat.alphamapLayers; c++) {
						// i is passed as the first map index and j as the second, matching
						// GetAlphamaps' layout of row, column, layer.
						if (c == indexOfShadowTexture)
							SetOpacity(terrain, map, indexOfShadowTexture, shadowOpacity, i, j, addInsteadOfSetOpacity);
					}
				}
            }
        }
		
        // The whole working copy is written back in one call. The saved copy stays untouched for
        // revert.
        terDat.SetAlphamaps(0, 0, map);

        vectorList.Clear();
    }


	//This function is used to get the cross product of three world points.
	
	public Vector3 GetCrossProduct(Vector3 a, Vector3 b, Vector3 c)
	{
		// The length of the cross product is twice the triangle's area. Only its direction matters
		// to Vector3.Angle, and the order of b and c decides which side it points to.
		Vector3 ab = b - a;
		Vector3 ac = c - a;
		return Vector3.Cross(ab, ac);
	}

	//This function returns the world position relative to the terrain.
	//Important to know - 100000f is Y is not suggesting that our coordinate is really at 
	//100000 above the terrain, we are only interested in X and Z so the rest is free to pick.
	//Just make sure that they are higher then the highest point of the terrain.

	public Vector3 getWorldPos(Terrain ter, int x, int y)
	{
		TerrainData terDat = ter.terrainData;
		Vector3 terSize = terDat.size;
		// Offsets are taken from the terrain's parent position, so the terrain needs a parent
		// transform. x moves along world z and y along world x. Example: a terrain 1000 wide with
		// alphamapWidth 512 steps about 1.953 per cell.
		return ter.transform.parent.position + new Vector3(terSize.x / terDat.alphamapWidth * y, 100000f, terSize.z / terDat.alphamapHeight * x); 
	}
}
