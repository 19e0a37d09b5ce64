/*
 * Trigger volume that flags the PlayerTruck while it is inside: it sets the U-turn flag and, if
 * configured, the left or right turn flags, or instead has the gameplay screen suppress GPS. The
 * truck's collider is remembered so that disabling or destroying the area clears the flags it set.
 */
using UnityEngine;

public class GPSAntiUTurnArea : MonoBehaviour {
    
    public bool affectLeftTurn;
    public bool affectRightTurn;
    public bool onTriggerStay;
    public bool supressGPSTotaly;

    private Collider truckInside;
    
    void OnTriggerEnter(Collider collider)
    {
        SetInAntiTurnArea(collider, true);
    }
    
    void OnTriggerStay(Collider collider)
    {
        // With onTriggerStay set, the flags are set again on every physics step while the truck
        // remains inside.
        if (onTriggerStay)
        {
            SetInAntiTurnArea(collider, true);
        }
    }

    void OnTriggerExit(Collider collider)
    {
        SetInAntiTurnArea(collider, false);
        if (collider.GetComponent<PlayerTruck>() != null)
        {
            GameManager.Instance.gameplayScreen.CheckGPSConditions(false);
        }
    }
    
    private void SetInAntiTurnArea(Collider collider, bool inAntiTurnArea) {
        PlayerTruck truck = null;

        if (collider != null) {
            truck = collider.GetComponent<PlayerTruck>();
        }

        if (truck != null)
        {
            if (supressGPSTotaly) {

                GameManager.Instance.gameplayScreen.CheckGPSConditions(true);
            } else {

                if (affectLeftTurn) 
                {
                    truck.inAntiLeftTurnArea = inAntiTurnArea;
                }

                if (affectRightTurn) 
                {
                    truck.inAntiRightTurnArea = inAntiTurnArea;
                }

                truck.inAntiUTurnArea = inAntiTurnArea;
                // Only the non-suppressing path records truckInside; with supressGPSTotaly set,
                // OnDisable and OnDestroy pass null and change nothing.
                truckInside = inAntiTurnArea ? collider : null;
            }
        }
    }

    void OnDisable()
    {
        SetInAntiTurnArea(truckInside, false);
    }

    void OnDestroy()
    {
        SetInAntiTurnArea(truckInside, false);
    }
}
