using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;


[System.Serializable]
public class NTNodeInfo
{
	/// <summary>
	/// Only the first constructor sets Undef explicitly; the JSON path overwrites nodeType when a
	/// TYPE value is present.
	/// </summary>
	public enum NodeType{ Undef, Road, CrossingInterior, CrossingAttachable };

	public const int JSON_TYPE 		= 1;
	public const char GUETTO_SEPARATOR = '#';

	public int ID;
    public NodeType nodeType;
    public Vector3 position;
	public int[] connections;
    [System.NonSerialized]
    public NTRoadInfo[] Roads = null;
    [System.NonSerialized]
    public NTNodeInfo[] NodeConnections = null;
    [System.NonSerialized]
    private NTNodeInfo[] mNextCrossings = null;

    public Vector2 TilePos;

    public static readonly string ID_TAG = "ID";
    public static readonly string POS_TAG_X = "POS_X";
    public static readonly string POS_TAG_Y = "POS_Y";
    public static readonly string POS_TAG_Z = "POS_Z";
    public static readonly string CON_TAG = "CON";
    public static readonly string SPOT_TAG = "SPOTID";
    public static readonly string NODE_TYPE_TAG = "TYPE";

    public NTNodeInfo(int _id, Vector3 _pos)
	{
		ID = _id;
		position = _pos;
		connections = new int[]{};
        nodeType = NodeType.Undef;
    }

    /// <summary>
    /// _guetto picks the '#'-delimited text format; otherwise _data is parsed as JSON text.
    /// </summary>
    public NTNodeInfo(string _data, bool _guetto)
    {
       if (_guetto)
       {
            GuettoDeserialization(_data);           
       }
       else
       {
            JSONDeserializaton(new JSONData(_data));            
        }       
    }

    public NTNodeInfo(JSONData _data)
    {
            JSONDeserializaton(_data);
    }

    public bool IsRoad
	{
		// A node with exactly two links is a road node, and one with more than two is a connection
		// node. A node with zero or one link is neither.
		get{ return connections.Length == 2; }
	}

	public bool ConnectionNode
	{
        get { return connections.Length > 2; }
    }


	public int TileX {
		get {
			return TiledCoord (position.x);
		}
	}
	
	public int TileY {
		get {
			return TiledCoord (position.z);
		}
	}

    public NTNodeInfo[] NextCrossings
    {
        get
        {
            // A road node takes its crossings from the ends of its first road. Other nodes return
            // the cached list from GenerateConnectionReferences.
            if (IsRoad && Roads != null)
                return Roads[0].Ends;

            return mNextCrossings;
        }
    }
		
	


	//-------------------------------------
	// Deserialize and Serialize
	//-------------------------------------

	public void GuettoDeserialization(string _data)
	{			
		// The layout is ID#x#z#count#c1#c2...#, for example "5#10.5#20#2#3#7#" gives ID 5, x 10.5,
		// z 20 and connections {3,7}. Y is not stored, and the empty piece after the trailing '#'
		// is ignored because only count entries are read.
		string[] arr = _data.Split (GUETTO_SEPARATOR);
		ID = int.Parse (arr [0]);
        position.x = float.Parse (arr [1]);
        position.z = float.Parse (arr [2]);

		int conCount = int.Parse (arr [3]);
		connections = new int[conCount];

		for(int i = 0; i < conCount; ++i)
		{
			connections[i] = int.Parse(arr[(4+i)]);
		}
	}

    public string GuettoSerialization()
    {
    	string newString = string.Empty;

		// Every field, including the last connection, is followed by the separator, which matches
		// what GuettoDeserialization expects.
		newString += ID.ToString() + GUETTO_SEPARATOR;
		newString += position.x.ToString() + GUETTO_SEPARATOR;
		newString += position.z.ToString() + GUETTO_SEPARATOR;
		newString += connections.Length.ToString() + GUETTO_SEPARATOR;
		for(int j = 0; j < connections.Length; ++j)
		{
			newString += connections[j].ToString() + GUETTO_SEPARATOR;
		}
		return newString;
	}



