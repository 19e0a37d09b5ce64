/*
 * Counts qualifying colliders inside this trigger and keeps the linked car controller's detection
 * flag and car-ahead reference in step with that count. When two cars each record the other as the
 * car ahead, this car is handed to the AI manager as unused so the pair cannot stay stuck.
 */
using UnityEngine;

/**
 * Detects if there is another car in front
 * if so, this car should slow down accordingly
 */
public class CarDetector : MonoBehaviour {

	public SplineCarAIController carController;

	/// <summary>
	/// With two cars ahead the count is 2; the first exit leaves 1, so the flag stays set until the
	/// second exit.
	/// </summary>
	private int detectedCars = 0;

	void OnTriggerEnter(Collider collider) {
		if (ColliderHasTriggeringLayer(collider)) {
			detectedCars++;
			carController.colliderDetected = true;
			CheckForDetectionDeadLock(collider);
		}
	}

	void OnTriggerExit(Collider collider) {
		if (ColliderHasTriggeringLayer(collider)) {
			detectedCars--;
			if (detectedCars <= 0) {
				carController.colliderDetected = false;
				carController.detectedCar = null;
			}
		}
	}

	private bool ColliderHasTriggeringLayer(Collider collider) {
		int layer = collider.gameObject.layer;
		if (layer == 12 || layer == 13 || layer == 15) { // human, other car or truck
			return true;
		}
		return false;
	}

	float interval = 1f;
	private void CheckForDetectionDeadLock(Collider collider) {
		SplineCarAIController car = GetCarFromCollider(collider);
		if (car) {
			carController.detectedCar = car;
		}

		// find a deadlock situation ( X sees Y, Y sees X ) and free one AI from the lock
		if (carController.detectedCar && carController.detectedCar.detectedCar == carController) {
			AIManager.Inst.MarkAsNotUsed(carController); // if the car is not used for a while, it will respawn later at a better place
		}
	}

	// get's car from collider
	private SplineCarAIController GetCarFromCollider(Collider collider) {
		SplineCarAIController controller = null;
		Transform parent = collider.transform.parent;
		if (parent) {
			controller = parent.GetComponent<SplineCarAIController>();
		}
		return controller;
	}

}
