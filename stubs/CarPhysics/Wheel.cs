// Stands in for the car-physics package's Wheel: only the layers its ground check hits.
using UnityEngine;

public class Wheel : MonoBehaviour {
	public int layerMask = ~0;
}
