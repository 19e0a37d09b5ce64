/*
 * When an object on layer 15 leaves this box trigger, every child CrossingTrigger still holding a
 * truck releases it.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TruckNearDetector : MonoBehaviour
{
	private CrossingTrigger[] crossingTriggers;

	void Awake()
	{
		// Only children present at Awake are collected.
		crossingTriggers = GetComponentsInChildren<CrossingTrigger>();
	}

	void OnTriggerExit(Collider collider)
	{
		if (collider.gameObject.layer == 15)
		{
			foreach (CrossingTrigger trigger in crossingTriggers)
			{
				if (trigger.IsTruckRegistered())
					trigger.ReleaseTruck();
			}
		}
	}
}