	public void JSONDeserializaton(JSONData data)
	{
		ID = data.GetInt (ID_TAG);

		// When POS_Z is absent, POS_X and POS_Y are read as a 2D point and turned into a position
		// by ToVector3_XZ.
		if (data.Has (POS_TAG_Z))
            position = new Vector3(data.GetFloat(POS_TAG_X), data.GetFloat(POS_TAG_Y), data.GetFloat(POS_TAG_Z));
        else
            position = new Vector2 (data.GetFloat (POS_TAG_X), data.GetFloat (POS_TAG_Y)).ToVector3_XZ();
		

		List<object> conns = data.GetList (CON_TAG);		
		connections = new int[conns.Count];
		for (int i = 0; i < conns.Count; ++i) {
			// MiniJSON boxes integers as Int64, so the value must be unboxed to long before
			// narrowing; a direct int cast on the boxed value would throw.
			connections [i] = (Int32)(Int64)conns [i];
		}

        if(data.Has(NODE_TYPE_TAG))
            nodeType = (NodeType)data.GetInt(NODE_TYPE_TAG);
    }


	public string JSONSerialization()
	{
        Dictionary<string, object> jsonData = new Dictionary<string, object>();

        // The record kind is tagged with JSON_TYPE so the database can tell node entries apart.
        jsonData[NTNodeDatabase.TYPE_TAG]   = JSON_TYPE;
        jsonData[ID_TAG]                    = ID;
        // Multiplying by 1.0 widens the float to a double before serialization.
        jsonData[POS_TAG_X]                 = position.x*1.0;
        jsonData[POS_TAG_Y]                 = position.y * 1.0;
        jsonData[POS_TAG_Z]                 = position.z * 1.0;
        jsonData[CON_TAG]                   = connections;
        jsonData[NODE_TYPE_TAG]             = (int)nodeType;

        return Json.Serialize(jsonData);
    }



    public static int TiledCoord(float pos)
    {
        // Tiles are 1024 units wide, and flooring keeps negatives consistent: 1023.9 gives 0, 2048
        // gives 2 and -1 gives -1.
        return Mathf.FloorToInt(pos / 1024f);
    }



    public void AddConnection(int _id)
    {
        List<int> cons = new List<int>(connections);
        // Duplicates are not checked, so the same ID can be added twice.
        cons.Add(_id);
        connections = cons.ToArray();
    }

    public void RemoveConnection(int _id)
    {
        List<int> cons = new List<int>(connections);
        // List.Remove drops only the first matching ID and leaves the array unchanged if the ID is
        // absent.
        cons.Remove(_id);
        connections = cons.ToArray();
    }

    public void ReplaceConnection(int _id, int _idresult)
    {
        List<int> cons = new List<int>(connections);
        cons.Remove(_id);
        // _idresult is appended at the end even when _id was not found, so order is not preserved.
        cons.Add(_idresult);
        connections = cons.ToArray();
    }

    public bool HasConnectionWith(int _id)
    {
        for (int i = (connections.Length - 1); i > -1; i--)
            if (connections[i] == _id)
                return true;
        return false;
    }

    public void GenerateConnectionReferences()
    {
        // This array parallels connections by index. An ID missing from the database leaves a null
        // slot.
        NodeConnections = new NTNodeInfo[connections.Length];

        for (int i = 0; i < connections.Length; i++)
        {
            NTNodeInfo outVal = null;
            if(NTNodeDatabaseManager.Inst.DB.RAWDB.TryGetValue(connections[i], out outVal))
            {
                NodeConnections[i] = outVal;
            }
            else
            {
                Debug.LogWarning("MISSING NODE: " + connections[i] + " in database!!!!");
            }
        }

        if (Roads == null || Roads.Length == 0)
        {
            Debug.LogWarning("Error in node: " + ID + ": No included in any road :(");
        }
        else
        {
            if (!IsRoad)
            {
                // A crossing collects the far ends of every road it belongs to, skipping itself.
                // An end shared by two roads appears twice.
                List<NTNodeInfo> nextcrossingList = new List<NTNodeInfo>();
                for(int i = 0; i < Roads.Length; i++)
                {
                    NTRoadInfo roadinfo = Roads[i];
                    for(int j = 0; j < roadinfo.Ends.Length; j++)
                    {
                        if (roadinfo.Ends[j].ID != ID)
                            nextcrossingList.Add(roadinfo.Ends[j]);
                    }
                }

                mNextCrossings = nextcrossingList.ToArray();
            }
        }
    }



}
