// Stands in for the car-physics package's CarCameras: the follow-camera settings as data.
using UnityEngine;

public class CarCameras : MonoBehaviour {
	public enum Cameras { SmoothLookAt, MouseOrbit, FixedTo, Map }

	public Cameras mycamera;
	public Transform target;
	public Transform mtarget;
	public Transform myTransform;
	public float x, y, distance, distanceMin, distanceMax, height, heightDamping, rotationDamping, pitchAngle, yawAngle;
	public bool dampFixedCamera, mouseOrbitFixedCamera, driverView;

	void Awake() {
		myTransform = transform;
	}

	// Takes the current target as the car the cameras belong to.
	public void Init() {
		myTransform = transform;
		mtarget = target;
	}
}
