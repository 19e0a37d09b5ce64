/*
 * A touch steering slider. Pressing the knob records that finger and enters Steering, where the
 * knob follows the finger's x each frame within ±sliderButtonMaxOffset. After release, the code
 * waits until that touch ends or is cancelled, then Resetting moves the knob to centre by a fixed
 * step per frame and returns to Idle. The output is the knob offset scaled to -1..1, then squared
 * with its sign kept.
 */
using UnityEngine;

public class SteeringSlider : MonoBehaviour
{
	public tk2dUIItem sliderButton;
	public float sliderButtonMaxOffset = 1;
	public float sliderButtonResetSpeed = 0.1f;
	public Camera guiCamera;
	
	public SteeringSlider.State state{ get; private set; }
	public bool Enabled { get{ return enabled; } set { enabled = value; } }
	
	private float steering;
	public float Steering { 
		get { 
			return steering;
		}
		set {
			steering = value;
			Vector3 temp = sliderButton.transform.localPosition;
			// The setter places the knob linearly and does not apply the squaring.
			temp.x = sliderButtonMaxOffset * value;
			sliderButton.transform.localPosition = temp;
		} 
	}
	
	private bool doCheckForTouchRelease;
	private Touch currentTouch;
	
	void Start() {
		sliderButton.OnDown += OnSliderButtonDown;
		sliderButton.OnUp += OnSliderButtonUp;
		state = State.Idle;
	}
	
	void Update() {
		if (!enabled)
			return;
		
		if (doCheckForTouchRelease)
			CheckForTouchRelease();
		
		if (state == State.Steering)
			UpdateSlider();
		else
		if (state == State.Resetting)
			UpdateSliderReset();
	}
	
	void OnSliderButtonDown() 
	{
		// A press while a release is still pending is ignored.
		if (enabled && !doCheckForTouchRelease) 
		{
			int fingerID = sliderButton.Touch.fingerId;
			// The finger id is kept so later frames follow the same finger when several touches
			// exist.
			foreach (Touch touch in Input.touches) 
			{
				if (fingerID == touch.fingerId) 
				{
					currentTouch = touch;
					break;
				}
			}
			state = State.Steering;
		}
	}

	void OnSliderButtonUp() {
		if (enabled) {
			// The release is checked now, and on each Update until that touch has ended.
			doCheckForTouchRelease = true; 
			CheckForTouchRelease();
		}
	}
	
	void UpdateSlider() 
	{
		Vector3 touchPoint = Vector3.zero;
		bool foundTouch = false;
		for (int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			if (touch.fingerId == currentTouch.fingerId) {
				touchPoint = touch.position.ToVector3_XY();
				foundTouch = true;
			}
		}
		// If the finger is not among this frame's touches, the knob stays where it is.
		if (!foundTouch)
			return;
		
		// The offset is in world units from the slider's own position, measured through the GUI
		// camera.
		float totalOffset = guiCamera.ScreenToWorldPoint(touchPoint).x - transform.position.x;
		Vector3 temp = sliderButton.transform.localPosition;
		temp.x = Mathf.Clamp(totalOffset, -sliderButtonMaxOffset, sliderButtonMaxOffset);
		sliderButton.transform.localPosition = temp;
		steering = temp.x / sliderButtonMaxOffset;
		// A knob at half the maximum gives 0.5, which becomes 0.25; -0.5 becomes -0.25.
		steering *= Mathf.Abs(steering);
	}
	
	void UpdateSliderReset()
	{
		Vector3 temp = sliderButton.transform.localPosition;
		// The step applies once per frame, not scaled by time.
		temp.x = Mathf.MoveTowards(temp.x, 0, sliderButtonResetSpeed);
		sliderButton.transform.localPosition = temp;
		steering = temp.x / sliderButtonMaxOffset;
		steering *= Mathf.Abs(steering);
		if (sliderButton.transform.localPosition.x == 0 && state == State.Resetting)
			state = State.Idle;
		
	}
	
	void CheckForTouchRelease() {
		// The phase defaults to Ended, so a finger missing from Input.touches counts as released.
		TouchPhase phase = TouchPhase.Ended;
		for (int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			if (touch.fingerId == currentTouch.fingerId) {
				phase = touch.phase;
			}
		}
		
		if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) {
			doCheckForTouchRelease = false;
			state = State.Resetting;
		}
	}

	// STEER STATES
	//
	public enum State {
		Idle,
		Steering,
		Resetting,
	}

}
