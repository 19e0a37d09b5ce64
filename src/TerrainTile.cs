/*
 * Represents one terrain tile, a scene named by its grid indices, and tracks whether it is loading
 * or loaded. Load is a coroutine that TerrainManager starts: it loads the scene additively, then
 * finds the root object and its terrain by name. Unload destroys that root. Both report through
 * TerrainManager's static event callers.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class TerrainTile
{
	public const string SCENE_NODE = "SceneNode";

	public string       scenePath;
	public string       name;
	public bool         saveNode;
	public bool         isLoading;
	public bool         isLoaded;
	private GameObject  sceneNode;
	private Terrain     terrain;
	private GameObject  terrainMesh;
	private int     tileX;
	private int     tileY;
	
	
	/// <summary>
	/// Builds the scene path and the root object name "node{x}_{y}" from the indices.
	/// </summary>
	public TerrainTile(int x, int y)
	{
		tileX = x;
		tileY = y;
		
		scenePath = "Assets/_App/Scenes/Map/Scene";
		scenePath += tileX + "_" + tileY + ".unity";
		
		name = "node" + tileX + "_" + tileY;
	}
	
	
	public int TileX {
		get {
			return tileX;
		}
	}
	
	public int TileY {
		get {
			return tileY;
		}
	}

	public GameObject SceneNode {
		get {
			return sceneNode;
		}
		set {
			sceneNode = value;
		}
	}

	public Terrain Terrain {
		get {
			return terrain;
		}
	}

	public GameObject TerrainMesh {
		get {
			return terrainMesh;
		}
	}
	
	/// <summary>
	/// True only after a load has finished and the terrain child was found.
	/// </summary>
	public bool TerrainLoaded()
	{
		if (!isLoaded)
		    return false;

		return terrain != null;
	}
	
	
	public IEnumerator Load()
	{
		// coroutine is not started in the class using it, but in the TerrainManager
		isLoading = true;
		
		string msg = "Loading terrain tile node" + tileX + "_" + tileY + " async";
		Debug.Log(msg);
		GameManager.Instance.gameplayScreen.DebugMessage(msg);
		
		Stopwatch st = new Stopwatch();
		st.Start();
		
		TerrainManager.TilePreLoad(this);
		// Loads "Scene{x}_{y}" additively, so tiles already in memory stay loaded.
		YieldInstruction async = Application.LoadLevelAdditiveAsync("Scene" + tileX + "_" + tileY);
		yield return async;
		
		st.Stop();
		msg = "Loading time for tile " + tileX + "_" + tileY + ": " + st.ElapsedMilliseconds + " ms";
		st.Reset();
		st.Start();
		
		// A leading slash limits the search to root objects; the terrain is then looked up as the
		// child "terrain{x}_{y}".
		sceneNode = GameObject.Find("/" + name);	
		if (sceneNode == null)
		{
			Debug.LogWarning("Tile note found. No worries.");
		}
		else
		{
			string terrainName = "/" + name + "/" + "terrain" + tileX + "_" + tileY;
			GameObject go = GameObject.Find(terrainName);
			if (go != null)
			    terrain = go.GetComponent<Terrain>();
		}
		
		isLoading = false;
		// Marked loaded even when no root object was found, so the manager does not retry the
		// load.
		isLoaded = true;
		
		TerrainManager.TilePostLoad(this);
		
		st.Stop();
		msg = msg + " Post-Loading time: " + st.ElapsedMilliseconds + " ms";

		Debug.Log(msg);
		GameManager.Instance.gameplayScreen.DebugMessage(msg);
	}
	
	/// <summary>
	/// Returns false without firing events when no root object exists, which the manager uses to
	/// drop the tile from its cache.
	/// </summary>
	public bool Unload()
	{
		string msg = "Unloading terrain tile node" + tileX + "_" + tileY + " async";
		Debug.Log(msg);
		GameManager.Instance.gameplayScreen.DebugMessage(msg);
		
		if(sceneNode != null)
		{
			Stopwatch st = new Stopwatch();
			st.Start();

			TerrainManager.TilePreUnload(this);
			
			GameObject.Destroy(sceneNode);
			sceneNode = null;
			
			terrain = null;
			terrainMesh = null;
			isLoaded = false;

			st.Stop();
			msg = "Unloading time for tile " + tileX + "_" + tileY + ": " + st.ElapsedMilliseconds + " ms";
			st.Reset();
			st.Start();
			
			TerrainManager.TilePostUnload(this);

			st.Stop();
			msg += " Post-Unloading time: " + st.ElapsedMilliseconds + " ms";
			
			Debug.Log(msg);
			GameManager.Instance.gameplayScreen.DebugMessage(msg);
			
			return true;
		}
		
		return false;
	}
	
	public void UnloadScene() {
		Unload();
	}
}
