using UnityEngine;
using System;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class NTObjectNode : MonoBehaviour {
	public const float GIZMO_RADIUS = 1.25f;
	public NTNodeInfo nodeInfo;
	public NTObject parent;
	public List<GameObject> goconnections;
	public bool attachingNode = false;
	public List<NTNodeDatabaseManager.NTObjectRoadData> roadData;
	public string TeleporterID;
	public NTSpot spotObject;
	public int spotObjectID;

	#region MonoBehaviour
	// Use this for initialization
	public virtual void Awake () {
		parent = transform.parent.parent.GetComponent<NTObject>();
		if (Application.isPlaying) GameObject.DestroyImmediate(gameObject.collider);
	}
	
	public virtual void OnDestroy() {
	}
	
	void Start() {}

	// Update is called once per frame
	void Update () {}
	#endregion

	public void CleanConnections() {
		if(goconnections != null) goconnections.RemoveAll(x => x == null);
	}

	public void GenerateRoadInfo(NTObjectNode _other) {
		if (roadData == null) roadData = new List<NTNodeDatabaseManager.NTObjectRoadData>();
		if (roadData.Find(x => x.connectionNode == _other) == null) {
			NTNodeDatabaseManager.NTObjectRoadData mRoadData = new NTNodeDatabaseManager.NTObjectRoadData();
			mRoadData.connectionNode = _other;
			mRoadData.nLanes = 1;
			List<GameObject> tNextConnections = goconnections.FindAll(x=>x!=_other.gameObject && x.GetComponent<NTObjectNode>() != null);
			mRoadData.NextConnectionNode = new NTObjectNode[tNextConnections.Count];
			for (int i = 0; i < tNextConnections.Count; i++)
				mRoadData.NextConnectionNode[i] = tNextConnections[i].GetComponent<NTObjectNode>();
			roadData.Add(mRoadData);
		}
	}

	public void DestroyNode() {
	}

	#region Static
	public static void GenerateConnection(NTObjectNode _node1, NTObjectNode _node2) {
		
		bool tContained = false;
		for (int i = 0; !tContained && i < _node1.goconnections.Count; i++)
			if (_node1.goconnections [i].GetComponent<NTObjectNode> () == _node2)
				tContained = true;
		if (!tContained)
			_node1.goconnections.Add (_node2.gameObject);

		tContained = false;
		if (_node2.goconnections == null) _node2.goconnections = new List<GameObject>();
		for (int i = 0; !tContained && i < _node2.goconnections.Count; i++)
			if (_node2.goconnections [i].GetComponent<NTObjectNode> () == _node1)
				tContained = true;
		if (!tContained)
			_node2.goconnections.Add(_node1.gameObject);

		_node1.GenerateRoadInfo (_node2);
		_node2.GenerateRoadInfo (_node1);
	}
	#endregion

	#region Gizmos
	void OnDrawGizmos() {
		Color gizmoCenterColor = Color.red;
		if (goconnections != null && goconnections.Count > 0) {
			if (goconnections.Count < 3) {
				foreach (GameObject go in goconnections) {
					Gizmos.color = Color.green;
					if (go != null) {
						if (go.GetComponent<NTObjectNode> () != null && go.GetComponent<NTObjectNode> ().goconnections.Count > 2) continue;
						Gizmos.DrawLine (transform.position + Vector3.up*0.35f, go.transform.position + Vector3.up*0.35f);
					}
				}
			} else {
				foreach (var cur in roadData) {
					int tCount = 0;
					foreach (var cur2 in roadData)
						foreach (var cur3 in cur2.NextConnectionNode)
							if (cur.connectionNode == cur3) tCount++;
					if (tCount == 0) {
						if (cur.NextConnectionNode == null || cur.NextConnectionNode.Length == 0) Gizmos.color = Color.red;
						else Gizmos.color = Color.magenta;
					} else {
						if (cur.NextConnectionNode == null || cur.NextConnectionNode.Length == 0) Gizmos.color = Color.yellow;
						else Gizmos.color = Color.blue;
					}
					if (cur.connectionNode != null)	Gizmos.DrawLine (transform.position + Vector3.up*0.35f*2, cur.connectionNode.transform.position + Vector3.up*0.35f*2);
				}
			}

			if (attachingNode) gizmoCenterColor = Color.yellow;
			else if (goconnections.Count == 2) gizmoCenterColor = Color.green;
			else if (goconnections.Count > 2) gizmoCenterColor = Color.cyan;
		}
		Gizmos.color = gizmoCenterColor;
		Gizmos.DrawSphere (transform.position, GIZMO_RADIUS);
	}
	#endregion

	public bool HasNodeInfo () {
		return nodeInfo!= null && nodeInfo.ID != 0;
	}

	public NTRoadNode GetConnectedRoadNode() {
		if (attachingNode) {
			if (goconnections.Count == 1) {
				return goconnections [0].GetComponent<NTRoadNode> ();
			} else if (goconnections.Count == 2) {
				for (int i = 0; i < goconnections.Count; i++) {
					NTRoadNode tNode = goconnections[i].GetComponent<NTRoadNode>();
					if (tNode != null) return tNode;
				}
			}
		}
		return null;
	}

	public NTObjectNode GetConnectedObjectNode() {
		if (attachingNode) {
			if (goconnections.Count == 1) {
				return goconnections [0].GetComponent<NTObjectNode> ();
			} else if (goconnections.Count == 2) {
				for (int i = 0; i < goconnections.Count; i++) {
					NTObjectNode tNode = goconnections[i].GetComponent<NTObjectNode>();
					if (tNode != null) return tNode;
				}
			}
		}
		return null;
	}
}
