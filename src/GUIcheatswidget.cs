/*
 * Destroys its own GameObject at start unless this is a debug build.
 */
using UnityEngine;
using System;

public class GUICheatsWidget : MonoBehaviour {
	void Start () {
        if(!Debug.isDebugBuild)
            UnityEngine.Object.DestroyImmediate(gameObject);
	}
}
