// Stands in for the car-physics package's Drivetrain: gear and speeds as data (gear 0 reverse, 1 neutral).
// The speeds are what the physics would give (m/s); callers and tests set them.
using UnityEngine;

public class Drivetrain : MonoBehaviour {
	public int gear = 1;
	public float velo;
	public float veloRel;
	public float wheelTireVelo;
	public float powerMultiplier = 1f;

	// True when the car's position is no longer a finite number.
	public bool IsPositionFucked() {
		Vector3 p = transform.position;
		return !(float.IsFinite(p.x) && float.IsFinite(p.y) && float.IsFinite(p.z));
	}
}
