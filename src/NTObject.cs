/*
 * Manages an intersection-style object whose NTObjectNode children sit under a "Nodes" child.
 * CheckStructureIntegrity creates the list and container when missing, checks the intersection
 * shape, and repairs node connection data. GenerateNode adds new node objects. GetIDS registers
 * each node with the node database, then fills connection IDs for newly created nodes.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using System;


[ExecuteInEditMode]
public class NTObject : MonoBehaviour {

	public bool InvertLanes = false;
	public const int NODE_LAYER = 25;
	public List<NTObjectNode> mNodeList;
	public int nodesAddedAllTime;
	public bool isIntersection = false;
	public Terrain terrain;

	public Transform NodesParentTransform {get;protected set;}
	public Transform CachedTrans {get;protected set;}
	private bool mInterCheck = true;

	void Awake(){
		CheckStructureIntegrity ();

		// Every child MeshCollider, nested ones included, is moved to layer 10, the same layer
		// NTRoad and EasyRoadGoHome give finalized road meshes.
		MeshCollider[] mc = this.gameObject.transform.GetComponentsInChildren<MeshCollider>();
		foreach(MeshCollider _mc in mc)
		{
			_mc.gameObject.layer = 10;
		}
	}


	void Start() {
	}

	public bool CheckIntersection(){

		// An intersection must have exactly two nodes, and the first must sit at local (-1,0,0) or
		// (1,0,0).
		if (isIntersection ) {
			if (NodesParentTransform.childCount != 2 || mNodeList.Count != 2 ){
				return false;
			}
			var _node= mNodeList[0];
			if(_node.transform.localPosition != Vector3.left && _node.transform.localPosition!= Vector3.right){
				return false;
			}
		}
					
		return true;
	}

	public void CheckStructureIntegrity(){
		
		if(mNodeList == null)
		{
			mNodeList = new List<NTObjectNode>();
		}
		
		if(CachedTrans == null)
		{
			CachedTrans = transform;
		}
		
		if(NodesParentTransform == null)
		{
			NodesParentTransform = CachedTrans.FindChild ("Nodes");
			
			if(NodesParentTransform == null){
				GameObject newGO = new GameObject("Nodes");
				NodesParentTransform = newGO.transform; 
				NodesParentTransform.parent = CachedTrans;
				newGO.transform.localPosition = Vector3.zero;
			}
		}
		
		if (!CheckIntersection ()) {
			// mInterCheck makes the error log only once for this instance.
			if(mInterCheck){
				Debug.LogError("Intersection was altered!",gameObject );
				mInterCheck = false;
			}
		} else {
			NTObjectNode _fixedNode = null;
			foreach (var node in mNodeList) {
				// Null connections are dropped first. Road data is then pruned to entries whose
				// node still exists and is still listed in goconnections.
				node.goconnections.RemoveAll( x=>x== null);
				if(node.roadData!=null){
					node.roadData.RemoveAll(x=> x.connectionNode == null || !node.goconnections.Contains (x.connectionNode.gameObject));
				}

				if(!node.attachingNode){
					// For nodes that are not attaching nodes, a count mismatch triggers
					// GenerateRoadInfo for each connected NTObjectNode that lacks road data. The
					// last such node is remembered so a single warning can point at it.
					if( node.roadData == null || node.roadData.Count != node.goconnections.Count){
						foreach(var go in node.goconnections){
							if(node.roadData == null || node.roadData.Find (x =>x.connectionNode == go) == null){
								_fixedNode = node;
								NTObjectNode objData = go.GetComponent<NTObjectNode>();
								if(objData != null){
									node.GenerateRoadInfo (objData);
								}
							}
						}
					}
				}
			}

			if(_fixedNode != null){
				Debug.LogWarning("Inconsistencies detected, but fixed", _fixedNode.gameObject);
			}
		}
	}
	
	void Update() {
	}
	
	public NTObjectNode GenerateNode(){
		
		CheckStructureIntegrity ();
		GameObject newPiece = new GameObject ();
		// The post-increment names the first node Node_0, and the counter is never reduced, so
		// names stay unique after deletions.
		newPiece.name = "Node_" + nodesAddedAllTime++;
		SphereCollider colisor = newPiece.AddComponent<SphereCollider> ();
		colisor.radius = 1.25f;
		newPiece.layer = NODE_LAYER;
		newPiece.transform.parent = NodesParentTransform;
		newPiece.transform.localPosition = Vector3.zero;
		
		
		NTObjectNode node;
		node = newPiece.AddComponent<NTObjectNode> ();		
		node.goconnections = new List<GameObject>();
		mNodeList.Add (node);
		
		return node;
	}

	public void AssignToTerrain(){
		RaycastHit hit;

		// The ray starts 10 units above the first node; mask 512 selects layer 9 only.
		if (Physics.Raycast (mNodeList[0].transform.position + Vector3.up*10, Vector3.down,out hit, Mathf.Infinity, 512)) {
			
			Terrain terrainTemp = hit.collider.GetComponent<Terrain>();
			terrain = terrainTemp;
		} else {
			Debug.LogWarning("No terrain under the crossing!!");
		}
	}

	public void DestroyNodes(){
			foreach (NTObjectNode _node in GetComponentsInChildren<NTObjectNode>()) {
						_node.DestroyNode ();
		}
	}
	
	public void GetIDS(){
		
		List<NTObjectNode> _newNodes = new List<NTObjectNode> ();
		// The first pass makes sure every node has info registered in the database. New nodes get
		// fresh info, and existing info missing from the database is added back.
		foreach (NTObjectNode _node in mNodeList){
			_node.CleanConnections();
			if(!_node.HasNodeInfo()){
				_node.nodeInfo = NTNodeDatabaseManager.Inst.DB.GenerateNewNode (_node.transform.position);
				_newNodes.Add (_node);
			}else if(NTNodeDatabaseManager.Inst.DB.SafeGetNode (_node.nodeInfo.ID) == null){
				NTNodeDatabaseManager.Inst.DB.AddNode (_node.nodeInfo);
			}
		}
		
		// Connections are filled only after the first pass, so neighbours created in the same call
		// already have IDs. An ID of 0 means neither an NTObjectNode nor an NTRoadNode was found,
		// and only a warning is logged.
		foreach (NTObjectNode _newNodeInfo in _newNodes) {
			_newNodeInfo.nodeInfo.connections = new int[_newNodeInfo.goconnections.Count];
			
			for(int i = 0; i < _newNodeInfo.goconnections.Count; i++){
				int id = 0;
				var nodeObj = _newNodeInfo.goconnections[i].GetComponent<NTObjectNode>();
				if(nodeObj != null){
					id = nodeObj.nodeInfo.ID;
				}
				else
				{
					var nodeRoad = _newNodeInfo.goconnections[i].GetComponent<NTRoadNode>();
					if(nodeRoad != null){
						id = nodeRoad.nodeInfo.ID;
					}
				}

				if(id != 0){
					_newNodeInfo.nodeInfo.connections[i] = id;
				}
				else{
					Debug.LogWarning ("ERROR CONNECTION WRONG IN: " + _newNodeInfo.nodeInfo.ID );
				}
			}
		}
	}
}
