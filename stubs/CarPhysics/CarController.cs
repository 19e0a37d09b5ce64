// Stands in for the car-physics package's CarController: the base of the project's input controllers.
// Each physics step (FixedUpdate) it polls GetInput and keeps the values in public fields.
using UnityEngine;

public abstract class CarController : MonoBehaviour {
	protected Drivetrain drivetrain;
	protected CarDynamics cardynamics;

	public float throttle, brake, steering, handbrake, clutch;
	public bool startEngine;
	public int targetGear;

	protected virtual void Start() {
		drivetrain = GetComponent<Drivetrain>();
		cardynamics = GetComponent<CarDynamics>();
	}

	protected virtual void Update() { }

	protected virtual void FixedUpdate() {
		GetInput(out throttle, out brake, out steering, out handbrake, out clutch, out startEngine, out targetGear);
	}

	protected abstract void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput, out int targetGear);
}
