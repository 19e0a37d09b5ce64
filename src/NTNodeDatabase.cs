/*
 * Holds a road network in memory as nodes, spots and teleports keyed by ID, plus a list of road
 * connections, and reads or writes it as a text file with one record per line. LoadData accepts
 * three layouts. In the legacy layout the first character is not '{'. A version 1 file has node
 * lines after a JSON header, and in a version 2 file every line carries a JSONType tag that picks
 * node, spot, connection or teleport. SaveData writes version 2. New node and spot IDs are built
 * from the position's tile and a random suffix and are checked against both tables, so nodes and
 * spots share one ID space.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

[Serializable]
public class NTNodeDatabase
{
    #region FileFormatKeywords
    private static readonly string VERSION_TAG = "DatabaseVersion";
    private static readonly int DB_FILE_VERSION = 2;
    public static readonly string TYPE_TAG = "JSONType";
    #endregion
    private Dictionary<int, NTNodeInfo> mNodeCollection;
    private Dictionary<int, NTSpotInfo> mSpotCollection;
    private List<NTConnectionInfo> mRoadConnections;
    private Dictionary<string, NTTeleportInfo> mTeleports;

    /// <summary>
    /// These properties return the live collections, not copies, so changes made through them
    /// change the database.
    /// </summary>
    public Dictionary<int, NTNodeInfo> RAWDB { get { return mNodeCollection; } }
    public Dictionary<int, NTSpotInfo> RAWSPOTS { get { return mSpotCollection; } }
    public List<NTConnectionInfo> SavedRoadConData { get { return mRoadConnections; } }
    public Dictionary<string, NTTeleportInfo> RAWTELEPORTS { get { return mTeleports; } }

    // Constructor -------------------------

    public NTNodeDatabase()
    {
        mNodeCollection = new Dictionary<int, NTNodeInfo>();
        mSpotCollection = new Dictionary<int, NTSpotInfo>();
        mTeleports = new Dictionary<string, NTTeleportInfo>();
        mRoadConnections = new List<NTConnectionInfo>();
    }

    // File stuff -------------------------
    public void LoadData(string _path)
    {
        Debug.Log("Loading file from " + _path);
        TextAsset file = Resources.Load(_path) as TextAsset;
        StringReader reader = new StringReader(file.text);
        // Peek reads the first character without consuming it, so the header or first data line is
        // still read in full below.
        int pureVersionFlag = reader.Peek();

        if (pureVersionFlag != '{')
        {
            // old database format
            Debug.LogWarning("Old database format found. Converting to new format");
            mNodeCollection.Clear();
            String line;
            while ((line = reader.ReadLine()) != null)
            {
                NTNodeInfo theNode = new NTNodeInfo(line, true);
                mNodeCollection[theNode.ID] = theNode;
            }
        }
        else
        {
            // New database format
            String line;
            Dictionary<string, object> header = MiniJSON.Json.Deserialize(reader.ReadLine()) as Dictionary<string, object>;
            // The cast goes through long first because an unboxing cast must match the boxed type
            // exactly, and the parser boxes whole numbers as long. A missing version key throws
            // here.
            int dbVersion = (int)(long)header[VERSION_TAG];
            // Version 1 clears only the node table, so spots, connections and teleports already in
            // memory survive this load.
            if (dbVersion == 1)
            {
                mNodeCollection.Clear();
                while ((line = reader.ReadLine()) != null)
                {
                    NTNodeInfo theNode = new NTNodeInfo(line, false);
                    mNodeCollection[theNode.ID] = theNode;
                }
            }
            else if (dbVersion == 2)
            {
                mNodeCollection.Clear();
                mSpotCollection.Clear();
                mRoadConnections.Clear();
                mTeleports.Clear();
                while ((line = reader.ReadLine()) != null)
                {
                    MiniJSON.JSONData dataLine = new MiniJSON.JSONData(line);
                    int type = dataLine.GetInt(TYPE_TAG);
                    // Type codes are 1 node, 2 spot, 3 connection and 4 teleport. Any other value
                    // is logged and its line skipped, and loading goes on.
                    switch (type)
                    {
                        case 1:
                            {
                                NTNodeInfo theNode = new NTNodeInfo(dataLine);
                                mNodeCollection[theNode.ID] = theNode;
                            }
                            break;

                        case 2:
                            {
                                NTSpotInfo theSpot = new NTSpotInfo(dataLine);
                                mSpotCollection[theSpot.ID] = theSpot;
                            }
                            break;

                        case 3:
                            {
                                NTConnectionInfo roadCon = new NTConnectionInfo(dataLine);
                                mRoadConnections.Add(roadCon);
                            }
                            break;

                        case 4:
                            {
                                NTTeleportInfo tele = new NTTeleportInfo(dataLine);
                                mTeleports[tele.ID] = tele;
                            }
                            break;

                        default:
                            Debug.LogError("Error, wrong type: " + type + " in line: " + line);
                            break;
                    }
                }
            }
            else
            {
                Debug.LogError("Unknown db version: " + dbVersion);
            }
        }
        Debug.Log("Loading completed: " + mNodeCollection.Keys.Count + " nodes loaded");
    }

    public void SaveData(string _path)
    {
        // This StreamWriter constructor creates or overwrites the file, and the using block closes
        // it even if a serialization throws.
        using (StreamWriter sw = new StreamWriter(_path))
        {
            // Write header
            {
                // The header holds only the version number, so a file saved here takes the version
                // 2 branch in LoadData.
                Dictionary<string, object> headerDict = new Dictionary<string, object>();
                headerDict[VERSION_TAG] = DB_FILE_VERSION;
                sw.WriteLine(MiniJSON.Json.Serialize(headerDict));
            }

            // Write nodes
            foreach (KeyValuePair<int, NTNodeInfo> aPair in mNodeCollection)
            {
                NTNodeInfo theNode = aPair.Value;
                String rawData = theNode.JSONSerialization();

                sw.WriteLine(rawData);
            }

            // Write spots
            foreach (KeyValuePair<int, NTSpotInfo> aPair in mSpotCollection)
            {
                NTSpotInfo theSpot = aPair.Value;
                String rawData = theSpot.JSONSerialization();

                sw.WriteLine(rawData);
            }

            // Write teleports
            foreach (KeyValuePair<string, NTTeleportInfo> aPair in mTeleports)
            {
                NTTeleportInfo theTele = aPair.Value;
                String rawData = theTele.JSONSerialization();

                sw.WriteLine(rawData);
            }

            // Write all connections of the editor
            foreach (NTConnectionInfo aCon in mRoadConnections)
            {
                String rawData = aCon.JSONSerialization();

                sw.WriteLine(rawData);
            }
        }
    }

    // Database access functions -------------------------

    public NTNodeInfo GetNode(int _id) { return mNodeCollection[_id]; }

    /// <summary>
    /// GetNode uses the dictionary indexer and throws KeyNotFoundException for an unknown ID, while
    /// this method returns null instead.
    /// </summary>
    public NTNodeInfo SafeGetNode(int _id)
    {
        return mNodeCollection.ContainsKey(_id) ? GetNode(_id) : null;
    }

    public void AddNode(NTNodeInfo _node)
    {
        mNodeCollection[_node.ID] = _node;
    }

    public void RemoveNode(NTNodeInfo _node)
    {
        mNodeCollection.Remove(_node.ID);
    }

    // Helper functions ---------

    public NTNodeInfo GenerateNewNode(Vector3 _pos)
    {
        int id = GetNewNodeID(_pos);
        NTNodeInfo newNode = new NTNodeInfo(id, _pos);
        AddNode(newNode);
        return newNode;
    }

    public NTSpotInfo GenerateNewSpot(Vector2 _pos)
    {
        int id = GetNewSpotID(_pos);
        NTSpotInfo spot = new NTSpotInfo(id, _pos);
        mSpotCollection[id] = spot;
        return spot;
    }

    public void RegenID(NTNodeInfo _nodeInfo)
    {
        // GenerateNewNode has already stored the clone under a fresh ID. The connections array is
        // assigned by reference, so both nodes share it.
        NTNodeInfo clone = GenerateNewNode(_nodeInfo.position);
        clone.position = _nodeInfo.position;
        clone.connections = _nodeInfo.connections;

        for (int i = 0; i < clone.connections.Length; i++)
        {
            // Each neighbour is looked up with the indexer, so a connection to an ID missing from
            // the node table throws before the old node is removed.
            mNodeCollection[clone.connections[i]].ReplaceConnection(_nodeInfo.ID, clone.ID);
        }

        // After the old ID is removed, the clone under its new ID is the only entry for this node.
        RemoveNode(_nodeInfo);
        AddNode(clone);
    }

    // Get a list of teleportations associated with the given node id
    public List<NTTeleportInfo> GetTeleportInfoOf(int _nodeID)
    {
        // Scans every teleport and returns an empty list, not null, when none refers to the node.
        List<NTTeleportInfo> ret = new List<NTTeleportInfo>();
        foreach (KeyValuePair<string, NTTeleportInfo> aPair in mTeleports)
        {
            if (aPair.Value.HasNodeID(_nodeID))
            {
                ret.Add(aPair.Value);
            }
        }

        return ret;
    }

    // Internal functions -------------

    private int GetNewNodeID(Vector3 _position)
    {
        UnityEngine.Random.seed = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
        int theID;
        if (mNodeCollection.Count + mSpotCollection.Count > int.MaxValue)
        {
            Debug.LogError("Maximum number of ids reached! O__o");
            return 0;
        }

        // The loop draws new suffixes until the ID is used by no node or spot and is not 0, the
        // value returned by the error branch above.
        do
        {
            // Range with int bounds leaves out the upper bound, so the suffix runs from 1 to 999
            // and stays inside the last three digits.
            int rndUnique = UnityEngine.Random.Range(1, 1000);
            int tileX = NTNodeInfo.TiledCoord(_position.x);
            int tileY = NTNodeInfo.TiledCoord(_position.z);
            int sgn = 1; // id is always positive

            // Example: tileX 2, tileY 3 and suffix 42 give 502*1,000,000 + 503*1,000 + 42 =
            // 502,503,042. The +500 keeps each tile factor non-negative for tile indices down to
            // -500.
            theID = sgn * ((tileX + 500) * (int)Mathf.Pow(1000, 2)) + (tileY + 500) * (int)Mathf.Pow(1000, 1) + rndUnique;
        } while (mNodeCollection.ContainsKey(theID) || mSpotCollection.ContainsKey(theID) || theID == 0);

        return theID;
    }

    private int GetNewSpotID(Vector2 _position)
    {
        // The Vector2 converts implicitly to a Vector3 with z = 0, so the second tile term is
        // computed from 0.
        return GetNewNodeID(_position);
    }


}
