/*
 * A steering slider driven by external OnFingerDown and OnFingerUp calls. While dragging, the
 * knob's world x follows the mouse or the first touch, clamped between the left and right bound
 * transforms. Otherwise it eases back to local zero. Each frame Steering takes the knob's raw
 * local x, so its range depends on where the bounds sit. FindNearestOrthoCam can set the camera
 * used for the conversion.
 */
using UnityEngine;
using System.Collections.Generic;

public class SteeringSlider2 : MonoBehaviour {
	//GUI
	public Camera cam;

	//--------------
	private bool dragging;
	private bool mouseMode;

	//--------------

	private float steering;
	public float Steering {
		get{
			return steering;
		}
		set{
			steering = value;
		}
	}

	//---------------
	private Touch steerTouch;
	private Touch emptyTouch;
	public float steerDisplayTest;
	public SteerState steerState { get; private set; }
	public enum SteerState { 
		IDLE,
		STEERING,
		RESETTING,
	}

	void Start () 
	{
	
	}
	
	void Update () 
	{
		if(dragging){
			SetSliderPos();
		}else{
			ReturnSliderPos();
		}

		UpdateSteering();
	}

	void SetSliderPos(){
		Vector3 currentPos = sliderButton.transform.position;

		int touchCount = Input.touchCount;
		Vector3 curVec;
		// The mouse is used when there are no touches.
		if(mouseMode || touchCount == 0){
			curVec = Input.mousePosition;
		}else {
			// This always reads touch 0, not the finger that started the drag.
			curVec = Input.GetTouch(0).position;
		}
		float xPos = cam.ScreenToWorldPoint (curVec).x;

		Vector3 nPos = new Vector3 (xPos, currentPos.y, currentPos.z);

		// The knob follows only strictly inside the bounds. Otherwise it snaps to the bound
		// transform's full position.
		if(xPos > _leftBound.position.x && xPos < _rightBound.position.x){
			sliderButton.transform.position = nPos;
		}else {
			if(xPos >= _rightBound.position.x){
				sliderButton.transform.position = _rightBound.transform.position;
			}else if(xPos <= _leftBound.position.x){
				sliderButton.transform.position = _leftBound.transform.position;
			}
		}
	}

	void UpdateSteering(){
		// Steering is not normalised.
		steering = sliderButton.transform.localPosition.x;
		steerDisplayTest = steering;
	}

	void ReturnSliderPos(){
		// Lerp covers a share of the remaining distance each frame. At speed 2 and 60 fps that is
		// about 3.3%, so the knob nears zero without landing exactly on it.
		sliderButton.transform.localPosition = Vector3.Lerp(sliderButton.transform.localPosition, Vector3.zero, sliderSpeed * Time.deltaTime);
	}

	public void OnFingerDown(){
		dragging = true;
		steerState = SteerState.STEERING;
	}

	public void OnFingerUp(){
		dragging = false;
		steerState = SteerState.RESETTING;
	}

	public GameObject sliderButton;
	public Transform _leftBound;
	public Transform _rightBound;
	public float sliderSpeed = 2f;
	//-------------MATH----------
	float getDistance1D(float origin, float target)
	{
		return Mathf.Abs(target - origin);
	}

	float getDistance3D(Vector3 origin, Vector3 target)
	{
		return Mathf.Abs((target - origin).magnitude);
	}

	public void FindNearestOrthoCam(){
		List<Camera> cameras = new List<Camera> ();
		Object[] objs = FindObjectsOfType (typeof(Camera));
		//loop
		foreach(Object obj in objs){
			if(((Camera)obj).isOrthoGraphic){
				cameras.Add((Camera)obj);
			}
		}
		// If no orthographic camera exists, cam is left unchanged.
		if(cameras.Count > 0)
		{
			Camera act = cameras[0];
			foreach(Camera curCam in cameras)
			{
				// The strict comparison keeps the earlier camera on a tie.
				if(getDistance3D(act.transform.position,transform.position) 
				   > getDistance3D(curCam.transform.position,transform.position)){
					act = curCam;
				}
			}
			cam = act;
		}
	}
}
