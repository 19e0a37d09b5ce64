/*
 * Converts a semicolon-separated city table into a file of JSON records, one line per city.
 * ParseData reads every row, builds a CityInfo for each data row with its outgoing connections and
 * distances, then adds any reverse link a city lacks so that links run both ways. Finally it
 * passes one serialized line per city to WriteToFile, which replaces citydata.json in the working
 * directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CityConnectionsParser {

    public CityConnectionsParser () {

    }

    public static void ParseData(string path)
    {
        List<CityInfo> cities = new List<CityInfo>();

        List<string> rows = new List<string>();

        // Read everything from the file
        try
        {
            using (StreamReader sr = new StreamReader(path))
            {
                // Peek returns -1 only at end of stream, so every line, including empty ones, is
                // collected.
                while (sr.Peek() >= 0)
                {
                    rows.Add(sr.ReadLine());
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("The file could not be read: " + e.Message);
            // A read failure only logs, and any existing output file is left as it was.
            return;
        }

        // Skip the header rows
        for (int i = 3; i < rows.Count; i++)
        {
            // Columns are 0 name, 1 and 2 integer coordinates, then one cell per city in row
            // order.
            string[] values = rows[i].Split(';');

            List<int> connections = new List<int>();
            List<int> distances = new List<int>();

            // Start at value 3 (value 0, 1 and 2 are city names and coordinates)
            for (int j = 3; j < values.Length; j++)
            {
                // Empty, "x" and "0" cells mean no link; for example, cell 5 holding 120 becomes a
                // link to city id 2 with distance 120.
                if (values[j] != string.Empty && values[j] != "x" && values[j] != "0")
                {
                    connections.Add(j - 3);
                    distances.Add(Convert.ToInt32(values[j]));
                }
            }

            // The id is the row position after the three header rows, which matches the column
            // offset used for connections.
            CityInfo city = new CityInfo(i - 3, values[0], Convert.ToInt32(values[1]), Convert.ToInt32(values[2]), connections.ToArray(), distances.ToArray());
            cities.Add(city);
        }


        for (int i = 0; i < cities.Count; i++)
        {
            CityInfo city = cities[i];

            List<int> connections = new List<int>(city.connections);
            List<int> distances = new List<int>(city.distances);

            foreach (CityInfo item in cities)
            {
                if (city.Equals(item))
                {
                    continue;
                }

                // Copies the other city's distance when it lists this city but this city does not
                // list it back; for example, if row 0 lists city 1 at 50 and row 1 leaves column 0
                // empty, city 1 gains a link to 0 at 50.
                int index = System.Array.IndexOf(item.connections, city.id);

                if (index != -1 && System.Array.IndexOf(city.connections, item.id) == -1)
                {
                    connections.Add(item.id);
                    distances.Add(item.distances[index]);
                }
            }

            city.connections = connections.ToArray();
            city.distances = distances.ToArray();
            
            cities[i] = city;
        }

        List<string> jsonCities = new List<string>();

        foreach (CityInfo city in cities)
        {
            jsonCities.Add(city.JSONSerialization());
        }

        WriteToFile("." + Path.DirectorySeparatorChar + "citydata.json", jsonCities);
    }

    public static void WriteToFile(string path, List<string> datas)
    {
        // Write every entry to the file
        try
        {
            // Delete existing file
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            // Create a new file     
            using (StreamWriter sw = new StreamWriter(path))
            {
                foreach (string line in datas)
                {
                    sw.WriteLine(line);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("The file could not be written: " + e.Message);
        }
    }
}
