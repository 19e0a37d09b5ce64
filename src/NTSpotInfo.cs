/*
 * Holds a spot record (ID, data string, 2D position, and optionally node ID, lane and position
 * along it) and converts it to and from MiniJSON. The record is tagged with type 2 under
 * NTNodeDatabase.TYPE_TAG.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;


[Serializable]
public class NTSpotInfo {
	
	public static readonly string ID_TAG = "ID";
	public static readonly string DATA_STRING = "DATA";
	public static readonly string POS_TAG_X = "POS_X";
	public static readonly string POS_TAG_Y = "POS_Y";
	
	public static readonly string NODE_ID_TAG = "NID";
	public static readonly string LANE_TAG = "LANE";
	public static readonly string T_TAG = "TPOS";


	public const int JSON_TYPE = 2;
	
	public int ID;
	public string Data;
	public Vector2 Position;
	
	public int NodeID;
	public int Lane;
	public float T;

	public NTSpotInfo(int _id, Vector2 _pos)
	{
		ID = _id;
		Position = _pos;
	}

	public NTSpotInfo(JSONData _data)
	{
		JSONDeserializaton (_data);
	}
	
	public void JSONDeserializaton(JSONData data){
		ID = data.GetInt(ID_TAG);
		Data = data.GetStr(DATA_STRING);
		Position = new Vector2(data.GetFloat(POS_TAG_X),data.GetFloat(POS_TAG_Y));

		// NID, LANE and TPOS are read only when NID is present. Otherwise these fields keep
		// whatever values they had, which is 0 for a new instance.
		if (data.Has(NODE_ID_TAG)) {
			NodeID  = data.GetInt(NODE_ID_TAG);
			Lane    = data.GetInt(LANE_TAG);
			T       = data.GetFloat(T_TAG);
		}
	}
	
	
	public string JSONSerialization(){
		
		Dictionary<string, object> data = new Dictionary<string, object>();
		data[NTNodeDatabase.TYPE_TAG] = JSON_TYPE;
		data[ID_TAG] = ID;
		data[DATA_STRING] = Data;
		// Floats are written as double for the JSON encoder.
		data[POS_TAG_X] = (double)Position.x;
		data[POS_TAG_Y] = (double)Position.y;
		
		// The node fields are always written, so a serialized spot always round-trips with NID
		// present.
		data[NODE_ID_TAG] = NodeID;
		data[LANE_TAG] = Lane;
		data[T_TAG] = (double)T;
		
		return Json.Serialize (data);
	}
}
