// Stands in for the car-physics package's CarDynamics: remembers which input controller drives the car.
using System;
using UnityEngine;

public class CarDynamics : MonoBehaviour {
	public enum Controller { axis, mouse, mobile, external }

	public Controller controller;

	public void SetController(string name) {
		controller = (Controller)Enum.Parse(typeof(Controller), name);
	}
}
