/*
 * Keeps a trailer either free or hitched to a truck, and snaps it onto the truck's connection
 * point when it is attached. Start and Attach set the support collider and the two pillar meshes
 * to match isAttached, and Detach turns the support collider back on and clears the flag. The
 * trailer registers with GameManager on Start and unregisters when destroyed. While it is free,
 * its rigidbody becomes kinematic one second after the object is enabled.
 */
using System.Collections;

using UnityEngine;

public class AttachableTrailer : MonoBehaviour 
{
	/*************************************************
	 * Variables
	 */
	public delegate void TrailerEvent(AttachableTrailer trailer);

	public TrailerEvent OnCanAttachTrailer;
	public TrailerEvent OnCanNotAttachTrailer;

	public Transform hitch;
	public Transform rotationAxis;

	public Collider supportCollider, cargoCollider;

	public MeshRenderer pillarDownMesh, pillarUpMesh;

	[HideInInspector]
	public bool isAttached;

	[HideInInspector]
	public JobData jobData;

	[HideInInspector]
	public bool canAttach = true;

	private float disablePhysicsAfterTime = 1.0f;

	/*************************************************
	 * Unity Functions
	 */
	void Start () 
	{
		supportCollider.enabled = isAttached ? false : true;
		// to change the support mesh if there is one attached
		if(pillarUpMesh && pillarDownMesh)
		{
			pillarDownMesh.enabled = isAttached ? false : true;
			pillarUpMesh.enabled = isAttached ? true : false;
		}

		GameManager.Instance.RegisterTrailer(this);
	}

	void OnDestroy()
	{
		
		if(GameManager.instanceAlive)
		GameManager.Instance.UnRegisterTrailer(this);
	}
	


	void OnEnable()
	{
		// The attached test runs again after the wait, so a trailer hitched within that second
		// keeps its physics.
		if( !isAttached)
			StartCoroutine(DisablePhysicsTimed(disablePhysicsAfterTime));
		   
	}
	
	/*************************************************
	 * Public Functions
	 */

	public void Attach(TrailerController truck, bool wasAttachedBefore = false)
	{
		// A trailer that was attached before stays kinematic here, and the truck spawner turns its
		// physics on later.
		if(!wasAttachedBefore)
			rigidbody.isKinematic = false;

		transform.parent = truck.transform.parent;
		Vector3 hitchWorldPosition = truck.connectionPoint.transform.position;
		// Moving the target down to the pivot's height makes LookAt turn the trailer about the
		// vertical axis only.
		hitchWorldPosition.y = rotationAxis.position.y;
		rotationAxis.LookAt(hitchWorldPosition, Vector3.up);
		transform.rotation = rotationAxis.rotation;
		rotationAxis.rotation = default(Quaternion);

		// Shifting the root by the hitch-to-connection offset puts the hitch exactly on the
		// truck's connection point.
		Vector3 diff = hitch.position - truck.connectionPoint.position;
		transform.position -= diff;

		supportCollider.enabled = false;


		if(pillarDownMesh && pillarUpMesh)
		{
			pillarDownMesh.enabled = false;
			pillarUpMesh.enabled = true;
		}

		isAttached = true;
	}

	public Vector3 GetTrailerOffset(TrailerController _truck)
	{

		return hitch.position - _truck.connectionPoint.position ;
	}

	public void Detach()
	{
		supportCollider.enabled = true;
		isAttached = false;
	}

	public void CanAttach()
	{
		OnCanAttachTrailer(this);
	}

	public void CanNotAttach()
	{
		OnCanNotAttachTrailer(this);
	}


	/*************************************************
	 * Private Functions
	 */

	private IEnumerator DisablePhysicsTimed(float time)
	{
		yield return new WaitForSeconds(time);
		if( !isAttached )
			rigidbody.isKinematic = true;
	} 
}
