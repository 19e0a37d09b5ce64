/*
 * Places a road's level-of-detail position midway between its first and last node, so nodes at
 * (0,0,0) and (10,0,4) give (5,0,2). Without a road it falls back to the center of the mesh
 * bounds.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelOfDetailRoad : LevelOfDetail {

	private Transform nodeTransform;

	void Awake(){
		
	}

	public override void Init ()
	{
		NTRoad road = GetComponent<NTRoad>();
		if(road != null) {
			NTRoadNode from = road.mNodeList[0];
			NTRoadNode to = road.mNodeList[road.mNodeList.Count-1];
			worldPosition = from.transform.position +((to.transform.position - from.transform.position)/2);
		} else {
			MeshFilter filter = gameObject.GetComponent<MeshFilter>();
			if(filter != null) {
				worldPosition = filter.sharedMesh.bounds.center;
			}
		}
	}
}
