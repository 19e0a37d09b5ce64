/*
 * Streams a grid of terrain scenes around a camera, one 1024-unit tile per scene, and tunes each
 * loaded terrain's detail by distance, view direction and the graphic-quality setting. Once
 * StartUpdateTiles runs, a coroutine checks the camera position about once per real second. It
 * picks the tile under the camera, gathers the tiles to keep, unloads the rest and starts loading
 * at most one missing tile per pass. TerrainTile reports load and unload progress through the
 * static events, which the receivers here use to set LOD and pixel error, show or hide the tile's
 * root object, link neighbors and free unused assets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DynamicLoadingKit;

public class TerrainManager : MonoBehaviour
{
	public const int TILE_SIZE = 1024;
	private const float timeCheckInterval = 1f;
	
	/// <summary>
	/// Set in Awake, so it points to the most recently awakened manager.
	/// </summary>
	public static TerrainManager Inst;
	public static TerrainManager.TerrainTileAction OnTilePreLoad;
	public static TerrainManager.TerrainTileAction OnTilePostLoad;
	public static TerrainManager.TerrainTileAction OnTilePreUnload;
	public static TerrainManager.TerrainTileAction OnTilePostUnload;
	public static TerrainManager.TerrainManagerEvent OnAllTilesLoaded;
	
	/// <summary>
	/// Holds one neighbor index per side, with -1 meaning none.
	/// </summary>
	private class TileNeighbors
	{
		public int left = -1;
		public int right = -1;
		public int top = -1;
		public int bottom = -1;
	}
	
	public delegate void TerrainManagerEvent();
	public delegate void TerrainTileAction(TerrainTile _tile);
	
	/// <summary>
	/// At 3 or more, collectTiles picks from the 3x3 block around the current tile; at 0 to 2 it
	/// picks the current tile and up to two edge neighbors.
	/// </summary>
	public int maxShowableTiles = 1;//Max number of Tiles that can be Displayed at once
	
	public Transform cameraTransform;
	private bool doUpdate = false;
	
	private TerrainTile currentTile = null;
	/// <summary>
	/// The keep list built by collectTiles each pass; SetTileNeighbors and UnloadSurroundingTiles
	/// rely on its first two entries.
	/// </summary>
	private List<TerrainTile> cachedTiles = new List<TerrainTile>();
	
	
	// Terrain Pixel Error Settings
	#region PIXEL_ERROR_VALUES
	public int highTerrainMaxLOD;
	public int lowTerrainMaxLOD = 2;
	public int medTerrainMaxLOD = 1;
	
	public int lowRange = 900;
	public int midRange = 1000;
	public int highRange = 1100;
	
	public int lowRangePixelError = 1;
	public int midRangePixelError = 50;
	public int highRangePixelError = 130;
	public int nonVisiblePixelError = 200;
	
	public float lowSpecDevicePixelFactor = 1.2f;
	public float midSpecDevicePixelFactor = 1.1f;
	public float highSpecDevicePixelFactor = 1f;
	
	//Texture Errors
	public int lowRangeTextureError = 150;
	public int midRangeTextureError = 100;
	public int highRangeTextureError = 50;
	public int nonVisibleTextureError = 5;
	
	public float lowSpecDeviceTextureFactor = 0.5f;
	public float midSpecDeviceTextureFactor = 1f;
	public float highSpecDeviceTextureFactor = 1.5f;
	#endregion


	private void Awake()
	{
		Inst = this;
	}
	
	private void Start()
	{
		Application.backgroundLoadingPriority = ThreadPriority.High;
		
		if(cameraTransform == null)
			Debug.LogError("TerrainManager: No camera attached!");

		cachedTiles = new List<TerrainTile>();
	}
	
	private void Update()
	{
	}
	
	/// <summary>
	/// Hooks the receivers to the static events in play mode only, and reapplies LOD and pixel
	/// error to the current tile in case settings changed while disabled.
	/// </summary>
	private void OnEnable()
	{
		if (!Application.isPlaying)
			return;
		
		OnTilePreLoad += OnTilePreLoad_;
		OnTilePostLoad += OnTilePostLoad_;
		OnTilePreUnload += OnTilePreUnload_;
		OnTilePostUnload += OnTilePostUnload_;
		
		
		if (currentTile != null)
		{
			SetTileMaximumLOD(currentTile);
			SetTilePixelError(currentTile);
		}
	}
	
	private void OnDisable()
	{
		if (!Application.isPlaying)
			return;
		
		OnTilePreLoad -= OnTilePreLoad_;
		OnTilePostLoad -= OnTilePostLoad_;
		OnTilePreUnload -= OnTilePreUnload_;
		OnTilePostUnload -= OnTilePostUnload_;
	}
	
	public void SetPosition(Vector3 position)
	{
		Debug.Log("TerrainManager position set to " + position.x + " " + position.y + " " + position.z);
		// A zero vector is rejected, so the camera cannot be placed at the world origin through
		// this method.
		if(position != Vector3.zero)
			cameraTransform.position = position;
		else
			Debug.LogError("TerrainManager: Invalid camera position 0,0,0 detected. ignore.");
	}

	#region TERRAIN_UPDATER_FUNCTIONALITY
	/// <summary>
	/// Re-shows the root objects that UnloadSurroundingTiles hid, then starts the coroutine by its
	/// string name so that EndUpdateTiles can stop it by the same name.
	/// </summary>
	public void StartUpdateTiles()
	{
		if(doUpdate)
			return;
		
		foreach(var tile in cachedTiles)
			{
				if(tile.SceneNode!=null)
					{
						tile.SceneNode.gameObject.SetActive(true);
					}
			}
		
		doUpdate = true;

		StartCoroutine("updateTiles");
	}
	
	public void EndUpdateTiles()
	{
		if(!doUpdate)
			return;
		
		doUpdate = false;
		StopCoroutine("updateTiles");
	}
	
	/// <summary>
	/// Stops updating, then keeps the first two cached tiles loaded but hidden and unloads every
	/// other one.
	/// </summary>
	public void UnloadSurroundingTiles()
	{
		EndUpdateTiles();
		
		List<TerrainTile> remainTiles = new List<TerrainTile>();

		for(int i=0;i<cachedTiles.Count;++i)
			{
				if(i<2)
					{
						if(cachedTiles[i].SceneNode!=null)
							cachedTiles[i].SceneNode.gameObject.SetActive(false);
						
						remainTiles.Add(cachedTiles[i]);
					}
				else
					cachedTiles[i].Unload();
			}
		
		cachedTiles = remainTiles;
	}
	
	/// <summary>
	/// Runs until doUpdate turns false, waiting timeCheckInterval real seconds between passes.
	/// </summary>
	private IEnumerator updateTiles()
	{
		while(doUpdate)
		{
			Vector3 p = cameraTransform.position;
			if(p.x > 21000)
				{
					Debug.LogError("TerrainManager: position out of bounds");
				}
			else
			{
				// Position x 2500, z -10 maps to tile (2, -1).
				TerrainTile tile = getTileAt(cameraTransform.position);
				// Tile (0,0) is treated as invalid; the pass only logs the state and leaves the
				// cache untouched.
				if( tile.TileX == 0 && tile.TileY == 0 )
				{
					Debug.LogError("TerrainManager: Invalid tile 0,0 detected. ignore.");
					
					Camera c = cameraTransform.gameObject.GetComponent<Camera>();

					string msg = "TerrainManager camera: " + cameraTransform.position.x + " " + cameraTransform.position.y + " " + cameraTransform.position.z + " current: " + (currentTile != null ? currentTile.TileX + "_" +  currentTile.TileY : "none");
					msg += " cachedTiles: " + TilesToString(ref cachedTiles);
					msg += " camera main name: " + Camera.main.gameObject.name;
					msg += " camera name: " + cameraTransform.gameObject.name;
					msg += " camera clearflag: " + c.clearFlags;
					msg += " player truck position: " + GameManager.Instance.Truck.transform.position;
					
					Debug.LogWarning(msg);
				}
				else
				{
					if(currentTile == null || !tile.Equals(currentTile))
						currentTile = tile;

					List<TerrainTile> visibleTiles = collectTiles();

					if(!visibleTiles.Contains(currentTile))
						{
							Debug.LogError("TerrainManager: Current tile not in cached Tiles!");
						}
					
					// Tiles outside the new keep list are unloaded; one whose Unload returns false
					// had no scene node and is dropped from the cache.
					foreach(var cachedTile in cachedTiles)
					{
						if(visibleTiles.Contains(cachedTile))
							continue;
						
						if(cachedTile.Unload() == false)
						{
							if(cachedTile.SceneNode!=null)
								visibleTiles.Add(cachedTile);
							else
								Debug.Log("TerrainManager: Fake tile spotted! Goooooodbye: " + cachedTile.name);
						}
					}
					
					cachedTiles = visibleTiles;

					// Starts at most one load per pass and none while another tile is still
					// loading, so scenes arrive one at a time in list order.
					foreach(var cachedTile in cachedTiles)
					{
						if(cachedTile.isLoading)
							break;
						
						if(cachedTile.isLoaded)
							continue;
						
						cachedTile.isLoading = true;
						StartCoroutine(cachedTile.Load());
						break;
					}
					
					UpdateAllTerrains();
				}
			}
			
			yield return StartCoroutine(CustomTime.WaitForRealSeconds(timeCheckInterval));
		}
		Debug.LogError("TerrainManager: Ended UPDATING");
	}
	
	/// <summary>
	/// False for an empty cache, so it is only true once at least one tile exists and all have
	/// loaded.
	/// </summary>
	public bool isLoadedAllTiles
	{
		get
		{
			foreach (var tt in cachedTiles)
			{
				if(!tt.isLoaded)
					return false;
			}

			return cachedTiles.Count > 0 ? true : false;
		}
	}
	
	public bool isLoadedCurrentTile
	{
		get
		{
			return currentTile==null ? false : currentTile.isLoaded;
		}
	}

	/// <summary>
	/// Floors x and z by TILE_SIZE, reusing a cached tile object with the same indices or else a
	/// new unloaded one.
	/// </summary>
	private TerrainTile getTileAt(Vector3 position)
	{
		int x = Mathf.FloorToInt(position.x / TILE_SIZE);
		int y = Mathf.FloorToInt(position.z / TILE_SIZE);
		
		TerrainTile tile = getCachedTileAt(x, y);
		if(tile != null)
			return tile;
		
		return new TerrainTile(x, y);
	}
	
	private TerrainTile getCachedTileAt(int x, int y)
	{
		if(currentTile != null)
			if(currentTile.TileX == x && currentTile.TileY == y)
				return currentTile;
		
		if(cachedTiles != null)
			foreach(TerrainTile tile in cachedTiles)
				if(tile.TileX == x && tile.TileY == y)
					return tile;
		
		return null;
	}
	
	private List<TerrainTile> collectTiles()
	{
		if (maxShowableTiles > 2)
			return CollectAllSurroundingTiles();

		return CollectCurrentNearestTiles();
	}
	
	/// <summary>
	/// Always returns the current tile first. A neighbor is added only once the camera is more than
	/// 0.15 tile from the center on x or 0.1 on z. The neighbor is on the axis with the larger
	/// offset, and a second one on the other axis is added when maxShowableTiles exceeds 1.
	/// </summary>
	private List<TerrainTile> CollectCurrentNearestTiles()
	{
		List<TerrainTile> tiles = new List<TerrainTile>();
		tiles.Add(CollectTileNeighborAtDirection(0, 0));
		
		if (!currentTile.TerrainLoaded() || maxShowableTiles == 0)
			return tiles;
		
		// Offset from the scene node origin, shifted by half a tile so 0 is the tile center;
		// inside the tile each axis runs from about -0.5 to 0.5. Local x 900 gives 900/1024-0.5 ≈
		// 0.38, so the tile at x+1 is added.
		Vector3 localPos = cameraTransform.position-currentTile.SceneNode.transform.position;
		Vector2 relTilePos = new Vector2(localPos.x/TILE_SIZE-0.5f, localPos.z/TILE_SIZE-0.5f);
		Vector2 relTilePosAbs = new Vector2( Mathf.Abs(relTilePos.x), Mathf.Abs(relTilePos.y) );
		
		// Mathf.Sign returns 1 for zero, so an exact center counts as the positive side.
		int x = (int)Mathf.Sign(relTilePos.x);
		int y = (int)Mathf.Sign(relTilePos.y);
		
		if( relTilePosAbs.x > 1 || relTilePosAbs.y > 1 )
		{
			Debug.LogError("TerrainManager: truck position out of current tile");
			return tiles;
		}
		
		if ( relTilePosAbs.x > 0.15f || relTilePosAbs.y > 0.1f )
		{
			if( relTilePosAbs.x > relTilePosAbs.y )
			{
				tiles.Add (CollectTileNeighborAtDirection(x, 0));
				
				if (maxShowableTiles > 1)
					tiles.Add (CollectTileNeighborAtDirection(0, y));
				else if (maxShowableTiles > 2)
					tiles.Add (CollectTileNeighborAtDirection(x, y));
			}
			else
			{
				tiles.Add (CollectTileNeighborAtDirection(0, y));
				
				if (maxShowableTiles > 1)
					tiles.Add (CollectTileNeighborAtDirection(x, 0));
				else if (maxShowableTiles > 2)
					tiles.Add (CollectTileNeighborAtDirection(x, y));
			}
		}

		return tiles;
	}
	
	/// <summary>
	/// Turns an offset from the current tile into absolute indices and returns the cached tile
	/// there or a new unloaded one.
	/// </summary>
	private TerrainTile CollectTileNeighborAtDirection(int x, int y)
	{
		x += currentTile.TileX;
		y += currentTile.TileY;
		
		TerrainTile tile = getCachedTileAt(x, y);
		if( tile == null )
			tile = new TerrainTile(x, y);
		
		return tile;
	}
	
	/// <summary>
	/// Builds the 3x3 block with x outer and y inner, so index 4 is offset (0,0). The swap puts the
	/// current tile first, then visible tiles, then non-visible ones, and trims the list to
	/// maxShowableTiles.
	/// </summary>
	private List<TerrainTile> CollectAllSurroundingTiles()
	{
		List<TerrainTile> tiles = new List<TerrainTile>();
		for(int x=-1; x<=1; x++)
			for(int y=-1; y<=1; y++)
				tiles.Add(CollectTileNeighborAtDirection(x, y));

		{//optimization hack
			TerrainTile t = tiles[0];
			tiles[0] = tiles[4];
			tiles[4] = t;
		}
		
		List<TerrainTile> visibleTiles = new List<TerrainTile>();
		visibleTiles.Add(tiles[0]);
		
		List<TerrainTile> nonVisibleTiles = new List<TerrainTile>();
		for(int i=1; i<tiles.Count; ++i)
		{
			TerrainTile t = tiles[i];
			if (IsTileVisible(t))
				visibleTiles.Add(t);
			else
				nonVisibleTiles.Add(t);
		}
		
		visibleTiles.AddRange(nonVisibleTiles);

		if (maxShowableTiles < visibleTiles.Count)
			visibleTiles.RemoveRange(maxShowableTiles, visibleTiles.Count - maxShowableTiles);

		return visibleTiles;
	}
	
	private string TilesToString(ref List<TerrainTile> tiles)
	{
		string str = string.Empty;
		foreach (TerrainTile t in tiles)
			str += t.TileX + "_" + t.TileY + "  ";

		return str;
	}

	#endregion
	
	#region TERRAIN_LOADER_EVENTS
	#region CALLERS
	/// <summary>
	/// Each caller invokes its event only when it has subscribers, so tiles can report progress
	/// before any manager is enabled.
	/// </summary>
	public static void TilePreLoad(TerrainTile tt)
	{
		if (OnTilePreLoad != null)
			OnTilePreLoad(tt);
	}
	
	public static void TilePostLoad(TerrainTile tt)
	{
		if (OnTilePostLoad != null)
			OnTilePostLoad(tt);
	}
	
	public static void TilePreUnload(TerrainTile tt)
	{
		if (OnTilePreUnload != null)
			OnTilePreUnload(tt);
	}
	
	public static void TilePostUnload(TerrainTile tt)
	{
		if (OnTilePostUnload != null)
			OnTilePostUnload(tt);
	}
	#endregion
	#region RECEIVERS
	private void OnTilePreLoad_(TerrainTile tt)
	{
	}
	
	private void OnTilePostLoad_(TerrainTile tt)
	{
		if(tt.SceneNode)
		{
			SetTileMaximumLOD(tt);
			SetTilePixelError(tt);
			
			// A tile that finishes loading while updates are stopped stays hidden until
			// StartUpdateTiles.
			tt.SceneNode.SetActive(doUpdate);
			SetTileNeighbors();
		} 
	}
	
	/// <summary>
	/// Clears links on every cached tile before one is destroyed, so no terrain keeps a reference
	/// to a removed one.
	/// </summary>
	private void OnTilePreUnload_(TerrainTile tt)
	{
		RemoveTileNeighbors();
	}
	
	private void OnTilePostUnload_(TerrainTile tt)
	{
		// Resources.UnloadUnusedAssets frees assets that nothing references any more after the
		// destroyed tile.
		LevelOfDetailManager.Instance.RemoveUnusedObjects();
		
		// Trigger Garbage Collector
		Resources.UnloadUnusedAssets();
	}
	#endregion
	#endregion
	
	#region TERRAIN_POSITIONS
	private void UpdateAllTerrains()
	{
		foreach(var t in cachedTiles)
			if(t.isLoaded)
				SetTilePixelError(t);
	}
	
	/// <summary>
	/// The current tile always counts. Others need a loaded terrain and must be within 130 degrees
	/// of the camera's flat forward direction or within 725 units of the tile center.
	/// </summary>
	private bool IsTileVisible(TerrainTile tile)
	{
		if(tile == currentTile)
			return true;
		
		if (!tile.TerrainLoaded())
			return false;

		Vector2 camDirVector = new Vector2(cameraTransform.forward.x, cameraTransform.forward.z);
		Vector2 camVector = new Vector2(cameraTransform.position.x, cameraTransform.position.z);
		Vector2 tileVector = new Vector2(tile.SceneNode.transform.position.x + TILE_SIZE/2, tile.SceneNode.transform.position.z + TILE_SIZE/2);
		
		Vector2 vectorFromCamToTile = tileVector-camVector;
		float angle = Vector2.Angle(camDirVector, vectorFromCamToTile);

		if (Mathf.Abs(angle) <= 130 || vectorFromCamToTile.magnitude <= 725)
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Returns 0 for the current tile; otherwise the flat distance from the camera to the tile's
	/// center, taken as its node origin plus half a tile.
	/// </summary>
	private float GetDistanceToNearestEdge(TerrainTile tile)
	{
		if (tile == currentTile)
			return 0;
		
		Vector2 camVector = new Vector2(cameraTransform.position.x, cameraTransform.position.z);
		Vector2 tileVector = new Vector2(tile.SceneNode.transform.position.x + TILE_SIZE/2, tile.SceneNode.transform.position.z + TILE_SIZE/2);
		float distance = Vector2.Distance(tileVector, camVector);
		
		return distance;
	}
	
	/// <summary>
	/// Chooses values by distance band, scales them by the quality factor and truncates to int. At
	/// distance 950 on Medium, pixel error is 50*1.1=55 and basemap distance 100*1=100. At 500 on
	/// Low, they are (int)1.2=1 and 150*0.5=75.
	/// </summary>
	private void SetTilePixelError(TerrainTile tile)
	{
		if (tile.Terrain)
		{
			if(IsTileVisible(tile))
			{
				float distance = GetDistanceToNearestEdge(tile);
				int pixelError = highRangePixelError;
				int textureError = highRangeTextureError;
				
				if(distance <= lowRange)
				{
					pixelError = lowRangePixelError;
					textureError = lowRangeTextureError;
				}
				else if(distance <= midRange)
				{
					pixelError = midRangePixelError;
					textureError = midRangeTextureError;
				}
				
				switch (DataManager.Instance.settings.graphicQuality) {
				case SettingData.GraphicQuality.High:
					pixelError = (int)(pixelError * highSpecDevicePixelFactor);
					textureError = (int)(textureError * highSpecDeviceTextureFactor);
					break;
				case SettingData.GraphicQuality.Medium:
					pixelError = (int)(pixelError * midSpecDevicePixelFactor);
					textureError = (int)(textureError * midSpecDeviceTextureFactor);
					break;
				case SettingData.GraphicQuality.Low:
					pixelError = (int)(pixelError * lowSpecDevicePixelFactor);
					textureError = (int)(textureError * lowSpecDeviceTextureFactor);
					break;
				default:
					break;
				}
				
				tile.Terrain.heightmapPixelError = pixelError;
				tile.Terrain.basemapDistance = textureError;
			}
			else
			{
				tile.Terrain.heightmapPixelError = nonVisiblePixelError;
				tile.Terrain.basemapDistance = nonVisibleTextureError;
			}
		}
	}
	
	/// <summary>
	/// Any other quality value leaves heightmapMaximumLOD unchanged.
	/// </summary>
	private void SetTileMaximumLOD(TerrainTile tile)
	{
		if( tile.Terrain != null )
		{
			switch (DataManager.Instance.settings.graphicQuality) {
			case SettingData.GraphicQuality.High:
				tile.Terrain.heightmapMaximumLOD = highTerrainMaxLOD;
				break;
			case SettingData.GraphicQuality.Medium:
				tile.Terrain.heightmapMaximumLOD = medTerrainMaxLOD;
				break;
			case SettingData.GraphicQuality.Low:
				tile.Terrain.heightmapMaximumLOD = lowTerrainMaxLOD;
				break;
			default:
				break;
			}
		}
	}
	
	#endregion
	
	#region TILE_NEIGHBORS
	/// <summary>
	/// Links only the first two cached tiles, and only when both are loaded with terrains. It
	/// compares x when their rows match and otherwise assumes they share a column, with a larger
	/// TileY on top. Terrain.SetNeighbors takes left, top, right, bottom.
	/// </summary>
	private void SetTileNeighbors()
	{
		if(cachedTiles.Count < 2)
			return;
		if (!cachedTiles[0].isLoaded || !cachedTiles[1].isLoaded)
			return;
		
		Terrain t1 = cachedTiles[0].Terrain;
		Terrain t2 = cachedTiles[1].Terrain;
		if (t1 == null || t2 == null)
			return;
		
		if(cachedTiles[1].TileY == cachedTiles[0].TileY)
		{	//start left right
			if(cachedTiles[1].TileX < cachedTiles[0].TileX)
			{
				cachedTiles[0].Terrain.SetNeighbors(t2, null, null, null);
				cachedTiles[1].Terrain.SetNeighbors(null, null, t1, null); 
			}
			else
			{
				cachedTiles[0].Terrain.SetNeighbors(null, null, t2, null);
				cachedTiles[1].Terrain.SetNeighbors(t1, null, null, null);
			}
		}
		else
		{	//start top bottom
			if(cachedTiles[1].TileY > cachedTiles[0].TileY)
			{
				cachedTiles[0].Terrain.SetNeighbors(null, t2, null, null);
				cachedTiles[1].Terrain.SetNeighbors(null, null, null, t1);
			}
			else
			{
				cachedTiles[0].Terrain.SetNeighbors(null, null, null, t2);
				cachedTiles[1].Terrain.SetNeighbors(null, t1, null, null);
			}
		}
	}
	
	public void RemoveTileNeighbors()
	{
		for(int i=0; i<cachedTiles.Count; ++i)
			if(cachedTiles[i].Terrain!=null)
			{
				cachedTiles[i].Terrain.SetNeighbors(null, null, null, null);
				Debug.Log("Cleared Cached Neighbors: " + i);
			}

	}
	#endregion	
	
	public int tilePositionX=0, tilePositionY=0;
	public bool triggerPosition = false;

	/// <summary>
	/// Places the truck over the center of tile (tilePositionX, tilePositionY) at height 500; tile
	/// (3,2) gives (3584, 500, 2560).
	/// </summary>
	public void gotoPosition()
	{	//test funciton to jump to a scene position
		Vector3 currentPos = new Vector3(tilePositionX * TILE_SIZE + TILE_SIZE/2, 500, tilePositionY * TILE_SIZE + TILE_SIZE/2);
		
		GameManager.Instance.Truck.transform.position = currentPos;
	}
}
