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

		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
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
