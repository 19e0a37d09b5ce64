/*
 * Prints a frame rate on a tk2d text mesh. The rate is averaged over a window of seconds or frames
 * set by frequency, and the text is colored by how low the rate is. Update runs only the meter.
 * The drag, button-binding and camera-lookup members are public and are not called by Update.
 * FindNearestOrthoCam writes button.viewCamera, so SetButton must have assigned the button first.
 * SetButton also wires the finger events that switch dragging, and HandleDrag reads them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Instantiate this prefab and set your desired frequency value, this will print the current framerate. 
/// It's optimized for low budget memory allocations.
/// </summary>
public class HUDFPSLowBudget : MonoBehaviour
{

	/// <summary>
	/// The tk2d text mesh object that the framerate will be printed on
	/// </summary>
	public tk2dTextMesh txtMesh;

	/// <value>
	/// The unit of the frequency: the framerate is printed either after a number of seconds or after a number of frames.
	/// </value>
	public enum FrequencyType
	{
		Seconds = 0,
		Frames = 1
	}

	public FrequencyType frequencyIsOfType;

	/// <value>
	/// Specifically the frequency amount, 1.0f would be 1 seconds, 2 would be 2 frames, etc.
	/// </value>
	public float frequency = 1.0f;

	public int nbDecimals = 1;

	//HandleDrag
	[HideInInspector]
	public Camera camera;

	[HideInInspector]
	public tk2dButton button;

	[HideInInspector]
	public bool dragging;

	[HideInInspector]
	public int numFrames;

	bool mouseMode;

	private float accTimeDeltas;
	private float lastFPS;
	private float currentFPS;
	private float smoothedFPS;

	/// <summary>
	/// The string builder object that builds the framerate string each update, will be refreshed, not reallocate every update.
	/// </summary>
	private System.Text.StringBuilder stringBuilder;

	void Start ()
	{
	}

	void OnEnable ()
	{
		// The builder is created when the component is enabled, before any Update. It is then
		// reused by clearing it for each print.
		stringBuilder = new System.Text.StringBuilder (12);
	}

	void Update ()
	{
		HandleFPSMeter ();
	}

	public void HandleFPSMeter ()
	{
		// Time comes from CustomTime.Instance.deltaTime, not Unity's Time. Time and frames keep
		// accumulating even when frequency is zero or negative, because the guard below only skips
		// printing.
		accTimeDeltas += CustomTime.Instance.deltaTime;
		numFrames++;

		if (frequency <= 0.0f) {
			return;
		}

		bool printFrameRate = false;
		switch (frequencyIsOfType) {
		case FrequencyType.Seconds:
			printFrameRate = (accTimeDeltas >= frequency);
			break;
		case FrequencyType.Frames:
			printFrameRate = (numFrames >= frequency);
			break;
		default:
			break;
		}

		if (printFrameRate) {
			// This is the window's average. Example: in Seconds mode with frequency 1, 30 frames
			// whose deltas sum to 1.0 give 30, printed as "30.0 fps". The format always uses one
			// decimal, whatever nbDecimals is.
			currentFPS = numFrames / accTimeDeltas;
			smoothedFPS = currentFPS * 0.51f + lastFPS * 0.49f;

			// Remove the last Generated Numbers
			stringBuilder.Remove (0, stringBuilder.Length);

			// Output FPS (Frames Per Second)
			txtMesh.text = stringBuilder.AppendFormat ("{0:f1} fps", currentFPS).ToString ();

			// Below 15 fps the text is red, from 15 up to under 20 it is yellow, and otherwise
			// black.
			if(currentFPS < 15) {
				txtMesh.color = Color.red;
			} else if (currentFPS < 20) {
				txtMesh.color = Color.yellow;
			} else {
				txtMesh.color = Color.black;
			}

			lastFPS = currentFPS;
			// Clearing both accumulators starts a fresh window, so windows never overlap.
			accTimeDeltas = 0;
			numFrames = 0;
		}
	}

	public void HandleDrag ()
	{
		if (!dragging) {
			return;
		}

		Vector3 mousePos;

		// Without mouseMode the first touch is used, and the mouse when no touch is active.
		if (mouseMode || Input.touchCount == 0) {
			mousePos = Input.mousePosition;
		} else {
			mousePos = Input.GetTouch (0).position;
		}

		// Converts the screen point through the found camera. The object keeps its own z so it
		// stays in its plane.
		mousePos = camera.ScreenToWorldPoint (mousePos);
		mousePos.z = transform.position.z;

		transform.position = mousePos;
	}

	public bool SetTxtMesh {
		get {
			if (txtMesh != null) {
				return true;
			}
			// Falls back to a tk2dTextMesh on the same object. If there is none, the whole object
			// is deactivated and false is returned.
			if (GetComponent<tk2dTextMesh> () == null) {
				gameObject.SetActive (false);
				return false;
			}
			txtMesh = GetComponent<tk2dTextMesh> ();
			return true;
		}
	}

	public bool SetButton {
		get {
			if (button != null) {
				return true;
			}
			if (GetComponent<tk2dButton> () == null) {
				gameObject.SetActive (false);
				return false;
			}
			button = GetComponent<tk2dButton> ();
			// Handlers are attached only on the first successful call, because later calls return
			// at the null check.
			button.ButtonDownEvent += OnFingerDown;
			button.ButtonUpEvent += OnFingerUp;
			return true;
		}
	}

	public void OnFingerDown (tk2dButton source)
	{
		dragging = true;
	}

	public void OnFingerUp (tk2dButton source)
	{
		dragging = false;
	}

	public bool FindNearestOrthoCam {
		get {
			if (camera != null) {
				return true;
			}
			List<Camera> cameras = new List<Camera> ();
			UnityEngine.Object[] cachedCameras = FindObjectsOfType (typeof(Camera));

			for (int i = 0; i < cachedCameras.Length; i++) {
				// Only orthographic cameras are candidates. If none exist, camera stays null and
				// the property returns false.
				if (((Camera)cachedCameras [i]).isOrthoGraphic) {
					cameras.Add ((Camera)cachedCameras [i]);
				}
			}

			if (cameras.Count > 0) {
				Camera nearestCam = cameras [0];
				// A linear scan keeps the closest camera found so far. On equal distances, the
				// earlier camera is kept.
				foreach (Camera cam in cameras) {
					float thisCamDist = getDistance3D (nearestCam.transform.position, transform.position);
					float testCamDist = getDistance3D (cam.transform.position, transform.position);

					if (thisCamDist > testCamDist) {
						nearestCam = cam;
					}
				}
				camera = nearestCam;
				button.viewCamera = camera;
			}
			return camera != null;
		}
	}

	private float getDistance3D (Vector3 origin, Vector3 target)
	{
		// This is the Euclidean distance. A magnitude is never negative.
		float dist = Mathf.Abs ((target - origin).magnitude);

		return dist;
	}
} 
