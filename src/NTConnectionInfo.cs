/*
 * Holds one connection record (origin ID, connection ID, lane count, exit IDs, lane inversion) and
 * converts it to and from MiniJSON dictionaries. The record is tagged with type 3 under
 * NTNodeDatabase.TYPE_TAG when serialized.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

[Serializable]
public class NTConnectionInfo {

	public static readonly string ORIGINID_TAG = "ORIGINID";
	public static readonly string CONNID_TAG = "CONNID";
	public static readonly string LANES_ID = "LANES";
	public static readonly string EXIT_DATA = "EXITS";
	public static readonly string INVERT_LANES = "INVERTLANES";

	public const int JSON_TYPE = 3;

	public int nLanes = 1;
	public bool InvertLanes = false;
	
	public int originID ;
	public int connectionID;
	public int [] exitsID;

	public NTConnectionInfo(){}

	public NTConnectionInfo(JSONData _data)
	{
		JSONDeserializaton (_data);
	}

	public void JSONDeserializaton(JSONData data){
		
		originID = data.GetInt(ORIGINID_TAG);
		connectionID = data.GetInt(CONNID_TAG);
		nLanes = data.GetInt(LANES_ID);
		List<int> _exits = new List<int>();
		// EXITS is read as a JSON array of integers and copied into exitsID in the same order.
		foreach(object _ in (List<object>)data.Get(EXIT_DATA)){
			int _exitID = (int)(long)_; // MiniJSON parses integers as long
			_exits.Add (_exitID);
		}
		exitsID = _exits.ToArray();

		// INVERTLANES is optional: a missing key means false, and only the value 1 means true.
		if(data.Has (INVERT_LANES)){
			InvertLanes= data.GetInt(INVERT_LANES) == 1;
		}
		else{
			InvertLanes = false;
		}
	}
	
	
	public string JSONSerialization(){
		
		Dictionary<string, object> data = new Dictionary<string, object>();
		data[NTNodeDatabase.TYPE_TAG] = JSON_TYPE;
		data[ORIGINID_TAG] = originID;
		data[CONNID_TAG] = connectionID;
		data[LANES_ID] = nLanes;
		data[EXIT_DATA] = exitsID;
		// The bool is written as 1 or 0, the form the reader above expects.
		data[INVERT_LANES] = InvertLanes?1:0;
		return Json.Serialize(data);
	}
}
