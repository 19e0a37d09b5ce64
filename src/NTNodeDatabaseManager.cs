/*
 * Keeps a singleton that owns the traffic node database and turns its raw nodes into roads, tiles
 * and exit links used at runtime. On first access, Inst finds or creates the manager, makes a
 * fresh database, clears it and loads the saved file. In the editor it then relinks road ends to
 * nearby crossing nodes; in play mode it builds runtime data through GetAllRoads, ParseRoadInfos,
 * ParseNodeInfos and ParseNodeConnections, in that order. GetAllRoads fills the road list and the
 * road indices that the later steps read. FetchFromMapEditor goes the other way: it gives scene
 * nodes database IDs and writes positions, lane data, teleports and spots back into the database.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

/// <summary>
/// New Traffic node database manager.
/// Manager del database di nodi del traffico.
/// </summary>
[ExecuteInEditMode]
public class NTNodeDatabaseManager : MonoBehaviour
{

    #region instance stuff

    //static instance
    private static NTNodeDatabaseManager sInst = null;
    /// <summary>
    /// Lazy singleton accessor. The first read runs the full set-up in InstantiateStuff, so the
    /// first caller pays for loading the database.
    /// </summary>
    public static NTNodeDatabaseManager Inst
    {
        get
        {
            if (sInst == null)
            {                
                InstantiateStuff();
            }
            return sInst;
        }
    }
    /// <summary>
    /// Reports whether the singleton exists without creating it, unlike Inst.
    /// </summary>
    public static bool InstAlive
    {
        get
        {
            return sInst != null;
        }
    }
    //all roads fetched from database
    private List<NTRoadInfo> mRoadsFetched = null;
    /// <summary>
    /// Rebuilds every runtime reference when the list is null or empty. An empty database therefore
    /// triggers a full rebuild on every read.
    /// </summary>
    public List<NTRoadInfo> RoadsFetched
    {
        get
        {
            if (mRoadsFetched == null || mRoadsFetched.Count == 0)
            {
                GenerateRuntimeReferences();
            }
            return mRoadsFetched;
        }
    }

    /// <summary>
    /// Groups the nodes that share one tile position, plus the distinct roads that pass through
    /// those nodes.
    /// </summary>
    [Serializable]
    public class TileInfo
    {
        public Vector2 TilePos;
        public List<NTNodeInfo> Nodes;
        public List<NTRoadInfo> Roads;
        public TileInfo(Vector2 _pos)
        {
            TilePos = _pos;
            Nodes = new List<NTNodeInfo>();
            Roads = new List<NTRoadInfo>();
        }
        /// <summary>
        /// Collects the roads of every node in the tile. The Contains check keeps each road once,
        /// so calling this again adds nothing new. It relies on each node's Roads array, which
        /// ParseNodeInfos fills first.
        /// </summary>
        public void CalculateRoads()
        {
            foreach (NTNodeInfo n in Nodes)
            {
                foreach (NTRoadInfo info in n.Roads)
                {
                    if (!Roads.Contains(info))
                    {
                        Roads.Add(info);
                    }
                }
            }
        }
    }
    //Dictonary tile position tile information.
    //Dizionario che collega la posizione TILE alle info nel tile.
    private Dictionary<Vector2, TileInfo> mTileInfos;
    /// <summary>
    /// Same lazy rebuild as RoadsFetched. Any read of an empty map runs all four runtime steps
    /// again.
    /// </summary>
    public Dictionary<Vector2, TileInfo> TileInfos
    {
        get
        {
            if (mTileInfos == null || mTileInfos.Count == 0)
            {
                GenerateRuntimeReferences();
            }
            return mTileInfos;
        }
    }    
    //Database
    private NTNodeDatabase mDB;    
    public NTNodeDatabase DB
    {
        get
        {
            return mDB;
        }
    }
    #endregion

    /// <summary>
    /// GameObject name used both to look up an existing manager and to name a newly created one.
    /// </summary>
    public const string NTBDMANAGER_NAME = "NTDBManager";

    /// <summary>
    /// Saving uses the name with the extension inside a relative path, while LoadDB passes only the
    /// bare name from DB_NAME_ONLY.
    /// </summary>
    private readonly string DB_NAME = "db_nodes.txt";
    private readonly string DB_NAME_ONLY = "db_nodes";

    /// <summary>
    /// Instatiate the DB manager if needed.
    /// Instanzia il manager del Database se non è già fatto.
    /// </summary>
    private static void InstantiateStuff()
    {
        // The order of the steps below matters. sInst must be set before Clear, because Clear
        // reads Inst; with sInst still null, that read would enter this method again.
        Debug.Log("Init NTNodeDatabase");
        // An existing manager in the scene is reused first. Next comes a GameObject with the
        // manager name, and only then a new one.
        sInst = FindObjectOfType<NTNodeDatabaseManager>();
        if (sInst == null)
        {
            GameObject g = GameObject.Find(NTBDMANAGER_NAME);
            if (g == null)
            {
                g = new GameObject(NTBDMANAGER_NAME);
            }            
            sInst = g.AddComponent<NTNodeDatabaseManager>();
        }
        // Init replaces any database the found instance held, so every set-up starts from what
        // LoadDB reads.
        sInst.Init();        
        NTNodeDatabaseManager.Clear();
        sInst.LoadDB();        
        // Returns at once in play mode, so relinking only happens in the editor.
        NTNodeDatabaseManager.FixAllConnections();
        // Runtime references are only built in play mode. Editor callers rely on the lazy
        // properties or call GenerateRuntimeReferences themselves.
        if (Application.isPlaying)
        {
            sInst.GenerateRuntimeReferences();           
        }
        Debug.Log("Init NTNodeDatabase done");        
    }
    /// <summary>
    /// Generate runtime references, used to get roads and all the connection for optimization in search
    /// </summary>
    public void GenerateRuntimeReferences()
    {
        // Works on sInst rather than this. The parse steps read mRoadsFetched, the road Index
        // values and the exit lists that GetAllRoads sets, so it must run first.
        sInst.GetAllRoads(false);
        sInst.ParseRoadInfos();
        sInst.ParseNodeInfos();
        sInst.ParseNodeConnections();
    }
   /// <summary>
   /// Init function in which we create the database instance
   /// </summary>
    private void Init()
    {
        mDB = new NTNodeDatabase();
    }

    /// <summary>
    /// GetAllRoad found always looking at all the connection between nodes.
    /// Return all the roads!
    /// </summary>
    /// <returns>NTRoadInfo</returns>
    private List<NTRoadInfo> GetAllRoads(bool _showErrors = false)
    {
        // Every node whose connection count is not 2 is a crossing point, whether it is a dead end
        // (0 or 1 connections) or an intersection (3 or more). Roads are traced only between these
        // points.
        List<NTNodeInfo> crossPoints = new List<NTNodeInfo>();
        foreach (NTNodeInfo n in mDB.RAWDB.Values)
        {
            if (n.connections.Length != 2)
            {
                crossPoints.Add(n);
            }
        }
        List<NTRoadInfo> roadsFound = new List<NTRoadInfo>();
        for (int i = 0; i < crossPoints.Count; i++)
        {
            NTNodeInfo ntni = crossPoints[i];
            // Each link of a crossing point starts one trace. A road between two crossing points
            // is found once from each end, and the filter below removes the second copy.
            for (int j = 0; j < ntni.connections.Length; j++)
            {
                NTNodeInfo connection = mDB.GetNode(ntni.connections[j]);
                if (connection == null)
                {
                    Debug.Log("Error loading node: " + ntni.connections[j] + " because it is not in the database. Connection done from node: " + ntni.ID);
                    continue;
                }

                NTRoadInfo roadfound = new NTRoadInfo();
                roadfound.Start = ntni;
                roadfound.End = connection;

                List<NTNodeInfo> listnodes = new List<NTNodeInfo>();
                listnodes.Add(ntni);
                NTNodeInfo prevnode = ntni;
                NTNodeInfo actnode = connection;
                // Walks through nodes for which IsRoad is true, each time stepping to the
                // connection that is not the previous node. The walk stops at the first node for
                // which IsRoad is false, which becomes the road's End.
                while (actnode.IsRoad)
                {
                    int nextid = actnode.connections[0] == prevnode.ID ? actnode.connections[1] : actnode.connections[0];

                    if (!mDB.RAWDB.ContainsKey(nextid))
                    {
                        //No node found..
                        Debug.Log("Error loading node: " + nextid + " because it is not in the database. Connection done from node: " + actnode.ID);
                        // A missing neighbour ends the walk early, and the road ends at the last
                        // node that was reached.
                        break;
                    }
                    NTNodeInfo connection2 = mDB.GetNode(nextid);
                    prevnode = actnode;
                    actnode = connection2;
                    // Revisiting a node means the walk has gone round a loop. It stops so that a
                    // ring of road nodes cannot loop forever.
                    if (listnodes.Contains(prevnode))
                    {
                        Debug.LogError("GetAllRoads: trying to add again: " + prevnode.ID);
                        break;
                    }
                    listnodes.Add(prevnode);
                }
                listnodes.Add(actnode);
                roadfound.End = actnode;
                roadfound.Nodes = listnodes.ToArray();
                roadsFound.Add(roadfound);

            }
        }

        //filter roads
        //Connecting two intersection more than once (strange but possible?)
        List<NTRoadInfo> roadsFound2 = new List<NTRoadInfo>();
        // Walks backwards and keeps a road only if no kept road matches it. shouldAdd turning true
        // marks a match, and then rr is dropped. Example: A-x-y-B kept and B-y-x-A tested have
        // reversed ends, both have length 4, and the second and second-to-last nodes match
        // crosswise (x and x, y and y), so the copy is dropped. Two different roads between the
        // same pair of crossings survive when their inner nodes differ.
        for (int r = roadsFound.Count - 1; r > -1; r--)
        {
            NTRoadInfo rr = roadsFound[r];
            bool shouldAdd = false;
            for (int r2 = roadsFound2.Count - 1; !shouldAdd && r2 > -1; r2--)
            {
                NTRoadInfo ir = roadsFound2[r2];
                if ((ir.End.ID == rr.End.ID && ir.Start.ID == rr.Start.ID) || (ir.End.ID == rr.Start.ID && ir.Start.ID == rr.End.ID))
                {
                    if (ir.Nodes.Length == rr.Nodes.Length)
                    {
                        if (ir.Nodes.Length < 2 || ((ir.Nodes[1].ID == rr.Nodes[1].ID && ir.Nodes[ir.Nodes.Length - 2].ID == rr.Nodes[rr.Nodes.Length - 2].ID) || (ir.Nodes[ir.Nodes.Length - 2].ID == rr.Nodes[1].ID && ir.Nodes[1].ID == rr.Nodes[rr.Nodes.Length - 2].ID)))
                        {
                            shouldAdd = true;
                        }
                    }
                }

            }
            if (!shouldAdd)
            {
                roadsFound2.Add(rr);
            }
        }
        // Index is the road's position in the filtered list. StartExits, EndExits and
        // ParseRoadInfos look roads up by this value.
        for (int i = 0; i < roadsFound2.Count; i++)
        {
            roadsFound2[i].Index = i;
        }
        foreach (NTRoadInfo dbr in roadsFound2)
        {
            List<Vector3> nodesSpline = new List<Vector3>();
            //For Name generation, easier to access later..
            List<Pair<int, NTNodeInfo>> Nodesindexes = new List<Pair<int, NTNodeInfo>>();
            Vector3 prevPoint = Vector3.zero;
            for (int i = 0; i < dbr.Nodes.Length; i++)
            {
                NTNodeInfo nd = dbr.Nodes[i];
                // A node becomes a spline point if it is the first or the last node, or if it lies
                // more than the minimal squared distance from the last kept point. Nodes closer
                // than that are skipped. The last node is always kept, even when it is very close.
                if (i == 0 || ((nd.position - prevPoint).sqrMagnitude > Props.MINIMAL_SQRDIST_BETWEEN_NODES || i >= dbr.Nodes.Length - 1))
                {
                    // Stores the 1-based position of the point in the spline. Example: with nodes
                    // n0, n1 and n2 where n1 is too close to n0, the pairs are (1, n0) and (2,
                    // n2).
                    Nodesindexes.Add(new Pair<int, NTNodeInfo>((nodesSpline.Count + 1), nd));
                    //no road node for spline..
                    nodesSpline.Add(nd.position);
                    prevPoint = nd.position;
                }
            }
            dbr.SplineNodeIndexes = Nodesindexes.ToArray();
            dbr.spline = new Spline(nodesSpline.ToArray(), true);

            // Connection data is keyed by an end node and its neighbour inside this road: Nodes[1]
            // at the start and Nodes[Length-2] at the end.
            NTConnectionInfo ConnectionToStart = mDB.SavedRoadConData.Find(x => x.originID == dbr.Start.ID && x.connectionID == dbr.Nodes[1].ID);
            NTConnectionInfo ConnectionToEnd = mDB.SavedRoadConData.Find(x => x.originID == dbr.End.ID && x.connectionID == dbr.Nodes[dbr.Nodes.Length - 2].ID);

            // Lanes and exits are filled only when both ends have data. Lane count and lane
            // inversion come from the start side only. Otherwise the road keeps its default lanes
            // and has no exit lists.
            if (ConnectionToStart != null && ConnectionToEnd != null)
            {
                dbr.nLanes = ConnectionToStart.nLanes;
                dbr.mIL = ConnectionToStart.InvertLanes;

                dbr.StartExits = new List<int>();
                foreach (int exit in ConnectionToStart.exitsID)
                {
                    int id = dbr.Start.ID;
                    // An exit node ID picks the road that leaves this crossing through that
                    // neighbour, matched at either of its ends. Only a single match is recorded;
                    // several matches log a warning and none is silently skipped.
                    List<NTRoadInfo> ris = roadsFound2.FindAll(x => (x.Start.ID == id && x.Nodes[1].ID == exit) || (x.End.ID == id && x.Nodes[x.Nodes.Length - 2].ID == exit));
                    if (ris.Count == 1)
                    {
                        dbr.StartExits.Add(ris[0].Index);
                    }
                    else if (ris.Count > 1)
                    {
                        Debug.LogWarning("Check this: " + dbr.Index + " " + exit);
                    }
                }
                dbr.EndExits = new List<int>();

                foreach (int exit in ConnectionToEnd.exitsID)
                {
                    int id = dbr.End.ID;
                    List<NTRoadInfo> ris = roadsFound2.FindAll(x => (x.Start.ID == id && x.Nodes[1].ID == exit) || (x.End.ID == id && x.Nodes[x.Nodes.Length - 2].ID == exit));
                    if (ris.Count == 1)
                    {
                        dbr.EndExits.Add(ris[0].Index);
                    }
                    else if (ris.Count > 1)
                    {
                        Debug.LogWarning("Check this: " + dbr.Index + " " + exit);
                    }
                }
            }
            else if (ConnectionToStart != null)
            {
                if (_showErrors)
                {
                    Debug.LogWarning("Node inconsistence in DBROAD: " + dbr.Start.ID + " to " + dbr.End.ID + ", No info about road in: " + dbr.End.ID, FindNodeInScene(dbr.End.ID));
                }               
            }
            else if (ConnectionToEnd != null)
            {
                if (_showErrors)
                {
                    Debug.LogWarning("Node inconsistence in DBROAD: " + dbr.Start.ID + " to " + dbr.End.ID + ", No info about road in: " + dbr.Start.ID, FindNodeInScene(dbr.Start.ID));
                }                
            }
            else if (_showErrors)
            {
                if(ConnectionToStart == null && ConnectionToEnd == null)
                {
                    Debug.LogWarning("Node inconsistence in DBROAD: " + dbr.Start.ID + " to " + dbr.End.ID + ", No info about road in the ends! O_o");
                }
            }
            // For each teleport group that holds this road's start node, every road touching
            // another node of the group is added as a start teleport. The flag is true for roads
            // that start at that node and false for roads that end there.
            List<NTTeleportInfo> listTP = mDB.GetTeleportInfoOf(dbr.Start.ID);
            if(listTP != null && listTP.Count > 0)
            {
                foreach(NTTeleportInfo ntpinfo in listTP)
                {
                    foreach(int nodeID in ntpinfo.NodeIDs)
                    {
                        if(nodeID == dbr.Start.ID)
                        {
                            continue;
                        }
                        List<NTRoadInfo> ris = roadsFound2.FindAll(x => (x.Start.ID == nodeID));
                        if(ris != null)
                        {
                            foreach(NTRoadInfo ri in ris)
                            {
                                // AddElement takes the array by ref, so the array can be replaced
                                // as it grows; it starts from whatever StartTeleports held on the
                                // new road object.
                                ArrayUtils.AddElement(ref dbr.StartTeleports, new NTRoadInfo.NTRoadExit(ri, true));
                            }
                        }
                        ris = roadsFound2.FindAll(x => (x.End.ID == nodeID));
                        if (ris != null)
                        {
                            foreach (NTRoadInfo ri in ris)
                            {
                                ArrayUtils.AddElement(ref dbr.StartTeleports, new NTRoadInfo.NTRoadExit(ri, false));
                            }
                        }
                    }
                }
            }
            // Same teleport gathering for the End node, filling EndTeleports.
            listTP = mDB.GetTeleportInfoOf(dbr.End.ID);
            if (listTP != null && listTP.Count > 0)
            {
                foreach (NTTeleportInfo ntpinfo in listTP)
                {
                    foreach (int nodeID in ntpinfo.NodeIDs)
                    {
                        if (nodeID == dbr.End.ID)
                        {
                            continue;
                        }
                        List<NTRoadInfo> ris = roadsFound2.FindAll(x => (x.Start.ID == nodeID));
                        if (ris != null)
                        {
                            foreach (NTRoadInfo ri in ris)
                            {
                                ArrayUtils.AddElement(ref dbr.EndTeleports, new NTRoadInfo.NTRoadExit(ri, true));
                            }
                        }
                        ris = roadsFound2.FindAll(x => (x.End.ID == nodeID));
                        if (ris != null)
                        {
                            foreach (NTRoadInfo ri in ris)
                            {
                                ArrayUtils.AddElement(ref dbr.EndTeleports, new NTRoadInfo.NTRoadExit(ri, false));
                            }
                        }
                    }
                }
            }
        }
        // Replaces the cached list, so the callers of GetAllRoads (PrintRoads included) also reset
        // the road list and indices.
        mRoadsFetched = roadsFound2;
        return mRoadsFetched;
    }

    private void ParseNodeInfos()
    {
        // Rebuilt from scratch each time. Every node's Roads array is reset the first time the
        // node is met below, so roads from earlier runs do not build up.
        mTileInfos = new Dictionary<Vector2, TileInfo>();
        List<NTNodeInfo> restNodes = new List<NTNodeInfo>();
        foreach (NTRoadInfo info in mRoadsFetched)
        {
            for (int i = 0; i < info.Nodes.Length; i++)
            {
                NTNodeInfo ntni = info.Nodes[i];
                // Nodes with fewer than 3 connections belong to one road. They get that road alone
                // and go straight into their tile.
                if (ntni.connections.Length < 3)
                {
                    ntni.TilePos = new Vector2(ntni.TileX, ntni.TileY);
                    ntni.Roads = new NTRoadInfo[1];
                    ntni.Roads[0] = info;
                    if (!mTileInfos.ContainsKey(ntni.TilePos))
                    {
                        mTileInfos[ntni.TilePos] = new TileInfo(ntni.TilePos);
                    }

                    mTileInfos[ntni.TilePos].Nodes.Add(ntni);
                }
                else
                {
                    // Intersection nodes appear in several roads. The first road met creates the
                    // single list entry, and later roads are added to its Roads array without
                    // duplicates. The Find is a linear search, so the cost grows with the number
                    // of intersections.
                    NTNodeInfo fi = restNodes.Find(x => x.ID == ntni.ID);
                    if (fi == null)
                    {
                        ntni.Roads = new NTRoadInfo[1];
                        ntni.Roads[0] = info;
                        ntni.TilePos = new Vector2(ntni.TileX, ntni.TileY);
                        restNodes.Add(ntni);
                    }
                    else if (!ArrayUtils.HasElement(ref fi.Roads, info))
                    {
                        ArrayUtils.AddElement(ref fi.Roads, info);
                    }
                }
            }
        }

        // Intersections are placed in tiles only after all roads are scanned, so their Roads
        // arrays are complete when CalculateRoads reads them.
        foreach (NTNodeInfo ni in restNodes)
        {
            if (!mTileInfos.ContainsKey(ni.TilePos))
            {
                mTileInfos[ni.TilePos] = new TileInfo(ni.TilePos);
            }
            mTileInfos[ni.TilePos].Nodes.Add(ni);
        }
        foreach (KeyValuePair<Vector2, TileInfo> ti in mTileInfos)
        {
            ti.Value.CalculateRoads();
        }
    }

    /// <summary>
    /// Needs GetAllRoads to have set Index, StartExits, EndExits and teleports on every road in
    /// mRoadsFetched.
    /// </summary>
    private void ParseRoadInfos()
    {
        foreach (NTRoadInfo dbr in mRoadsFetched)
        {
            dbr.Ends = new NTNodeInfo[2];
            dbr.Ends[0] = dbr.Nodes[0];
            dbr.Ends[1] = dbr.Nodes[dbr.Nodes.Length - 1];
            int idx = dbr.Start.ID;
            // Neighbouring roads are all other roads that touch the start node at either of their
            // ends. The road itself is removed from the list.
            List<NTRoadInfo> StartRoads = mRoadsFetched.FindAll(x => x.Start.ID == idx || x.End.ID == idx);
            StartRoads.Remove(dbr);
            if (StartRoads != null)
            {
                dbr.StartRoads = StartRoads.ToArray();
            }
            idx = dbr.End.ID;
            List<NTRoadInfo> EndRoads = mRoadsFetched.FindAll(x => x.Start.ID == idx || x.End.ID == idx);
            EndRoads.Remove(dbr);
            if (EndRoads != null)
            {
                dbr.EndRoads = EndRoads.ToArray();
            }
            //Starting Roads Exits
            if (dbr.StartExits != null && dbr.StartExits.Count > 0)
            {
                dbr.StartRoadExits = new NTRoadInfo.NTRoadExit[dbr.StartExits.Count];
                for (int i = 0; i < dbr.StartExits.Count; i++)
                {
                    int ID = dbr.StartExits[i];
                    // Exit numbers are road indices from GetAllRoads, so this lookup maps them
                    // back to road objects.
                    NTRoadInfo reg = mRoadsFetched.Find(x => x.Index == ID);
                    // The flag is true when the exit road starts at the shared crossing node, and
                    // false when it ends there.
                    bool bFlip = reg.Start.ID == dbr.Start.ID;
                    dbr.StartRoadExits[i] = new NTRoadInfo.NTRoadExit(reg, bFlip);
                }
            }

            if (dbr.EndExits != null && dbr.EndExits.Count > 0)
            {
                dbr.EndRoadExits = new NTRoadInfo.NTRoadExit[dbr.EndExits.Count];
                for (int i = 0; i < dbr.EndExits.Count; i++)
                {
                    int ID = dbr.EndExits[i];
                    NTRoadInfo reg = mRoadsFetched.Find(x => x.Index == ID);
                    bool bFlip = reg.Start.ID == dbr.End.ID;
                    dbr.EndRoadExits[i] = new NTRoadInfo.NTRoadExit(reg, bFlip);
                }
            }

            // The combined list holds regular exits first, then teleports, and is empty rather
            // than null when neither exists.
            List<NTRoadInfo.NTRoadExit> Exits = new List<NTRoadInfo.NTRoadExit>();
            if (dbr.StartRoadExits != null)
            {
                Exits.AddRange(dbr.StartRoadExits);
            }
            if (dbr.StartTeleports != null)
            {
                Exits.AddRange(dbr.StartTeleports);
            }
            dbr.StartAllRoadExits = Exits.ToArray();

            Exits = new List<NTRoadInfo.NTRoadExit>();
            if (dbr.EndRoadExits != null)
            {
                Exits.AddRange(dbr.EndRoadExits);
            }
            if (dbr.EndTeleports != null)
            {
                Exits.AddRange(dbr.EndTeleports);
            }
            dbr.EndAllRoadExits = Exits.ToArray();
        }
    }
    

    private void ParseNodeConnections()
    {
        // Runs on every raw node, including nodes that no road reached.
        foreach (NTNodeInfo info in mDB.RAWDB.Values)
        {
            info.GenerateConnectionReferences();
        }
    }

    public void LoadDB()
    {
        // Fills the database created by Init. Any earlier contents of the same database object are
        // not cleared here.
        mDB.LoadData(DB_NAME_ONLY);
    }

    public void SaveDB()
    {
        // Writes to a path relative to the working directory, below Assets/Resources, with the
        // .txt extension.
        mDB.SaveData("."+Path.DirectorySeparatorChar + "Assets/Resources/" + DB_NAME);
    }

  
    public enum RoadDirection
    {
        forward, backward, both
    }
    /// <summary>
    /// Fetching from map editor.
    /// </summary>
    public void FetchFromMapEditor()
    {
        // Intersection objects are required. With none in the scene nothing is written back and
        // the database stays as it was.
        NTObject[] objects = GameObject.FindObjectsOfType<NTObject>();        
        if (objects == null || objects.Length == 0)
        {
            //No road objects (crossing) to save.
            Debug.LogError("No object to save.");
            return;
        }
        //Let's get all road list, we need to get the current IDs of all these nodes...
        foreach (NTObject ntobj in objects)
        {
            // GetIDS runs on every object first, so its nodes carry IDs before the checks below.
            ntobj.GetIDS();
        }
        //Now roads..
        NTRoad[] roads = GameObject.FindObjectsOfType<NTRoad>();
        // Starts as every ID in the database, then drops each ID still used by a scene node. What
        // is left are IDs that no scene node carries.
        List<int> nodesToRemove = new List<int>();
        foreach (KeyValuePair<int, NTNodeInfo> kp in mDB.RAWDB)
        {
            nodesToRemove.Add(kp.Key);
        }
        foreach (NTRoad nr in roads)
        {
            foreach (NTRoadNode rn in nr.mNodeList)
            {
                if (nodesToRemove.Contains(rn.nodeInfo.ID))
                {
                    nodesToRemove.Remove(rn.nodeInfo.ID);
                }
            }
        }
        foreach (NTObject ob in objects)
        {
            foreach (NTObjectNode on in ob.mNodeList)
            {
                if (nodesToRemove.Contains(on.nodeInfo.ID))
                {
                    nodesToRemove.Remove(on.nodeInfo.ID);
                }
            }
        }
        //List Option         
        foreach (NTRoad nr in roads)
        {
            if (nr.mNodeList.Count == 0)
            {
                //empty road..
                continue;
            }
            NTRoadNode fromprevNode = null;
            NTRoadNode prevNode = null;
            NTRoadNode currNode = nr.mNodeList[0];
            // Slides a window along the road, where prevNode is node i, fromprevNode comes before
            // it and currNode after it. The neighbours' links to an old ID can then be repointed
            // at the new node made for node i.
            for (int i = 0; i < nr.mNodeList.Count; i++)
            {
                fromprevNode = prevNode;
                prevNode = currNode;
                //Current Node
                currNode = (i == nr.mNodeList.Count - 1) ? null : nr.mNodeList[i + 1];
                // ID 0 or an ID missing from the scene gets a fresh database node at the scene
                // position.
                if (prevNode.nodeInfo.ID == 0 || nodesToRemove.Contains(prevNode.nodeInfo.ID))
                {
                    int oldid = prevNode.nodeInfo.ID;
                    prevNode.nodeInfo = mDB.GenerateNewNode(prevNode.position);
                    if (fromprevNode != null)
                    {
                        if (fromprevNode.nodeInfo.HasConnectionWith(oldid))
                        {
                            fromprevNode.nodeInfo.ReplaceConnection(oldid, prevNode.nodeInfo.ID);
                        }
                        prevNode.nodeInfo.AddConnection(fromprevNode.nodeInfo.ID);
                    }
                    if (currNode != null)
                    {
                        if (currNode.nodeInfo.HasConnectionWith(oldid))
                        {
                            currNode.nodeInfo.ReplaceConnection(oldid, prevNode.nodeInfo.ID);
                        }
                        prevNode.nodeInfo.AddConnection(currNode.nodeInfo.ID);
                    }
                }
                // Each handled ID is added to the list, so a later node carrying the same ID
                // counts as stale and gets a new node. Duplicate IDs are split in this way.
                nodesToRemove.Add(prevNode.nodeInfo.ID);
            }
        }
        //ORIGINAL OPTION
        foreach (NTObject ob in objects)
        {
            for (int i = 0; i < ob.mNodeList.Count; i++)
            {
                NTObjectNode on = ob.mNodeList[i];
                // Object nodes use the same rule, but rewire through goconnections. The old ID is
                // removed from each connected node first, then both sides link to the new ID.
                if (on.nodeInfo.ID == 0 || nodesToRemove.Contains(on.nodeInfo.ID))
                {
                    //No Node info for this node, let's generate one and replace to connections;
                    foreach (GameObject go in on.goconnections)
                    {
                        NTObjectNode onjn = go.GetComponent<NTObjectNode>();
                        if (onjn != null)
                        {
                            onjn.nodeInfo.RemoveConnection(on.nodeInfo.ID);
                        }
                        else
                        {
                            NTRoadNode ntrn = go.GetComponent<NTRoadNode>();
                            if (ntrn != null)
                            {
                                ntrn.nodeInfo.RemoveConnection(on.nodeInfo.ID);
                            }
                        }
                    }
                    on.nodeInfo = mDB.GenerateNewNode(on.transform.position);
                    foreach (GameObject go in on.goconnections)
                    {
                        NTObjectNode onjn = go.GetComponent<NTObjectNode>();
                        if (onjn != null)
                        {
                            onjn.nodeInfo.AddConnection(on.nodeInfo.ID);
                            on.nodeInfo.AddConnection(onjn.nodeInfo.ID);
                        }
                        else
                        {
                            NTRoadNode ntrn = go.GetComponent<NTRoadNode>();
                            if (ntrn != null)
                            {
                                ntrn.nodeInfo.AddConnection(on.nodeInfo.ID);
                                on.nodeInfo.AddConnection(ntrn.nodeInfo.ID);
                            }
                        }
                    }
                }
                nodesToRemove.Add(on.nodeInfo.ID);
            }
        }        
        //New way of saving this road/nodes db.        
        foreach (NTObject intersection in objects)
        {
            foreach (NTObjectNode crossNode in intersection.mNodeList)
            {
                crossNode.nodeInfo.position = crossNode.transform.position;
                // Only crossing nodes that do not have exactly two scene connections store lane
                // and exit data. Any earlier entry for the same origin and connection pair is
                // replaced, never duplicated.
                if (crossNode.goconnections.Count != 2)
                {
                    foreach (NTNodeDatabaseManager.NTObjectRoadData rd in crossNode.roadData)
                    {
                        //save as real intersection..
                        int conID = rd.connectionNode.nodeInfo.ID;
                        mDB.SavedRoadConData.RemoveAll(x => x.originID == crossNode.nodeInfo.ID && x.connectionID == conID);
                        NTConnectionInfo toAddConData = new NTConnectionInfo();
                        toAddConData.originID = crossNode.nodeInfo.ID;
                        toAddConData.connectionID = conID;
                        toAddConData.nLanes = rd.nLanes;
                        toAddConData.InvertLanes = intersection.InvertLanes;
                        toAddConData.exitsID = new int[rd.NextConnectionNode.Length];
                        for(int i = 0; i < toAddConData.exitsID.Length; i++)
                        {
                            toAddConData.exitsID[i] = rd.NextConnectionNode[i].nodeInfo.ID;
                        }
                        mDB.SavedRoadConData.Add(toAddConData);
                    }
                }
                // Sets the node type from attachingNode on every crossing node, whether or not
                // lane data was saved for it.
                crossNode.nodeInfo.nodeType = crossNode.attachingNode ? NTNodeInfo.NodeType.CrossingAttachable : NTNodeInfo.NodeType.CrossingInterior;
            }
            TeleporterArea ta = intersection.GetComponent<TeleporterArea>();
            if (ta != null)
            {
                NTObjectNode tp = ta.TPNode;
                if (tp != null)
                {
                    tp.TeleporterID = ta.TeleporterID;
                    // A teleporter node joins the group named by its ID. The group is created the
                    // first time that ID is seen, and an empty ID is ignored.
                    if (tp.TeleporterID != null && tp.TeleporterID.Length > 0)
                    {
                        string tpID = tp.TeleporterID;
                        Debug.Log("Teleporter found!");
                        if (!mDB.RAWTELEPORTS.ContainsKey(tpID))
                        {
                            mDB.RAWTELEPORTS[tpID] = new NTTeleportInfo(tpID);
                        }
                        mDB.RAWTELEPORTS[tpID].AddNode(tp.nodeInfo.ID);
                    }
                }
            }
        }
        foreach (NTRoad road in roads)
        {
            foreach (NTRoadNode node in road.mNodeList)
            {
                // A road node with an attached crossing node is linked to it only if it has fewer
                // than two connections and no link to it yet.
                if (node.attachedTo != null && node.nodeInfo.connections.Length < 2 && !node.nodeInfo.HasConnectionWith(node.attachedTo.nodeInfo.ID))
                {
                    node.nodeInfo.AddConnection(node.attachedTo.nodeInfo.ID);
                }
                var heightPosition = new Vector3(node.position.x, node.position.y + node.heightOffset, node.position.z);
                if (node.SplineAttachingNode)
                {
                    RaycastHit hit;
                    // Nodes that attach to a spline take their height from a downward ray cast
                    // from 1000 units above onto the Road layer. If the ray misses, they keep the
                    // base position plus heightOffset.
                    if (Physics.Raycast(node.position + Vector3.up * 1000, Vector3.down, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Road")))
                    {
                        heightPosition = hit.point;
                    }
                    else
                    {
                        Debug.Log("Road not found!");
                    }
                }
                node.nodeInfo.position = heightPosition;
                // Road nodes are written into the raw table by ID, replacing any node stored under
                // that ID.
                mDB.RAWDB[node.nodeInfo.ID] = node.nodeInfo;
                node.nodeInfo.nodeType = NTNodeInfo.NodeType.Road;
            }
        }
        // NEW SPOT CODE
        NTSpot[] spots = GameObject.FindObjectsOfType<NTSpot>();
        foreach (NTSpot spot in spots)
        {
            // Spots that have no node are skipped. A spot whose objectID is 0 or not in the
            // database gets a new spot record, and its scene ID is updated.
            if (spot.nodeID > 0)
            {
                NTSpotInfo sop;
                if (spot.objectID == 0 || !mDB.RAWSPOTS.ContainsKey(spot.objectID))
                {
                    sop = mDB.GenerateNewSpot(spot.transform.position.ToVector2_XZ());
                    spot.objectID = sop.ID;//refresh id.
                }
                else
                {
                    sop = mDB.RAWSPOTS[spot.objectID];
                }
                //updating stuff.
                spot.objectID = sop.ID;
                sop.Position = spot.transform.position.ToVector2_XZ();
                sop.Data = spot.data;
                sop.NodeID = spot.nodeID;
                sop.T = spot.T;
                sop.Lane = spot.Lane;
                mDB.RAWSPOTS[sop.ID] = sop;
            }
        }
        // END NEW SPOT CODE
    }

    /// <summary>
    /// Goes through Inst, so calling it with no manager builds one first. The road list and tile
    /// map are emptied but not set to null, so the lazy properties rebuild on the next read.
    /// Teleport entries are left as they are.
    /// </summary>
    public static void Clear()
    {
        //Data base clear
        Inst.DB.RAWDB.Clear();
        Inst.DB.RAWSPOTS.Clear();
        Inst.DB.SavedRoadConData.Clear();
        if (Inst.mRoadsFetched != null)
            Inst.mRoadsFetched.Clear();
        if (Inst.mTileInfos != null)
            Inst.mTileInfos.Clear();
    }

    public void PrintRoads()
    {
        // Calls GetAllRoads with warnings turned on. This replaces the cached road list and
        // indices without running the parse steps again.
        List<NTRoadInfo> roadsFound = GetAllRoads(true);
        string debuginfo = "Roads found: " + roadsFound.Count;
        for (int i = 0; i < roadsFound.Count; i++)
        {
            // The road number and first node ID are padded to five digits, and the other node IDs
            // follow unpadded.
            debuginfo += "\n[" + i.ToString("00000") + "]: " + roadsFound[i].Nodes[0].ID.ToString("00000");
            for (int j = 1; j < roadsFound[i].Nodes.Length; j++)
            {
                debuginfo += " <-> " + roadsFound[i].Nodes[j].ID;
            }
            debuginfo += "\n";
        }
        Debug.Log(debuginfo);
    }

    public void PrintNULLRoads()
    {
        // A null Roads array means ParseNodeInfos never placed the node on any road. The scene
        // object, if found, is passed along with the log entry.
        foreach (KeyValuePair<int, NTNodeInfo> kp in mDB.RAWDB)
        {
            if (kp.Value.Roads == null)
            {
                Debug.Log("Null road! " + kp.Value.ID, FindNodeInScene(kp.Value.ID));
            }
        }
    }

    public void SaveScenesWithMapEditor()
    {
        FetchFromMapEditor();
        // Fetching only updates the in-memory database and does not save it. After the GameObject
        // is destroyed, sInst compares equal to null under Unity's rules, so the next Inst read
        // builds a new manager.
        DestroyImmediate(this.gameObject);
    }

    /// <summary>
    /// Each road is returned at most once. A node at an intersection returns every road that ends
    /// there.
    /// </summary>
    public NTRoadInfo[] FindRoadsFromNodeID(int _nodeID)
    {
        List<NTRoadInfo> roadsFound = new List<NTRoadInfo>();
        for (int i = 0; i < mRoadsFetched.Count; i++)
        {
            NTRoadInfo rd = mRoadsFetched[i];
            for (int j = 0; j < rd.Nodes.Length; j++)
            {
                if (rd.Nodes[j].ID == _nodeID)
                {
                    roadsFound.Add(rd);
                    break;
                }
            }
        }
        return roadsFound.ToArray();
    }

    /// <summary>
    /// Reads mRoadsFetched directly, without the lazy rebuild, so the road list must already exist.
    /// Nodes in the database that lie on no fetched road return null.
    /// </summary>
    public NTNodeInfo FindNoteByID(int nodeID)
    {
        List<NTRoadInfo> roadsFound = new List<NTRoadInfo>();
        for (int i = 0; i < mRoadsFetched.Count; i++)
        {
            NTRoadInfo rd = mRoadsFetched[i];
            for (int j = 0; j < rd.Nodes.Length; j++)
            {
                if (rd.Nodes[j].ID == nodeID)
                    return rd.Nodes[j];
            }
        }
        return null;
    }

    /// <summary>
    /// Scans the whole scene, road nodes first and crossing nodes second, and returns the first
    /// match or null. It is slow, so it is used only as context for log entries.
    /// </summary>
    public static GameObject FindNodeInScene(int _IDToFind)
    { 
        foreach (NTRoadNode rn in FindObjectsOfType<NTRoadNode>())
        {
            if (rn.nodeInfo != null && rn.nodeInfo.ID == _IDToFind)
            {
                return rn.gameObject;
            }
        }
        foreach (NTObjectNode rn in FindObjectsOfType<NTObjectNode>())
        {
            if (rn.HasNodeInfo() && rn.nodeInfo.ID == _IDToFind)
            {
                return rn.gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Lane data stored on a crossing node for one attached road. connectionNode gives the
    /// connection ID saved by FetchFromMapEditor, NextConnectionNode gives its exit IDs, and nLanes
    /// defaults to 1.
    /// </summary>
    [Serializable]
    public class NTObjectRoadData
    {
        public NTObjectNode connectionNode;
        public NTObjectNode[] NextConnectionNode;
        public int nLanes = 1;

    }

    /// <summary>
    /// Used to fix all the connection between nodes
    /// </summary>
    public static void FixAllConnections()
    {
        // Works only in the editor, on scene objects.
        if (Application.isPlaying)
            return;
        // A road end counts as touching a crossing node only within 0.2 units. For example, an end
        // at (0,0,0) and a node at (0.1,0,0.1) are about 0.141 apart, so they are linked.
        float dist = 0.2f; //Distance upon this, the node won't be considered as same
        //Let's see the road ends for each road founds!
        List<NTRoad> roads = new List<NTRoad>(FindObjectsOfType<NTRoad>());
        List<NTObjectNode> crossnodes = new List<NTObjectNode>(FindObjectsOfType<NTObjectNode>());
        // Crossing nodes without a parent are skipped. For nodes inside an intersection, the
        // connection list is reset to the first other node of the same parent, so each such parent
        // needs at least two nodes.
        crossnodes.RemoveAll(x => x.parent == null);
        List<NTObjectNode> crossnodesI = crossnodes.FindAll(x => x.parent.isIntersection);
        foreach (NTObjectNode no in crossnodesI)
        {
            no.goconnections = new List<GameObject>();
            no.goconnections.Add(no.parent.mNodeList.FindAll(x => x != no)[0].gameObject);
        }
        foreach (NTRoad road in roads)
        {
            if (road.mNodeList.Count > 0)
            {
                foreach (NTRoadNode end in road.GetEnds())
                {

                    foreach (NTObjectNode crosspoint in crossnodes)
                    {
                        if ((end.transform.position - crosspoint.transform.position).magnitude <= dist)
                        {
                            //Fix cross point
                            crosspoint.CleanConnections();
                            if (!crosspoint.HasNodeInfo())
                            {
                                crosspoint.parent.GetIDS();
                            }
                            crosspoint.CleanConnections();
                            // Slot 0 holds the crossing's inner neighbour. That is the first
                            // connection unless it is a road node, in which case it is the second.
                            // If neither exists, an error is logged and slot 0 stays 0.
                            crosspoint.nodeInfo.connections = new int[2];
                            if (crosspoint.goconnections[0].GetComponent<NTRoadNode>() == null)
                            {
                                crosspoint.nodeInfo.connections[0] = crosspoint.goconnections[0].GetComponent<NTObjectNode>().nodeInfo.ID;
                            }
                            else if(crosspoint.goconnections.Count > 1)
                            {
                                crosspoint.nodeInfo.connections[0] = crosspoint.goconnections[1].GetComponent<NTObjectNode>().nodeInfo.ID;
                            }
                            else
                            {
                                Debug.LogError("BROKEN CROSSING NODE: CHECK IT PLS", crosspoint.gameObject);
                            }
                            // Drops every road node link so that the matched road end becomes the
                            // crossing's only road connection.
                            crosspoint.goconnections.RemoveAll(x => x.GetComponent<NTRoadNode>() != null);
                            // Each end is reset to two links: its neighbour within the road, then
                            // the crossing node. The crossing's slot 1 points back to the end.
                            NTRoadNode connection = road.GetConnections(end)[0];
                            //fix road..
                            end.nodeInfo.connections = new int[2];
                            end.nodeInfo.connections[0] = connection.nodeInfo.ID;
                            end.attachedTo = crosspoint;
                            crosspoint.goconnections.Add(end.gameObject);
                            //fix link road
                            end.nodeInfo.connections[1] = crosspoint.nodeInfo.ID;
                            crosspoint.nodeInfo.connections[1] = end.nodeInfo.ID;
                            // When a manager exists, both changed nodes are written into the raw
                            // table, replacing older entries with the same IDs.
                            if (sInst != null)
                            {
                                if (sInst.DB.RAWDB.ContainsKey(crosspoint.nodeInfo.ID))
                                {
                                    sInst.DB.RAWDB.Remove(crosspoint.nodeInfo.ID);
                                }
                                sInst.DB.RAWDB[crosspoint.nodeInfo.ID] = crosspoint.nodeInfo;
                                if (sInst.DB.RAWDB.ContainsKey(end.nodeInfo.ID))
                                {
                                    sInst.DB.RAWDB.Remove(end.nodeInfo.ID);
                                }
                                sInst.DB.RAWDB[end.nodeInfo.ID] = end.nodeInfo;
                            }
                        }
                    }
                }
            }
        }
    }
    public void PostMapLoading()
    {
    }
}
