/*
 * Debug on-screen menu with one button per truck in DataManager.Instance.trucks; pressing one
 * destroys GameManager.Instance.Truck and spawns a new truck through TruckSpawner, passing that
 * truck's position in the list.
 */
using UnityEngine;

public class TruckSelectorTest : MonoBehaviour
{
    public TruckSpawner truckSpawner;

    void Awake()
    {
        truckSpawner = GetComponent<TruckSpawner>();
    }

    void OnGUI()
    {
        // Buttons sit in a top-left area a third of the screen wide and half of it high.
        GUILayout.BeginArea(new Rect(10, 10, Screen.width / 3, Screen.height / 2));
        int i = 0;
        foreach(TruckData td in DataManager.Instance.trucks)
        {
            if(GUILayout.Button(td.name + " -> " + td.prefabName))
            {
                DestroyImmediate(GameManager.Instance.Truck);
                truckSpawner.SpawnNewTruck(i);
            }

            i++;
        }
        GUILayout.EndArea();
    }
}
