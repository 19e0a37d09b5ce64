/*
 * Animates four NPC car wheels each physics step. Every wheel spins about its local X axis in
 * proportion to the AI controller's speed, and the parents of wheels 0 and 1 turn left or right by
 * how far the car turns toward the controller's target this step. Awake sets the factors and calls
 * Init, which only switches the work on when exactly four wheels and a controller are assigned.
 */
using UnityEngine;


public class NPCWheelRotation : MonoBehaviour
{
	public SplineCarAIController aiController;
	public GameObject[] wheels;

	private Transform[] wheelSuspensions;
	private Transform my;
	private MeshRenderer lodHandle;
	private bool valid;
	private bool ontoLeft;
	/// <summary>
	/// Local Y angle of each wheel taken in Init; steering offsets are added to or subtracted from
	/// these.
	/// </summary>
	private float[] initVector;
	private float steeringFactor;
	private float drivingFactor;
	private int newDirection;
	private int oldDirection;

	void Awake()
	{
		my           = transform;
		valid        = false;        // validate flag
		
		ontoLeft     = false;
		initVector   = null; // vecter array(all of 4 wheels)
		steeringFactor     = 23.0f;
		drivingFactor = 46.0f;
		newDirection = 0;
		oldDirection = 0;

		Init();
	}
	
	void Init()
	{
		if (wheels.Length == 4)
		{
			wheelSuspensions = new Transform[4];
			initVector        = new float[4];

			for (int i=0; i < 4; i++) {
				// Steering turns the wheel's parent and driving spins the wheel itself, so the two
				// rotations don't overwrite each other.
				wheelSuspensions[i] = wheels[i].transform.parent.transform;
				initVector[i]       = wheels[i].transform.localEulerAngles.y;
			}
			lodHandle = wheels[0].GetComponent<MeshRenderer>();
			
			if (aiController != null) {
				valid = true;       // validate flag on
			}
		}
	}
	
	void FixedUpdate()
	{
		// Skipped while the first wheel's renderer is disabled or the car has crashed.
		if (valid && lodHandle.enabled && (aiController.driveState != SplineCarAIController.EnumDriveState.Crashed ) )
		{
			GetSteeringDirection ();
			SteeringRotation();
			DrivingRotation();
		}
	}

	void DrivingRotation()
	{
		for (int i=0; i < 4; i++) {
			wheels[i].transform.Rotate(Vector3.right * (aiController.CurrentSpeed * drivingFactor) * Time.deltaTime);
		}
	}

	void GetSteeringDirection()
	{
		newDirection = (int)transform.localEulerAngles.y;
		// DeltaAngle gives the shortest signed turn: old 359, new 2 gives +3, so wrap-around is
		// not read as a left turn. A zero delta keeps the previous side.
		float delta = Mathf.DeltaAngle(oldDirection, newDirection);
		
		if (delta > 0 ){
			ontoLeft = false;
			oldDirection = newDirection;
		}
		if (delta < 0 ){
			ontoLeft = true;
			oldDirection = newDirection;
		}
	}
	
	void SteeringRotation()
	{
		Quaternion newRot = Quaternion.Slerp(transform.rotation, aiController.targetRot, aiController.SpeedRot * Time.deltaTime );
		// rotFactor is the angle of this frame's slerp step, scaled by 23: a 0.5 degree step turns
		// both front suspensions 11.5 degrees off their starting yaw.
		float rotFactor = Quaternion.Angle( newRot, transform.rotation );
		
		if (ontoLeft){
			wheelSuspensions[0].transform.localEulerAngles = new Vector3(0, initVector[0] - rotFactor * steeringFactor, 0);
			wheelSuspensions[1].transform.localEulerAngles = new Vector3(0, initVector[1] - rotFactor * steeringFactor, 0);
		}
		else{
			wheelSuspensions[0].transform.localEulerAngles = new Vector3(0, initVector[0] + rotFactor * steeringFactor, 0);
			wheelSuspensions[1].transform.localEulerAngles = new Vector3(0, initVector[1] + rotFactor * steeringFactor, 0);
		}	
	}
}
