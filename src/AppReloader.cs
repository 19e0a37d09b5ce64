/*
 * Destroys every loaded object except its own, forces garbage collection, then restarts from scene
 * AppStart.
 */
using UnityEngine;

public class AppReloader : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		GameObject[] objs = GameObject.FindObjectsOfType<GameObject>();

		for(int i = 0; i < objs.Length; i++)
		{
			if(objs[i] != gameObject)
			{
				DestroyImmediate(objs[i]);
			}
		}
		
		System.GC.Collect();
		Application.LoadLevel("AppStart");
	}
}
