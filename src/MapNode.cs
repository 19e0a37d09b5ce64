/*
 * Marks one 1024-unit map tile in the editor. InitNode names, tags and places the node from its
 * grid X and Y, and records whether it holds a Terrain. The gizmos flag tiles without one in red
 * and outline selected tiles in blue.
 */
using UnityEngine;
using System.Collections;


[ExecuteInEditMode]
public class MapNode : MonoBehaviour 
{
	public string scenePath = null;
	public bool saveNode = false;

	public int X = 0;
	public int Y = 0;

	public bool drawSelected = false;

	public void InitNode(string name, string scenePath, int x, int y)
	{
		gameObject.name = name;
		this.scenePath = scenePath;
		this.tag = "SceneNode";

		// set position
		transform.position = new Vector3(x * 1024, 0, y * 1024);

		// set X and Y
		X = x;
		Y = y;

		// check for data top save
		if (transform.GetComponentInChildren<Terrain>() == null)
		{
			saveNode = false;
		}
		else
		{
			saveNode = true;
		}
	}

	public void OnDrawGizmos() 
	{
		if (!saveNode)
		{
			// The red cube is 974 units wide, leaving a 25-unit margin on every side of the tile.
			int border = 50;

			// draw a red cube over the node
			Gizmos.color = new Color(1,0,0, 0.5f);
			Vector3 halfwayUp = new Vector3(transform.position.x + 512, 0, transform.position.z + 512);
			Gizmos.DrawCube(halfwayUp, new Vector3(1024-border, 1, 1024-border));
		}

		if(drawSelected)
		{
			Gizmos.color = Color.blue;

			Vector3 halfwayUp = new Vector3(transform.position.x + 512, 50, transform.position.z + 512);
			
			Gizmos.DrawWireCube(halfwayUp, new Vector3(1024, 100, 1024));
		}
	}

	public void Update()
	{
	}

	IEnumerator lockPositions()
	{
		// Every half second, snaps the node back to its grid position from X and Y and moves any
		// child Terrain there too; it loops until the coroutine is stopped.
		while (true)
		{
			// X and Y to position
			Vector3 pos = new Vector3(X * 1024, 0, Y * 1024);
			transform.position = pos;

			Terrain terrain = transform.GetComponentInChildren<Terrain>();
			if (terrain != null)
			{
				terrain.transform.position = pos;
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
}
