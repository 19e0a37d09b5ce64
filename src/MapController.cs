/*
 * Caches the MapMenu on this object, which RequireComponent guarantees exists, as viewer for
 * subclasses.
 */
using UnityEngine;

[RequireComponent(typeof(MapMenu))]
public class MapController : MonoBehaviour
{
	protected MapMenu viewer;

	private void Awake()
	{
		this.viewer = base.GetComponent<MapMenu>();
	}
}
