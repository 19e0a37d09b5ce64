/*
 * Holds a teleporter ID and the list of node IDs it links. It is built either empty from an ID or
 * from parsed JSON, and is written back as JSON tagged with type 4. Node positions come from the
 * node database when picking the node farthest from a point.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

[Serializable]
public class NTTeleportInfo {
	public readonly static string ID_TAG = "ID";
	public readonly static string NODES_TAG = "NODES";
	public const int JSON_TYPE = 4;
	public string ID;
	public int[] NodeIDs;
	
	public NTTeleportInfo(string _id) {
		ID = _id;
		NodeIDs = new int[0];
	}
	public NTTeleportInfo(JSONData _data) {
		JSONDeserializaton(_data);
	}

	public void AddNode(int _nodeID){
		// Adding an ID that is already present does nothing.
		if (!HasNodeID (_nodeID))
			ArrayUtils.AddElement (ref NodeIDs, _nodeID);
	}

	public bool HasNodeID(int _nodeID){
		return ArrayUtils.HasElement (ref NodeIDs, _nodeID);
	}

	public NTNodeInfo GetFarthestNode(Vector3 _from){
		// Needs at least one node ID, since the first entry seeds the running maximum.
		int tFarthestNode = NodeIDs [0];
		float tMagnitude = (_from - NTNodeDatabaseManager.Inst.DB.GetNode (NodeIDs [0]).position).sqrMagnitude;
		for (int i = 1; i < NodeIDs.Length; i++) {
			NTNodeInfo tNode = NTNodeDatabaseManager.Inst.DB.GetNode (NodeIDs [i]);
			float tNewMagnitude = (_from - tNode.position).sqrMagnitude;
			// Squared distances keep the same order as real distances, and a strict comparison
			// keeps the earlier node on ties.
			if(tNewMagnitude > tMagnitude){
				tMagnitude = tNewMagnitude;
				tFarthestNode = NodeIDs[i];
			}
		}

		return NTNodeDatabaseManager.Inst.DB.GetNode (tFarthestNode);
	}

	public void JSONDeserializaton(JSONData data) {
		ID = data.GetStr (ID_TAG);
		List<object> lNodes = data.GetList (NODES_TAG);
		NodeIDs = new int[lNodes.Count];
		for (int i = 0; i < lNodes.Count; i++) {
			// MiniJSON returns integers as boxed longs, so they are unboxed to long before
			// narrowing to int.
			NodeIDs [i] = (int)(long)lNodes [i];
		}
	}

	public string JSONSerialization(){
		var data = new Dictionary<string,object>();
		data[NTNodeDatabase.TYPE_TAG] = JSON_TYPE;
		data[ID_TAG] = ID;
		data[NODES_TAG] = NodeIDs;
		return Json.Serialize(data);
	}
}
