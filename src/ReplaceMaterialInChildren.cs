/*
 * At start, gives every MeshRenderer on this object and its children the newMaterial.
 */
using UnityEngine;

public class ReplaceMaterialInChildren : MonoBehaviour {

	public Material newMaterial;
	
	void Start () {
		MeshRenderer[] meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer renderer in meshRenderers)
		{
			renderer.material = newMaterial;
		}
	}
}
