/*
 * Destroys this object unless cheats are enabled, and hides it in presentation builds.
 */
using UnityEngine;

public class HideOnRelease : MonoBehaviour
{
	void Awake ()
	{
	}

	void Start ()
	{
		if (!DebugHelper.IsCheatsEnabled) Destroy(gameObject);								// destroy release button
		else if (DebugHelper.IsPresentationBuild) gameObject.SetActive(false);
	}
}
