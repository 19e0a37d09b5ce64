/*
 * Forwards each entering collider to the parent CrossingTrigger, which frees the lane the car
 * left.
 */
using UnityEngine;

[RequireComponent (typeof (BoxCollider))]
public class CrossingExitTrigger : MonoBehaviour {

	private CrossingTrigger owningTrigger;

	void Awake(){
		owningTrigger = transform.parent.GetComponent<CrossingTrigger>();
	}

	void OnTriggerEnter(Collider collider){
			owningTrigger.OnCrossingExit(collider);
	}
}
