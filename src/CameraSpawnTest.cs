/*
 * Each frame, even in edit mode, sets isValid to whether this object's renderer bounds touch the
 * view frustum of Cam or, when Cam is unset, of the main camera.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraSpawnTest : MonoBehaviour {
	
	public Transform TargetObj;
	public Camera Cam;

	public bool isValid = false;

	void Awake () 
	{



			
	}

	void Update () 
	{

		Camera cam = Cam != null ? Cam : Camera.main;
		if (cam == null) return;
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(cam);
		if(GeometryUtility.TestPlanesAABB(planes, GetComponent<Renderer>().bounds)) {
		
			isValid = true;

		} else {

			isValid = false;

		}

	}
	public void OnDrawGizmos()
	{


	}
		
}
