/*
 * Drives the orbit camera from the keyboard by feeding a CameraController fake drag and pinch
 * events, which are built around the screen centre. Key releases toggle coroutines that send these
 * events every frame for rotation or zoom. A third key sets the camera's distance and angles to
 * stored values, and holding a fourth key copies the current values into that store. Keys are read
 * only while the controller is in orbit mode.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// This script automates rotating and zooming the orbit camera from the keyboard.
/// </summary>
public class CameraOrbitAnimation : MonoBehaviour
{
    /// <summary>
    /// Per-frame drag direction before it is scaled by rotationSpeed; inspector edits reach
    /// dragInfo only through OnValidate.
    /// </summary>
    public Vector2 direction;
    [Range(0.0f, 720.0f)]
    public float jumpToRotationX;
    public CameraController cameraController;
    public KeyCode AutoRotationKey = KeyCode.R;
    [Range(0.0f, 10.0f)]
    public float rotationSpeed = 1.0f;
    public KeyCode jumpToPositionAndRotationKey = KeyCode.Space;
    /// <summary> Press and hold to record the current positon and rotation of the camera. </summary>
    public KeyCode recordJumpPositionAndRotation = KeyCode.LeftShift;
    [Range(5.0f, 80.0f)]
    public float jumpToRotationY = 45;
    [Range(4.0f, 24.0f)]
    public float jumpToDistance = 10;
    public KeyCode zoomInKey = KeyCode.W;
    public KeyCode zoomOutKey = KeyCode.S;
    [Range(0.0f, 10.0f)]
    public float zoomSpeed = 1.0f;

    /// <summary>
    /// Screen centre, set in Start and used as the point of the fake drag.
    /// </summary>
    private Vector2 dragPosition;
    private DragInfo dragInfo;
    /// <summary>
    /// Cached pinch events with opposite signs of zoomSpeed: zooming in uses the negative value,
    /// zooming out the positive one.
    /// </summary>
    private PinchInfo zoomInPinch;
    private PinchInfo zoomOutPinch;
    private Vector2 pinchPos1;
    private Vector2 pinchPos2;
    /// <summary>
    /// These flags keep the coroutines looping; once a flag is cleared, its coroutine ends the next
    /// time it resumes.
    /// </summary>
    private bool isRotating;
    private bool isZooming;
    
    private void Start()
    {
        // On a 1920x1080 screen the drag sits at (960, 540) and the two pinch points are 20 pixels
        // apart at (950, 540) and (970, 540).
        dragPosition = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        dragInfo = new DragInfo(dragPosition, direction * rotationSpeed, 1);
        pinchPos1 = new Vector2(Screen.width * 0.5f - 10, Screen.height * 0.5f);
        pinchPos2 = new Vector2(Screen.width * 0.5f + 10, Screen.height * 0.5f);
        zoomInPinch = new PinchInfo(-1 * zoomSpeed, pinchPos1, pinchPos2);
        zoomOutPinch = new PinchInfo(1 * zoomSpeed, pinchPos1, pinchPos2);
    }

    private void OnValidate()
    {
        // Rebuilds the cached events so that inspector edits to direction, rotationSpeed or
        // zoomSpeed apply during play.
        dragInfo = new DragInfo(dragPosition, direction * rotationSpeed, 1);
        zoomInPinch = new PinchInfo(-1 * zoomSpeed, pinchPos1, pinchPos2);
        zoomOutPinch = new PinchInfo(1 * zoomSpeed, pinchPos1, pinchPos2);
    }

    private void Update()
    {
        if (cameraController.currentCameraType == CameraController.CameraType.ORBIT)
        {
            if (Input.GetKeyUp(AutoRotationKey))
            {
                HandleAutoRotation();
            }
            if (Input.GetKeyUp(zoomInKey))
            {
                ZoomIn();
            }
            if (Input.GetKeyUp(zoomOutKey))
            {
                ZoomOut();
            }
            // Because of the else, the record key is ignored on the frame the jump key is
            // released.
            if (Input.GetKeyUp(jumpToPositionAndRotationKey))
            {
                JumpToPositionAndRotation();
            }
            else if (Input.GetKey(recordJumpPositionAndRotation))
            {
                RecordPositionAndRotation();
            }
        }        
    }

	private void HandleAutoRotation()
	{
        // Checking the flag keeps a second coroutine from starting, so one release starts rotation
        // and the next one stops it.
        if (!isRotating)
        {
            StartCoroutine(AutoRotate());
        }
        else
        {
            StopAutoRotating();
        }
	}

    public IEnumerator AutoRotate()
    {
        isRotating = true;
        while (isRotating)
        {
            cameraController.OnDragging(dragInfo);
            yield return null;
        }
    }

    public void StopAutoRotating()
    {
        isRotating = false;
        // Sends one drag end with the same event once the flag is cleared; the coroutine stops at
        // its next resume.
        cameraController.OnDragEnd(dragInfo);
    }

    private void ZoomIn()
    {
        HandleZooming(true);
    }

    private void ZoomOut()
    {
        HandleZooming(false);
    }

	private void HandleZooming(bool zoomIn)
	{
		// Both directions share one flag, so releasing either zoom key while a zoom runs stops it
		// instead of reversing it.
		if (isZooming)
		{
			isZooming = false;
		}
		else
		{
			StartCoroutine(AutoZoom(zoomIn));
		}
	}

	private IEnumerator AutoZoom(bool zoomingIn)
    {
        isZooming = true;
        while (isZooming)
        {
            if (zoomingIn)
            {
                cameraController.OnPinch(zoomInPinch);
            }
            else
            {
                cameraController.OnPinch(zoomOutPinch);
            }
            yield return null;
        }
    }

    private void JumpToPositionAndRotation() 
    {
        // Writes the stored values straight into the controller's carCameras fields, so the jump
        // takes one frame.
        cameraController.carCameras.distance = jumpToDistance;
        cameraController.carCameras.x = jumpToRotationX;
        cameraController.carCameras.y = jumpToRotationY;
    }

    private void RecordPositionAndRotation() 
    {
        // Runs on every frame the key is held, so the values from the last frame before release
        // are kept.
        jumpToDistance = cameraController.carCameras.distance;
        jumpToRotationX = cameraController.carCameras.x;
        jumpToRotationY = cameraController.carCameras.y;
    }
}
