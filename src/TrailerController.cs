/*
 * Couples a truck to an AttachableTrailer through a CharacterJoint created at connection time, and
 * raises OnAttachTrailer or OnDetachTrailer after each change. A trailer that was just detached is
 * remembered in detachedTrailer until its hitch is at least minDetachDistance from the connection
 * point.
 */
using UnityEngine;

public class TrailerController : MonoBehaviour 
{
	/*************************************************
	 * Variables
	 */
	public delegate void TrailerControllerEvent(AttachableTrailer trailer);

	public TrailerControllerEvent OnAttachTrailer,
								  OnDetachTrailer;

	public Transform connectionPoint;

	public AttachableTrailer attachedTrailer;
	private AttachableTrailer detachedTrailer;

	private CharacterJoint joint;

	public float maxConnectionDistance = 0.7f, maxConnectionAngle = 80.0f, minDetachDistance = 3.0f;

	/*************************************************
	 * Unity Functions
	 */
	void Update () 
	{
		if(detachedTrailer != null && Vector3.Distance(connectionPoint.position, detachedTrailer.hitch.position) >= minDetachDistance)
		{
			detachedTrailer = null;		
		}
		
		
	}
	
	/*************************************************
	 * Public Functions
	 */
	public bool trailerAttached
	{
		get
		{
			return (attachedTrailer != null) ? true : false;
		}
	}
	
	
	

	public bool AttachTrailer(AttachableTrailer trailer, bool ignoreAngle = false, bool wasAttachedBefore = false)
	{
		// The angle check can be skipped, but the trailer is snapped onto the connection point in
		// both cases.
		if(!ignoreAngle && !canAttach(trailer.hitch))
		{
			return false;
		}

		trailer.Attach(this, wasAttachedBefore);

		Vector3 prevTrailerRotation = trailer.transform.rotation.eulerAngles;
		Vector3 prevTruckRotation = transform.rotation.eulerAngles;
		
		// Both bodies keep only their yaw while the joint is built, and their full rotations are
		// restored below.
		trailer.transform.rotation = Quaternion.Euler(0, prevTrailerRotation.y, 0);

		
		transform.rotation = Quaternion.Euler(0, prevTruckRotation.y, 0);

		// Any earlier CharacterJoint on the truck is destroyed before a fresh one is added.
		joint = gameObject.GetComponent<CharacterJoint>();
		if(joint != null)
			Destroy(joint);

		joint = gameObject.AddComponent<CharacterJoint>();


		joint.autoConfigureConnectedAnchor = false;
		joint.connectedBody = trailer.rigidbody;
		joint.anchor = connectionPoint.localPosition;
		joint.connectedAnchor = Vector3.zero;
		
		// Twist is kept within -5 to 5 degrees and swing1 within 110 degrees.
		SoftJointLimit lowTwist = joint.lowTwistLimit;
		lowTwist.limit = -5;
		joint.lowTwistLimit = lowTwist;

		SoftJointLimit highTwist = joint.highTwistLimit;
		highTwist.limit = 5;
		joint.highTwistLimit = highTwist;
		
		SoftJointLimit swing1 = joint.swing1Limit;
		swing1.limit = 110;
		joint.swing1Limit = swing1;
		
		joint.breakForce = 25000000;
		joint.breakTorque = 250000000;
		joint.autoConfigureConnectedAnchor = true;

		attachedTrailer = trailer;

		trailer.transform.rotation = Quaternion.Euler(prevTrailerRotation.x, prevTrailerRotation.y, prevTrailerRotation.z);
		transform.rotation = Quaternion.Euler(prevTruckRotation.x, prevTruckRotation.y, prevTruckRotation.z);

		if(OnAttachTrailer != null)
			OnAttachTrailer(attachedTrailer);


		return true;
	}


	public void DetachTrailer()
	{
		// attachedTrailer must be set when this runs. It is moved to detachedTrailer and then
		// passed to OnDetachTrailer.
		if(joint != null)
			joint.connectedBody = null;

		Destroy(joint);

		attachedTrailer.Detach();

		detachedTrailer = attachedTrailer;
		attachedTrailer = null;

		if(OnDetachTrailer != null)
			OnDetachTrailer(detachedTrailer);
	}

	public bool canAttach(Transform hitch)
	{

		// Vector3.Angle returns 0 to 180, so with the default limit of 80 a hitch that faces 90
		// degrees away from the connection point is refused.
		float angle = Vector3.Angle(hitch.transform.forward, connectionPoint.forward);

		if(Mathf.Abs(angle) < maxConnectionAngle)
		{
			return true;
		}
		return false;
	}
}
