// Stands in for DynamicLoadingKit (world grid for tile streaming) and its terrain monitor/anchor helpers:
// WorldGridBase (the grid component base), TerrainMonitor (raises OnTerrainUpdated when its terrain is
// swapped or moved) and the terrain coordinate helpers TerrainAnchor uses (0-1 coordinates over the terrain).
using UnityEngine;

namespace DynamicLoadingKit {
	public class WorldGridBase : MonoBehaviour { }
}

public class TerrainMonitor : MonoBehaviour {
	public delegate void TerrainUpdated();
	public event TerrainUpdated OnTerrainUpdated;

	public Terrain terrain;
	Terrain seenTerrain;
	Vector3 seenPosition;

	void LateUpdate() {
		Vector3 position = terrain != null ? terrain.transform.position : Vector3.zero;
		if (terrain == seenTerrain && position == seenPosition) return;
		seenTerrain = terrain;
		seenPosition = position;
		if (OnTerrainUpdated != null) OnTerrainUpdated();
	}
}

public static class TerrainCoordinates {
	public static Vector2 GetCoordinate(this Terrain terrain, Vector3 position) {
		Vector3 local = position - terrain.transform.position;
		Vector3 size = terrain.terrainData.size;
		return new Vector2(local.x / size.x, local.z / size.z);
	}

	public static Vector3 GetCoordinatePosition(this Terrain terrain, Vector2 coordinate) {
		Vector3 size = terrain.terrainData.size;
		Vector3 position = terrain.transform.position + new Vector3(coordinate.x * size.x, 0f, coordinate.y * size.z);
		position.y = terrain.transform.position.y + terrain.SampleHeight(position);
		return position;
	}

	public static Vector3 GetCoordinateNormal(this Terrain terrain, Vector2 coordinate) {
		return terrain.terrainData.GetInterpolatedNormal(coordinate.x, coordinate.y);
	}
}
