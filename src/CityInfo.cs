/*
 * A serializable city record holding an id, a name, a 2D position and two int arrays, which it
 * writes to and reads back from a JSON object string through MiniJSON.
 */
using System;
using System.Collections.Generic;

using MiniJSON;

[Serializable]
public struct CityInfo
{
    public int id;
    public string name;
    public float posX;
    public float posY;

    public int[] connections;
    public int[] distances;

    public CityInfo(int id, string name, float posX, float posY, int[] cities, int[] distances)
    {
        this.id = id;
        this.name = name;
        this.posX = posX;
        this.posY = posY;

        this.connections = cities;
        this.distances = distances;
    }


    public string JSONSerialization()
    {
        var data = new Dictionary<string, object>();

        data["id"] = id;
        data["name"] = name;
        data["posX"] = posX;
        data["posY"] = posY;

        // Each array is serialized to its own JSON text and stored as a string value, so the outer
        // object carries nested JSON strings; JSONDeserialization depends on this by reading them
        // back with GetStr and parsing a second time.
        data["connections"] = Json.Serialize(connections);
        data["distances"] = Json.Serialize(distances);
        
        return Json.Serialize(data);
    }

    public void JSONDeserialization(string str)
    {
        var data = new JSONData(str);

        id = data.GetInt("id");
        name = data.GetStr("name");
        posX = data.GetFloat("posX");
        posY = data.GetFloat("posY");

        // The inner parse yields a List<object> of boxed numbers, and Convert.ToInt32 turns each
        // into an int, e.g. "[3,7]" becomes {3, 7}.
        connections = ((List<object>)Json.Deserialize(data.GetStr("connections"))).ConvertAll(x => Convert.ToInt32(x)).ToArray();
        distances = ((List<object>)Json.Deserialize(data.GetStr("distances"))).ConvertAll(x => Convert.ToInt32(x)).ToArray();
    }
}
