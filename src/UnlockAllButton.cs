/*
 * Cheat button that works only after the tutorial is complete: it marks every city unlocked and
 * every truck and trailer bought. It then refreshes the map and reruns the city and trailer
 * achievement checks. Before that point it only logs a hint.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnlockAllButton : MonoBehaviour
{
    public tk2dUIItem           myUnlockButton;
    public List<CityData>       cities;

    void Start()
    {
        myUnlockButton.OnClick += OnUnlock;
    }

    void OnUnlock()
    {
        Debug.Log(DataManager.Instance.playerData.tutorialState.ToString());

        if (DataManager.Instance.playerData.tutorialState == PlayerData.TutorialState.COMPLETE)
        {
            Debug.Log("CHEAT: You have unlocked all trailers, trucks and citys");
            // The copy holds the same CityData objects, so setting unlocked changes the shared
            // city data.
            List<CityData> cityDatas = new List<CityData>(DataManager.Instance.cities);

            for (int i = 0; i < cityDatas.Count; i++)
            {
                cityDatas[i].unlocked = true;
            }

            // Needs a MapMenu in the scene; FindObjectOfType returns null otherwise and UpdateMap
            // throws.
            MapMenu map = FindObjectOfType<MapMenu>();
            map.UpdateMap();

            foreach(TruckData truck in DataManager.Instance.trucks)
            {
                truck.bought = true;
            }
            foreach (TrailerData trailer in DataManager.Instance.trailers)
            {
                trailer.bought = true;
            }

            // Run after the flags are set so the checks see the newly unlocked cities and
            // trailers.
            DataManager.Instance.achievements.CheckCity();
            DataManager.Instance.achievements.CheckTrailers();
        }
        else
        {
            Debug.Log("CHEAT: please end your first job and set your headquarter before unlocking all stuff");
        }
    }
}
