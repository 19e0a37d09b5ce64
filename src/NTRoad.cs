/*
 * Builds a road as an ordered list of NTRoadNode objects under a "Nodes" child. Each node's
 * nodeInfo comes from NTNodeDatabaseManager, and its connection IDs link it to its neighbours in
 * the list. AddNewNode and RemoveNode keep list order, connection IDs and the database in step,
 * then rename the nodes. End nodes can be attached to an NTObjectNode, and attaching them may add
 * spline nodes. DetachNode, CheckNodeAttachments and UpdateSplineFixNodes maintain those links.
 * The road counts as finalized once FinalRoad is set.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

[ExecuteInEditMode]
[AddComponentMenu("NTRoad/Road")]
public class NTRoad : MonoBehaviour {

	public const int TERRAIN_LAYER = 9;
	public const int NODE_LAYER = 25;
	public const int NODE_SELECTED_LAYER = 26;

	public List<NTRoadNode> mNodeList;
	public GameObject TerrainObj;
	public GameObject FinalRoad;
	public bool SplineStraightNode;
	public float SNDistanceFactorFirst = 1f;
	public float SNDistanceFactorLast = 1f;

	public Vector3[] NodesToCreateAtReturn;
	public NTObjectNode AttachNode;
	public WAITING_REASON ComingBackAction;

	public Transform NodesParentTransform {get;protected set;}
	public Transform CachedTrans {get;protected set;}
	public bool Finalized {
		get {
			return FinalRoad != null;
		}
	}

	void Awake(){
		CheckStructureIntegrity ();

		if (Finalized) {
			// 25 - 15 gives layer 10, the layer EasyRoadGoHome gives the finalized mesh.
			FinalRoad.layer = NTRoad.NODE_LAYER - 15;
		}
	}

	void Reset (){

		Debug.LogWarning ("Reseting road");
		// Nodes are removed one by one through RemoveNode so their database entries and
		// connections go too. The caches are then cleared so the next CheckStructureIntegrity
		// rebuilds the container.
		while (mNodeList.Count>0) {
			RemoveNode (mNodeList [0]);
		}

		DestroyImmediate (NodesParentTransform.gameObject);
		
		mNodeList = new List<NTRoadNode>();
		NodesParentTransform = null;
		CachedTrans = null;
	}
	
	public void CheckStructureIntegrity(){
		
		if(mNodeList == null)
		{
			mNodeList = new List<NTRoadNode>();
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
			}
		}
	}

	public void CheckNodeAttachments(){

		// The step of Count-1 visits only the last and first nodes: with 5 nodes i goes 4, 0, then
		// -4. With one node it visits index 0 only.
		for (int i = mNodeList.Count -1; i > -1; i -= Mathf.Max (1, mNodeList.Count - 1)) {
						NTRoadNode _node = mNodeList [i];

						// Only unattached ends with two connection IDs are repaired. Each ID not
						// found in this road is searched among all scene NTObjectNodes, and a
						// match is reattached and added back to that node's goconnections.
						if (_node.attachedTo == null && _node.nodeInfo.connections.Length == 2) {
								int _connectionID = -14;
								bool connectionFixed = false;
								for (int j = _node.nodeInfo.connections.Length - 1; j > -1; j--) {
										_connectionID = _node.nodeInfo.connections [j];
										NTRoadNode _conn = GetNode (_connectionID);
										if (_conn == null) {
												NTObjectNode[] _listOfNodesInTheScene = GameObject.FindObjectsOfType<NTObjectNode> ();
												for (int j2 = _listOfNodesInTheScene.Length - 1; j2 > -1; j2--) {
														NTObjectNode _nodeInTheScene = _listOfNodesInTheScene [j2];
														if (_nodeInTheScene.HasNodeInfo () && _nodeInTheScene.nodeInfo.ID == _connectionID) {
																_node.attachedTo = _nodeInTheScene;
																_nodeInTheScene.CleanConnections ();
																_nodeInTheScene.goconnections.Add (_node.gameObject);
																connectionFixed = true;
																
														}
												}
										}
								}

								// The warning names the last connection ID checked.
								if (!connectionFixed) {
										Debug.LogWarning ("Node not found: " + _connectionID + " in " + _node.name, _node);
								} else {
										Debug.LogWarning ("Node connection broken but fixed", _node);
								}

						} 
				}
	}
	
	
	void SortNodeNames(){
		for (int i = 0; i < mNodeList.Count; i++) {
			// Names follow the form Node_<list index>_<database ID>, so they change whenever nodes
			// are inserted or removed.
			mNodeList [i].name = "Node_" + i + "_" + mNodeList [i].nodeInfo.ID;
		}
	}
	
	public NTRoadNode AddNewNode(NTRoadNode _previousNode, Vector3 _position){
		
		CheckStructureIntegrity ();
		
		GameObject _newPiece = new GameObject ();
		// Scale 4 with radius 0.5 gives a collider radius of 2 world units.
		_newPiece.transform.localScale = Vector3.one * 4f;
		_newPiece.transform.parent = NodesParentTransform;
		_newPiece.layer = NODE_LAYER;
		_newPiece.transform.position = _position;
		SphereCollider colisor = _newPiece.AddComponent<SphereCollider> ();
		colisor.radius = 0.5f;
		
		NTRoadNode _node = _newPiece.AddComponent<NTRoadNode> ();
		
		_node.nodeInfo = NTNodeDatabaseManager.Inst.DB.GenerateNewNode(_position);
		
		_newPiece.name = "Node_" + mNodeList.Count + "_" + _node.nodeInfo.ID.ToString ();
		
		// A null previous node is only accepted for an empty road; otherwise the warning is logged
		// and the new node is not put in the list.
		if (_previousNode == null) {
			if (mNodeList.Count == 0) {
				mNodeList.Add (_node);
			} else {
				Debug.LogWarning ("Incorrect call to add node without a previous node!!");
			}
		} else {

			int _index = mNodeList.IndexOf(_previousNode);
			
			// An attached previous node blocks the insert unless it is the road's only node.
			if (_previousNode.attachedTo != null && mNodeList.Count != 1) {
				
				Debug.LogWarning ("Can't add a new node to a attached node!!! Detach and try again pls");
			} else {
				
				// Appending at the end links the new node and the previous node to each other.
				if (_index == (mNodeList.Count - 1)) {
					
					_previousNode.nodeInfo.AddConnection (_node.nodeInfo.ID);
					_node.nodeInfo.AddConnection (_previousNode.nodeInfo.ID);
				} else {
					// Inserting in the middle rewires prev-next into prev-new-next: with [A,B,C]
					// and previous A, A and B swap their mutual links for the new node N, N links
					// to both, and the list becomes [A,N,B,C].
					NTRoadNode nextNode = mNodeList [_index + 1];
					
					nextNode.nodeInfo.ReplaceConnection (_previousNode.nodeInfo.ID, _node.nodeInfo.ID);
					_previousNode.nodeInfo.ReplaceConnection (nextNode.nodeInfo.ID, _node.nodeInfo.ID);
					
					_node.nodeInfo.AddConnection (_previousNode.nodeInfo.ID);
					_node.nodeInfo.AddConnection (nextNode.nodeInfo.ID);
				}
				
				mNodeList.Insert (_index + 1, _node);
			}
		}
		
		SortNodeNames ();
		return _node;
	}

	public void RemoveNode(NTRoadNode _node){

		CheckStructureIntegrity ();

		if (_node.attachedTo != null) {
			DetachNode (_node);
		}

		// Neighbours are read before the node leaves the list. They are then linked to each other,
		// or, at an end, the remaining neighbour just drops the link.
		NTRoadNode _next = GetNextNode (_node);
		NTRoadNode _prev = GetPrevNode (_node); 

		if (_next != null) {
			if(_prev!=null){
				_next.nodeInfo.ReplaceConnection (_node.nodeInfo.ID, _prev.nodeInfo.ID);
			}
			else{
				_next.nodeInfo.RemoveConnection (_node.nodeInfo.ID);			
			}
		}

		if(_prev!=null){
			if(_next!=null){
				_prev.nodeInfo.ReplaceConnection (_node.nodeInfo.ID, _next.nodeInfo.ID);
			}
			else{
				_prev.nodeInfo.RemoveConnection (_node.nodeInfo.ID);			
			}
		}

		NTNodeDatabaseManager.Inst.DB.RemoveNode (_node.nodeInfo);
		DestroyImmediate (_node.gameObject);

		mNodeList.Remove (_node);
		SortNodeNames ();
	}

	public void RefreshMarkers(){
	}

	public NTRoadNode GetNode(int _ID){
		return mNodeList.Find(x => x.nodeInfo.ID == _ID);
	}
	
	public NTRoadNode GetOtherNode(NTRoadNode _node){
		// Returns the node for the first connection ID, or null if that node is not in this road.
		int i = _node.nodeInfo.connections [0];
		return GetNode (i);
	}
	
	public List<NTRoadNode> GetConnections(NTRoadNode _node){
		List<NTRoadNode> _myCon = new List<NTRoadNode> ();
		for (int i=0; i<_node.nodeInfo.connections.Length; i++) {
			var _nextNode = GetNode (_node.nodeInfo.connections [i]);
			if(_nextNode!=null) _myCon.Add (_nextNode);
		}
		return _myCon;
	}
	
	public NTRoadNode GetNextNode(NTRoadNode _node){
		int _index = mNodeList.IndexOf (_node);
		if (_index < mNodeList.Count - 1) {
			return mNodeList [_index + 1];
		}
		
		return null;
	}
	
	public NTRoadNode GetPrevNode(NTRoadNode _node){
		int _index = mNodeList.IndexOf (_node);
		if (_index > 0) {
			return mNodeList [_index - 1];
		}
		
		return null;
	}
	
	public NTRoadNode[] GetEnds(){
		
		// With a single node both entries are the same node.
		NTRoadNode[] ret = new NTRoadNode[2];
		if (mNodeList.Count == 0) {
			Debug.LogWarning ("Check this", base.gameObject);
		}
		ret [0] = mNodeList [0];
		ret [1] = mNodeList [mNodeList.Count - 1];
		
		return ret;
	}

	public void DetachNode(NTRoadNode _nodeToDetach){


		// The link is removed from both sides, and from the ID arrays only when the attached node
		// has info.
		_nodeToDetach.attachedTo.goconnections.Remove (_nodeToDetach.gameObject);

		if(_nodeToDetach.attachedTo.HasNodeInfo ()){
			if(_nodeToDetach.nodeInfo.HasConnectionWith (_nodeToDetach.attachedTo.nodeInfo.ID)){
				_nodeToDetach.nodeInfo.RemoveConnection (_nodeToDetach.attachedTo.nodeInfo.ID);
			}

			if(_nodeToDetach.attachedTo.nodeInfo.HasConnectionWith (_nodeToDetach.nodeInfo.ID)){
				_nodeToDetach.attachedTo.nodeInfo.RemoveConnection (_nodeToDetach.nodeInfo.ID);
			}
		}
		
		_nodeToDetach.attachedTo = null;
		
		if (
			_nodeToDetach.nodeInfo.connections != null) {
			// Runs twice, so up to two connected spline-attaching nodes are removed. Each pass
			// re-reads the connections after the previous RemoveNode.
			for (int i = 0 ; i < 2; i++) {
				if(_nodeToDetach.nodeInfo.connections.Length > 0){
					NTRoadNode nodeInfo = null; 
					 // The loop stops at the first connection ID that resolves to a node of this
					 // road.
					 for(int j = 0; nodeInfo == null && j < _nodeToDetach.nodeInfo.connections.Length ; nodeInfo = GetNode (_nodeToDetach.nodeInfo.connections[j]), j++)
					 {};
					if(nodeInfo != null){
						if(nodeInfo.SplineAttachingNode){
							RemoveNode(nodeInfo);
						}
						else
						{
							Debug.LogError ("Spline node NOT DETECTED!!! System inconscistency, please destroy and build the NTRoad again");  
						}
					}
				}
			}
		}
	}

	public void UpdateSplineFixNodes(){
		// Same stride as CheckNodeAttachments: only the first and last nodes are visited.
		for(int i = 0; i < mNodeList.Count; i+=Mathf.Max (1, mNodeList.Count-1)){
			var _node = mNodeList[i];

            // Adjust distance between spline nodes and road ends
            float SressedDistFact;
		    if   (_node == mNodeList[0])
		        SressedDistFact = SNDistanceFactorFirst;
		    else
                SressedDistFact = SNDistanceFactorLast;

			if(_node.attachedTo!=null)
			{
				var _intersection = _node.attachedTo.GetConnectedObjectNode();
				if(_intersection == null){
					Debug.LogError("Crossing is only one node?!?!?!");
					continue;
				}
				
				// The direction points from the intersection's other node toward the attach point.
				// With factor 1 the spline nodes land 10 and 30 units out; with factor 0.5 they
				// land 5 and 15.
				var itDir = (_node.attachedTo.transform.position - _intersection.transform.position).normalized;
				var _nodes = _node.GetSplineAttachingNodes();
				if(_nodes[0]!=null){

                    _nodes[0].SetPosition(_node.transform.position + itDir *  10f * SressedDistFact);
					_nodes[0].FixMarker();
					// The second spline node is only placed when the first exists.
					if(_nodes[1]!=null){
                        _nodes[1].SetPosition(_node.transform.position + itDir *  30f * SressedDistFact);
						_nodes[1].FixMarker();
					}
				}
				
				RefreshMarkers ();
			}
		}
	}
	public enum WAITING_REASON{
		None, Regen, FirstNode, PostCompile, Intersection
	}
	
	/// <summary>
	/// Runs CheckNodeAttachments on every NTRoad in the scene, for example after a map is loaded.
	/// </summary>
	public static void PostMapLoading(){
		var roads = GameObject.FindObjectsOfType<NTRoad> ();
		
		for(int k = 0; k < roads.Length; k++){
			var road = roads[k];
			road.CheckNodeAttachments();
		}
	}
	
	
	public void OnDrawGizmos() {
		
		NTRoadNode lastNode = null;
		foreach (NTRoadNode node in this.mNodeList) {

			// Consecutive nodes are joined by yellow lines, raised by each node's heightOffset.
			if (lastNode != null) {
				Gizmos.color = Color.yellow;
				Gizmos.DrawLine (lastNode.position + Vector3.up * lastNode.heightOffset, node.position + Vector3.up * node.heightOffset);
			}
			
			// Broken nodes are drawn red and the others blue, as spheres of radius 1.
			if (node.IsBroken){
				Gizmos.color = Color.red;
			}
			else{
				Gizmos.color = Color.blue;
			}
			Gizmos.DrawSphere(node.position + Vector3.up * node.heightOffset, 1f);
			lastNode = node;
		}
	}
}
