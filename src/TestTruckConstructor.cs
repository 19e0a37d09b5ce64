/*
 * Couples a trailer to a truck with a CharacterJoint on the truck. The joint's two anchors are the
 * local positions of each object's "tow_ConnectionPoint" child. Detaching destroys the joint and,
 * if a trailer is given, hides it.
 */
using UnityEngine;

public class TestTruckConstructor : MonoBehaviour 
{
	private static void AttachTrailer(GameObject truck, GameObject trailer) 
	{
		// An existing joint is reused, so its anchor is set only when the joint is first created.
		if (truck.GetComponent<CharacterJoint>() == null ) 
		{
			truck.AddComponent<CharacterJoint> ();
			truck.GetComponent<CharacterJoint> ().anchor = truck.transform.FindChild ("tow_ConnectionPoint").transform.localPosition;
		}
		truck.GetComponent<CharacterJoint> ().connectedBody = trailer.rigidbody;
		truck.GetComponent<CharacterJoint> ().connectedAnchor = trailer.transform.FindChild ("tow_ConnectionPoint").transform.localPosition;
	}

	private static void DetachTrailer(GameObject truck, GameObject trailer = null) 
	{
		if (truck.GetComponent<CharacterJoint>() != null ) 
		{
			Destroy(truck.GetComponent<CharacterJoint> ());
		}
		if (trailer) 
		{
			trailer.SetActive(false);
		}
	}
}
