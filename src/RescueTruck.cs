/*
 * Raises the rescue-truck notification each frame the truck sits below truckHellHeight while no
 * menu popup is open.
 */
using UnityEngine;

public class RescueTruck : MonoBehaviour
{

    private Transform truckTransform;
    public float truckHellHeight = -1f;
	
	void Start ()
    {
        truckTransform = transform;
	}

    void Update()
    {
        if (truckTransform.position.y < truckHellHeight && !NotificationsDrivingmode.menuManager.isPopupOpen)
        {
            NotificationsDrivingmode.RescueTruckNotification();
        }
    }
}
