/*
 * Keeps cars from colliding with terrain while this component is enabled. Its trigger volume lets
 * the truck pass through terrain: entering turns off truck–terrain collisions and clears the
 * terrain bit in every wheel's layer mask, and exiting restores both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TerrainPhysicsManipulator : MonoBehaviour
{

	public const int TRUCK_LAYER_ID = 15;
	public const int TERRAIN_LAYER_ID = 9;
	public const int CAR_LAYER_ID = 13;

	public GameObject[] hideOnMeshTerrain;

	public void OnEnable(){
		Physics.IgnoreLayerCollision(CAR_LAYER_ID, TERRAIN_LAYER_ID);
	}

	public void Start(){
		for(var i = 0; i < hideOnMeshTerrain.GetLength(0);i++){
			hideOnMeshTerrain[i].SetActive(true);
		}
	}

	/// <summary>
	/// Because of the ignore-state check, only the first truck collider to enter acts; later ones
	/// find the layers already ignored and return. OnTriggerExit works the same way in reverse.
	/// </summary>
	private void OnTriggerEnter(Collider other){
		if (GameManager.Instance == null || GameManager.Instance.Truck == null || Physics.GetIgnoreLayerCollision(TRUCK_LAYER_ID, TERRAIN_LAYER_ID)
			|| !other.transform.IsChildOf(GameManager.Instance.Truck.transform))
			return;
		Debug.Log("Enter tunnel");
		Physics.IgnoreLayerCollision(TRUCK_LAYER_ID, TERRAIN_LAYER_ID);
		// Kick off all wheels from the terrain mask --> fix wobbling wheels in a tunnel
		var wheels = GameManager.Instance.Truck.GetComponentsInChildren(typeof(Wheel));
		foreach(Wheel wheel in wheels){
			wheel.layerMask = SetBit(wheel.layerMask, TERRAIN_LAYER_ID, false);
		}
	}

	private void OnTriggerExit(Collider other){
		if (GameManager.Instance == null || GameManager.Instance.Truck == null || !Physics.GetIgnoreLayerCollision(TRUCK_LAYER_ID, TERRAIN_LAYER_ID)
			|| !other.transform.IsChildOf(GameManager.Instance.Truck.transform))
			return;
		Debug.Log("Exit tunnel");
		Physics.IgnoreLayerCollision(TRUCK_LAYER_ID, TERRAIN_LAYER_ID, false);
		var wheels = GameManager.Instance.Truck.GetComponentsInChildren(typeof(Wheel));
		foreach(Wheel wheel in wheels){
			wheel.layerMask = SetBit(wheel.layerMask, TERRAIN_LAYER_ID, true);
		}
	}

	private void OnDisable(){
		Physics.IgnoreLayerCollision(CAR_LAYER_ID, TERRAIN_LAYER_ID, false);
	}

	/// <summary>
	/// Returns target with one bit set or cleared; for example, clearing bit 9 in -1 gives -513.
	/// </summary>
	public int SetBit(int target, int index, bool content){
		BitArray bits = new BitArray(new int[]{target});
		bits[index] = content;
		int[] inta = new int[1];
		bits.CopyTo(inta, 0);
		return inta[0];
	}
}
