/*
 * Removes its own GameObject as soon as the scene runs, so it exists only while editing.
 */
using UnityEngine;

public class HideOnRun : MonoBehaviour {
	
	// Use this for initialization
	void Awake()
	{
		Destroy(this.gameObject);
	}
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
