/*
 * Relays stop-line enter and stay events to the parent CrossingTrigger, which holds cars there and
 * decides when they cross. On start, if any collider within the check radius has a TrafficLight in
 * its children, the grandparent object holding the crossing triggers is destroyed.
 */
using UnityEngine;

[RequireComponent (typeof (BoxCollider))]
public class CrossingStopLineTrigger : MonoBehaviour {

	private CrossingTrigger owningTrigger;

	void Awake(){
		owningTrigger = transform.parent.GetComponent<CrossingTrigger>();
	}

	void Start() {
		CheckForTrafficLights();
	}

	void OnTriggerEnter(Collider collider){
			owningTrigger.OnStopLineTriggerEnter(collider);
	}

	void OnTriggerStay(Collider collider){
			owningTrigger.OnStopLineTriggerStay(collider);
	}

	float trafficLightCheckRadius = 15f;

	private void CheckForTrafficLights() {
		bool hasTrafficLight = false;

		Collider[] colliders = Physics.OverlapSphere(transform.position, trafficLightCheckRadius);
		foreach (Collider collider in colliders) {
			if (collider.GetComponentInChildren<TrafficLight>() != null) {
				hasTrafficLight = true;
			}
		}

		if (hasTrafficLight) {
			Destroy(transform.parent.parent.gameObject); // Removing crossing triggers if crossing has a traffic light
		}
	}
}
