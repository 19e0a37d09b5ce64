/*
 * Inspector-driven spawner: ticking spawnTruck makes the next Update instantiate truckPrefab at
 * this object's position with no rotation, then points the main camera's CarCameras and
 * CameraController at the new truck.
 */
using UnityEngine;

public class TruckTestController : MonoBehaviour
{
    public GameObject truckPrefab;
    public GameObject trailerPrefab;
    public bool spawnTruck;

    void Start()
    {

    }

    void Update()
    {
        if (spawnTruck)
        {
            spawnTruck = false;

            InstantiateTruck();
        }
    }

    void InstantiateTruck()
    {
        Vector3 instantiatePossition = transform.position;
        Quaternion instantiateRotation = Quaternion.identity;

        GameObject tmpGameObject = (GameObject)Instantiate(truckPrefab, instantiatePossition, instantiateRotation);
     
        // Needs both CarCameras and CameraController on the main camera; the target is set before
        // Init runs.
        CarCameras tmpCarCameras = Camera.main.GetComponent<CarCameras>();
        tmpCarCameras.target = tmpGameObject.transform;
        tmpCarCameras.Init();

        CameraController tmpCameraController = Camera.main.GetComponent<CameraController>();
        tmpCameraController.Init(tmpGameObject);
    }

}
