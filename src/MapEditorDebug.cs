/*
 * Draws a red Scene-view grid of 5 by 3 square tiles, each 1024 units wide, on the ground plane
 * from the world origin, whenever drawGrid is set.
 */
using UnityEngine;

/// <summary>
/// Debug draw grid of the world
/// </summary>
public class MapEditorDebug : MonoBehaviour 
{
	public bool drawGrid = true;
	public bool drawSelections = false;

	public const int tilesX = 5;
	public const int tilesY = 3;

	void OnDrawGizmos() 
	{
		debugDrawGrid ();
	}

	void debugDrawGrid() 
	{
		if (!drawGrid)
			return;

		// origin
		int ctX = 0;
		int ctY = 0;

		// tiles
		for (int x=0; x<tilesX; x++) 
		{
			for (int y=0; y<tilesY; y++) 
			{
				// v1 and v2 are the tile's near edge and v3 and v4 its far edge; for x=1, y=2 they
				// span 1024..2048 on X and 2048..3072 on Z. Edges shared by neighbours are drawn
				// twice.
				Vector3 v1 = new Vector3((ctX+(1024*x)),			0,	(ctY+(1024.0f*y)));
				Vector3 v2 = new Vector3((ctX+(1024*x)+1024),		0,	(ctY+(1024.0f*y)));
				
				Vector3 v3 = new Vector3((ctX+(1024*x)),			0,	(ctY+(1024.0f*y)+1024));
				Vector3 v4 = new Vector3((ctX+(1024*x)+1024),		0,	(ctY+(1024.0f*y)+1024));
				
				Gizmos.color = Color.red; 
				Gizmos.DrawLine(v1,v2);
				Gizmos.DrawLine(v3,v4);
				Gizmos.DrawLine(v1,v3);
				Gizmos.DrawLine(v2,v4);
			}
		}
	}
}
