/*
 * A road-graph node that keeps its logical position apart from its raised transform, can attach to
 * an object node holding at most two game objects, and can snap to terrain. SetHeight and
 * StitchToTerrain both move it through SetPosition, so position holds the value without the height
 * offset.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class NTRoadNode : MonoBehaviour
{

    const float GIZMO_RADIUS = 1.25f;

    public Vector3 position;
    public NTNodeInfo nodeInfo;
    public NTObjectNode attachedTo;
    public bool SplineAttachingNode;

    public float heightOffset = 0f;

    public NTSpot spotObject;
    public int spotObjectID;

    public bool IsBroken
    {
        // An unattached node with one or three connections is broken, one with two is not, and an
        // attached node never is.
        get { return attachedTo == null && nodeInfo.connections.Length != 2; }
    }

    public string Dlog()
    {
        // Builds "ID (x, y) count {c0} {c1} ..." and then the attached node's name, if any.
        string r = string.Empty;
        r = r + nodeInfo.ID.ToString() + " ";
        r = r + "(" + nodeInfo.position.x.ToString() + ", ";
        r = r + nodeInfo.position.y.ToString() + ") ";
        r = r + nodeInfo.connections.Length.ToString() + " ";
        for(int i=0; i<nodeInfo.connections.Length; i++)
        {
            r = r + "{" + nodeInfo.connections[i].ToString() + "} ";
        }
        if (attachedTo != null)
        {
            r = r + " Attached to: " + attachedTo.name + " ";
        }
        return r;
    }

    public virtual void Awake()
    {
        // ExecuteInEditMode also runs Awake in the editor; the collider below is removed only in
        // play mode.
        position = transform.position;

        //Delete my collider!
        if (Application.isPlaying)
            DestroyImmediate(gameObject.collider);
    }

    public virtual void OnDestroy()
    {
        
    }

	//AttachTo
    public bool AttachTo(NTObjectNode _attachableNode)
    {
        if (_attachableNode.goconnections == null)
            _attachableNode.goconnections = new List<GameObject>();

        if (attachedTo == null)
        {
            // A target with 0 or 1 entries accepts this node; with 2 it logs and returns false.
            if (_attachableNode.goconnections.Count < 2)
            {
                _attachableNode.goconnections.Add(this.gameObject);
                attachedTo = _attachableNode;

                return true;
            }

            Debug.Log("The node has more than  1 connection :(");
        }
        else
        {
            Debug.Log("Already attached");
        }

        return false;
    }

    public void SetPosition(Vector3 _newPos)
    {
        position = _newPos;
        // For example, position y 5 with heightOffset 2 puts the transform at y 7.
        transform.position = _newPos + (Vector3.up * heightOffset);
    }

    public NTRoadNode[] GetSplineAttachingNodes()
    {
        NTRoadNode[] rn = new NTRoadNode[2];

        List<NTRoadNode> n = transform.parent.parent.GetComponent<NTRoad>().GetConnections(this);
        // Needs the grandparent to carry an NTRoad. This node needs exactly one spline-attaching
        // neighbour, and that neighbour needs exactly two connections; the first flagged one fills
        // slot 1, and unmatched slots stay null.
        if (n.Count == 1 && n[0].SplineAttachingNode)
        {
            rn[0] = n[0];
            n = transform.parent.parent.GetComponent<NTRoad>().GetConnections(rn[0]);
            if (n.Count == 2)
            {
                if (n[0].SplineAttachingNode)
                {
                    rn[1] = n[0];
                }
                else if (n[1].SplineAttachingNode)
                {
                    rn[1] = n[1];
                }
            }
        }

        return rn;
    }


    public void SetHeight(float f)
    {
        heightOffset = f;
        SetPosition(position);
    }

    public void FixMarker()
    {
        Transform attachedTransform = transform;
        if (attachedTo != null)
        {
            NTObjectNode nTObject = attachedTo.GetComponent<NTObjectNode>();
            if (nTObject.parent != null)
            {
                if (nTObject.parent.isIntersection)
                {
                    attachedTransform = nTObject.goconnections[0].transform;
                }
            }
            else
            {
                Debug.LogError("Fix Marker: No parent found for node " + name);
            }
        }
    }

    public void StitchToTerrain(Terrain _t)
    {
        Vector3 newPos = transform.position;
        // SampleHeight reads only x and z, so the old offset does not skew the sample; SetPosition
        // re-adds it on top.
        float terrainYPos = _t.SampleHeight(newPos);
        newPos.y = terrainYPos;

        SetPosition(newPos);
        FixMarker();
    }

}
