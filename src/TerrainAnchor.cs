/*
 * Keeps an object pinned to a 0–1 coordinate on a monitored terrain, restoring its position and
 * tilt from stored offsets. UpdateAnchor runs UpdateOffsets first, which turns a manual move into
 * a new coordinate and offsets, then places the object. Cached transform values skip unchanged
 * work.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class TerrainAnchor : MonoBehaviour {
	public TerrainMonitor terrainMonitor;
	private TerrainMonitor cachedTerrainMonitor;
	
	public bool animated = false;
	public bool maintainPosition = true;
	public bool maintainRotation = true;
	public Vector2 coordinate;
	public Vector3 offsetPosition;
	public Vector3 offsetRotation;
	
	private Vector3 cachedLocalPosition;
	private Vector3 cachedLocalRotation;
	private Vector2 cachedCoordinate;
	private Vector3 cachedOffsetPosition;
	private Vector3 cachedOffsetRotation;
	
	/// <summary>
	/// In play mode only animated anchors update per frame; in edit mode a monitor changed in the
	/// Inspector is re-subscribed.
	/// </summary>
	void Update () {
		if (Application.isPlaying) {
			if (animated) {
				UpdateAnchor();
			}
		} else {
			if (terrainMonitor != cachedTerrainMonitor) {
				SetTerrainMonitor(terrainMonitor);
			}
		}
	}
	
	/// <summary>
	/// Unsubscribing the old monitor first stops its updates moving this object and avoids adding
	/// the handler twice.
	/// </summary>
	public void SetTerrainMonitor (TerrainMonitor terrainMonitor) {
		if (cachedTerrainMonitor != null) {
			cachedTerrainMonitor.OnTerrainUpdated -= UpdateAnchor;
		}
		
		this.terrainMonitor = terrainMonitor;
		cachedTerrainMonitor = terrainMonitor;
		
		if (this.terrainMonitor != null) {
			this.terrainMonitor.OnTerrainUpdated += UpdateAnchor;
		}
	}
	
	public void UpdateOffsets() {
		if (!gameObject.activeSelf) {
			return ;
		}
		
		Terrain terrain = terrainMonitor.terrain;
		
		if (terrain != null) {
			// Only moves not made by UpdateAnchor differ from the cache, since UpdateAnchor stores
			// what it set.
			if (cachedLocalPosition != transform.localPosition || cachedLocalRotation != transform.localEulerAngles) {
				cachedLocalPosition = transform.localPosition;
				cachedLocalRotation = transform.localEulerAngles;
				
				Vector3 position = transform.position;
				Vector3 eulerAngles = transform.eulerAngles;

				coordinate = terrain.GetCoordinate(position);
				Vector3 coordinatePosition = terrain.GetCoordinatePosition(coordinate);
				offsetPosition = position - coordinatePosition;
				
				Vector3 newRotation = Vector3.zero;
				// On flat ground the normal equals up, so the difference is zero and the tilt
				// stays zero; yaw is cleared so the ground sets only tilt.
				Vector3 normal = Vector3.up - terrain.GetCoordinateNormal(coordinate);

				if (Vector3.zero != normal) {
					newRotation = Quaternion.LookRotation(normal).eulerAngles;
					newRotation.y = 0f;
				}
				
				offsetRotation = eulerAngles - newRotation;
			}
			
			if (cachedCoordinate != coordinate || cachedOffsetPosition != offsetPosition || cachedOffsetRotation != offsetRotation) {
				// An axis outside 0 to 1 resets to 0, so (1.2, 0.5) becomes (0, 0.5).
				if (coordinate.x < 0f || coordinate.x > 1f) {
					coordinate.x = 0f;
				}
				
				if (coordinate.y < 0f || coordinate.y > 1f) {
					coordinate.y = 0f;
				}
				
				// Caching before UpdateAnchor makes its nested UpdateOffsets call find no change
				// and not call back.
				cachedCoordinate = coordinate;
				cachedOffsetPosition = offsetPosition;
				cachedOffsetRotation = offsetRotation;
				
				UpdateAnchor();
			}
		}
	}
	
	private void UpdateAnchor() {
		if (!gameObject.activeSelf) {
			return ;
		}
		
		Terrain terrain = terrainMonitor.terrain;
		
		if (terrain != null) {
			UpdateOffsets();
			
			if (maintainPosition) {
				Vector3 coordinatePosition = terrain.GetCoordinatePosition(coordinate);
				transform.position = coordinatePosition + offsetPosition;
			}
			
			if (maintainRotation) {
				Vector3 newRotation = Vector3.zero;
				Vector3 normal = Vector3.up - terrain.GetCoordinateNormal(coordinate);

				if (Vector3.zero != normal) {
					newRotation = Quaternion.LookRotation(normal).eulerAngles;
					newRotation.y = 0f;
				}

				transform.eulerAngles = newRotation + offsetRotation;
			}
			
			cachedLocalPosition = transform.localPosition;
			cachedLocalRotation = transform.localEulerAngles;
		}
	}
	
	void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position, "TerrainAnchor.png");
	}
}
