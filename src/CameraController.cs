/*
 * Drives a Unity camera around a truck by switching a CarCameras component between cockpit,
 * mirror, external chase and orbit views. Init must be given the truck before Update does
 * anything. Init finds the look-at marker, the mirror camera transforms and the cockpit and
 * exterior models, then restores the saved view. SwitchCamera is where every view is configured:
 * it sets up CarCameras, stores the view in player data and calls UpdateModelAndInterface to swap
 * models, clip plane, culling and look buttons. Each frame, Update handles cockpit look buttons or
 * external rear-view logic, and Gesture drag and pinch events change the CarCameras angles and
 * distance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gesture must be on the same object because OnEnable subscribes to its static drag and pinch
/// events.
/// </summary>
[RequireComponent(typeof(Gesture))]
public class CameraController : MonoBehaviour {

    /// <summary>
    /// Turns drag pixels into angle units; a 50 px horizontal drag adds 10 to carCameras.x in every
    /// drag mode.
    /// </summary>
    private const float orbitFactor = 0.2f;
    /// <summary>
    /// Added to the collider-based minimum distance in ORBIT; the maximum distance is that minimum
    /// plus orbitMaxDistance.
    /// </summary>
    private const float orbitMinDistanceOffset = 4f;
    private const float orbitMaxDistance = 20f;

    /// <summary>
    /// Same role as the orbit offsets, used when the EXTERNAL view is set up.
    /// </summary>
    public const float externalMinDistOffset = 4f;
    public const float externalMaxDistance = 20f;

    /// <summary>
    /// Child paths under the truck, resolved in Init and used as camera targets by the mirror
    /// handlers.
    /// </summary>
    private const string cockpitLookBackCameraLeft = "Cameras/CockpitLookBackCameraLeft";
    private const string cockpitLookBackCameraRight = "Cameras/CockpitLookBackCameraRight";

    /// <summary>
    /// Only enabled while in COCKPIT; UpdateModelAndInterface turns it off in every other view.
    /// </summary>
    public Camera cameraTruck;
    /// <summary>
    /// ToggleCamera does nothing while this is true, and InTunnel reads it to decide whether to
    /// enter or leave tunnel mode, so the caller must set it.
    /// </summary>
    public bool truckInTunnel = false;

    private GameObject truck;
    private Rigidbody truckRigidbody;
    private GameObject trailer;

    private Transform lookAtPoint;
    private GameObject truckInterior;
    private GameObject truckExterior;
    public CarCameras carCameras;

    /// <summary>
    /// Seconds since the Unix epoch from UnbiasedTime; reset in Start, on pause and on each toggle.
    /// </summary>
    private long lastToggleTime;
  
    /// <summary>
    /// Clamp limits for cockpit yaw (x) and pitch (y); the left and right values are also the
    /// targets the look buttons ease toward.
    /// </summary>
    public float lookLeftRotation = -80.0f;
    public float lookRightRotation = 75.0f;
    public float lookUpRotation = 50.0f;
    public float lookDownRotation = -30.0f;
    /// <summary>
    /// Divisor for cockpit easing speed; smaller values turn the head faster.
    /// </summary>
    public float cockpitTurnTime = 0.4f;
    /// <summary>
    /// Central screen area where a drag must begin before it moves the camera.
    /// </summary>
    private Rect inputScreenRect;

    /// <summary>
    /// Set while a mirror button is held so the mirror view is entered once, not every frame.
    /// </summary>
    private bool cockpitLookMirror;

    private Transform leftMirrorCamTransform;
    private Transform rightMirrorCamTransform;

    private float targetLookRotation;
    private bool cockpitHeadturn;
    private bool isDragging;
    private bool isTurning;


    private float externalStartDistance = 12.0f;
    private float externalStartYAngle = 15.0f;
    private float externalMinHeight = 4.0f;
    private float externalMaxHeight = 30.0f;
    private bool rearView;
    private bool externalAutoCamRotation;
    /// <summary>
    /// Reversing faster than this while braking flips the external camera to a rear view.
    /// </summary>
    private float externalCamSwitchTruckSpeedBwd = 5.0f; //km/h
    /// <summary>
    /// After a drag, the external camera waits this long before its pending reset can happen.
    /// </summary>
    private float externalCameraResetTime = 4.0f; //seconds
    /// <summary>
    /// Absolute realtimeSinceStartup deadline for that reset; 0 means no reset is pending.
    /// </summary>
    private float resetExternalCameraTime = 0.0f;
    /// <summary>
    /// The pending reset is applied only once the truck is faster than this, in km/h.
    /// </summary>
    private float externalCamResetTruckSpeed = 10.0f;

    /// <summary>
    /// Values are stored as ints in player data, so they must stay stable; ORBIT is 6, not 4.
    /// </summary>
    public enum CameraType
    {
        EXTERNAL = 0, COCKPIT = 1, FLYBIRD = 2, BACKMIRROR = 3, ORBIT = 6
    }

    /// <summary>
    /// Order used by ToggleCamera; BACKMIRROR is left out and is only reached through the mirror
    /// buttons.
    /// </summary>
    public CameraType[] cameraTypes;
    public CameraType currentCameraType;
    public int toggleIndex = 0;
    /// <summary>
    /// View saved by InTunnel on entry and restored on exit.
    /// </summary>
    CameraType lastCamType;

    void Start() {
        truckInTunnel = false;
        carCameras = GetComponent<CarCameras>();
        cameraTruck.enabled = false;

        cameraTypes = new CameraType[] { CameraType.EXTERNAL, CameraType.COCKPIT, CameraType.ORBIT };

        // Built from the screen size at Start: on 1920x1080 it is x 288, y 270, width 1344, height
        // 540. It is not rebuilt if the screen size changes.
        inputScreenRect = new Rect(0.15f * Screen.width, 0.25f * Screen.height, 0.7f * Screen.width, 0.5f * Screen.height);

        lastToggleTime = (int)(UnbiasedTime.Instance.Now().Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
    }

    public void Init(GameObject truck) {
        this.truck = truck;
        lookAtPoint = truck.transform.FindChildWithName("LookAtMarker", StringComparison.OrdinalIgnoreCase, true);
        if (lookAtPoint == null) {
            Debug.LogError("No LookAtMarker in Truck found!");
        }

        truckRigidbody = truck.GetComponent<Rigidbody>();
        leftMirrorCamTransform = truck.transform.Find(cockpitLookBackCameraLeft);
        rightMirrorCamTransform = truck.transform.Find(cockpitLookBackCameraRight);

        this.truckInterior = truck.GetComponent<TruckParts>().CockpitModel;
        this.truckExterior = truck.GetComponent<TruckParts>().TruckModel;

        if (DataManager.Instance.playerData != null) {
            CameraType savedType = (CameraType)DataManager.Instance.playerData.lastCamMode;
            // A saved BACKMIRROR becomes COCKPIT because the mirror view lasts only while a mirror
            // button is held.
            SwitchCamera(savedType == CameraType.BACKMIRROR ? CameraType.COCKPIT : savedType);
        } else {
            SwitchCamera(CameraType.EXTERNAL);
        }
    }

    void Update() {
        if (truck == null) {
            return;
        }

        // Buttons are checked in priority order, so only one look or mirror action runs per frame.
        if (currentCameraType == CameraType.COCKPIT || currentCameraType == CameraType.BACKMIRROR) {
            if (GameManager.Instance.Controls.buttonLookLeft.IsPressed) {
                OnTurnLeft();
            } else if (GameManager.Instance.Controls.buttonLookRight.IsPressed) {
                OnTurnRight();
            } else if (GameManager.Instance.Controls.buttonMirrorLeft.IsPressed) {
                OnLeftMirror();
            } else if (GameManager.Instance.Controls.buttonMirrorRight.IsPressed) {
                OnRightMirror();
            } else {
                // With no button held the head eases back to centre, and an active mirror view
                // returns to the cockpit.
                targetLookRotation = 0.0f;
                isTurning = false;

                if (cockpitLookMirror) {
                    SwitchCamera(CameraType.COCKPIT);
                    cockpitLookMirror = false;
                }
            }

            if (cockpitHeadturn) {
                UpdateCockpitCamera();
            }
        } else if (currentCameraType == CameraType.EXTERNAL) {
            //reset after shortly disabling and activate camera after short time
            if (resetExternalCameraTime > 0 && Time.realtimeSinceStartup > resetExternalCameraTime) {
                // Speed in m/s times 3.6 gives km/h; 3 m/s is 10.8 km/h, above 10, so the reset
                // runs. Below that the deadline stays set and is checked again each frame.
                if (truckRigidbody.velocity.magnitude * 3.6f > externalCamResetTruckSpeed) {
                    resetExternalCameraTime = 0;
                    // SwitchCamera(EXTERNAL) clears rearView and sets y to its start angle, so
                    // both are saved first and reapplied after the reset.
                    bool tmpRearView = rearView;
                    float tmpReadjustAngY = carCameras.y;

                    SwitchCamera(CameraType.EXTERNAL);
                    carCameras.y = tmpReadjustAngY;
                    if (tmpRearView) {
                        carCameras.x = 180f;
                        rearView = true;
                    }
                }
            }

            UpdateExternalCamera();
        }
    }

    private void UpdateCockpitCamera() {
        if (cockpitHeadturn) {
            // The early return fires only when both angles equal the target; with a side target, y
            // is still easing to 0, so this rarely matches.
            if (carCameras.x == targetLookRotation && carCameras.y == targetLookRotation) {
                return;
            }

            // Once centred to within 0.1 the angles are snapped to 0 and easing stops until the
            // next turn.
            if (targetLookRotation == 0 && Mathf.Abs(carCameras.x) <= 0.1f && Mathf.Abs(carCameras.y) <= 0.1f) {
                carCameras.x = 0;
                carCameras.y = 0;
                cockpitHeadturn = false;
                return;
            }

            float xQuickOffset = 0;
            if (isTurning) {
                // While turning, x moves at a fixed rate of target/turnTime per second: -80 / 0.4
                // gives -200 per second, so it reaches the -80 clamp in 0.4 s.
                xQuickOffset = Time.deltaTime * (targetLookRotation / cockpitTurnTime);
            } else {
                // When released, each frame x moves by -x*dt/turnTime, which is a decay toward 0
                // that slows as it nears centre; y always decays this way.
                xQuickOffset = Time.deltaTime * ((carCameras.x * -1) / cockpitTurnTime);
            }

            float yQuickOffset = Time.deltaTime * ((carCameras.y * -1) / cockpitTurnTime);

            // The clamp stops x overshooting, because the turn targets equal the clamp limits.
            carCameras.x = Mathf.Clamp(carCameras.x + xQuickOffset, lookLeftRotation, lookRightRotation);
            carCameras.y = Mathf.Clamp(carCameras.y + yQuickOffset, lookDownRotation, lookUpRotation);
        }
    }

    private void UpdateExternalCamera() {

        //disable auto-rotation by throttle or temopmat or after delay
        if (resetExternalCameraTime == 0 || resetExternalCameraTime > Time.realtimeSinceStartup) {
            if (!rearView) {
                if (GameManager.Instance.Controls.buttonBrake.IsPressed || Input.GetButton("Brake")) {
                    float truckSpeed = truckRigidbody.velocity.magnitude * 3.6f;
                    // An angle above 90 degrees between the truck's forward direction and its
                    // velocity means it is moving backward. Reversing at 2 m/s (7.2 km/h, above 5)
                    // while braking gives a rear view.
                    float assumedTravelRev = Vector3.Angle(truck.transform.forward, truckRigidbody.velocity);

                    if (assumedTravelRev > 90 && truckSpeed > externalCamSwitchTruckSpeedBwd) {
                        carCameras.x = 180f;
                        rearView = true;
                        externalAutoCamRotation = true;
                    }
                }
            } else if (rearView) {
                // Throttle or any cruise speed above 0 returns the camera to the forward view.
                if (GameManager.Instance.Controls.buttonThrottle.IsPressed || GameManager.Instance.Controls.tempomat.Speed > 0 || Input.GetButton("Throttle")) {
                    carCameras.x = 0f;
                    rearView = false;
                    externalAutoCamRotation = true;
                }
            }
        }

        // The auto-rotation flag stays set until x is within 0.1 of 0 or 180 for the current view;
        // while set, drags and pinches in EXTERNAL are ignored.
        if (externalAutoCamRotation) {
            if (Mathf.Abs(carCameras.x) <= 0.1f && !rearView) {
                carCameras.x = 0;
                externalAutoCamRotation = false;
            } else if (Mathf.Abs(carCameras.x) >= 179.9f  && rearView) {
                carCameras.x = 180f;
                externalAutoCamRotation = false;
            }
        }
    }

    /// <summary>
    /// Restarts the toggle timer on pause so paused time is not reported as time spent in a view.
    /// </summary>
    private void OnApplicationPause(bool paused) {
        lastToggleTime = (int)(UnbiasedTime.Instance.Now().Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
        Debug.LogWarning("Overall Camera Timings set to current time");
    }

    public void ToggleCamera() {
        if (truckInTunnel) {
            return;
        }

        // Elapsed seconds spent in the view being left; it is reported only when between 1 and
        // 1800 seconds, tagged with that view's name.
        long elapsedTime = (int)(UnbiasedTime.Instance.Now().Subtract(new DateTime(1970, 1, 1))).TotalSeconds - lastToggleTime;
        if (elapsedTime > 0 && elapsedTime <= (30 * 60)) {
            AnalyticsIntegration.PushTime("Settings Flow", elapsedTime, "Camera Timings (30 Min Peak)", cameraTypes[toggleIndex].ToString());
        }

        lastToggleTime = (int)(UnbiasedTime.Instance.Now().Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
        Debug.LogWarning("Overall Camera Timings: " + elapsedTime);
        toggleIndex++;
        // Wraps the cycle: with three entries, index 2 goes to 3 and then back to 0.
        if (toggleIndex >= cameraTypes.Length) {
            toggleIndex = 0;
        }

        SwitchCamera(cameraTypes[toggleIndex]);
    }

    public void RecalcOffsets() {
        // Re-running setup recomputes distance limits from the current colliders, such as after a
        // trailer is attached, and resets the view angles.
        SwitchCamera(this.currentCameraType);
    }

    public void InTunnel() {
        if (!truckInTunnel) {
            lastCamType = currentCameraType;
            SwitchCamera(CameraType.COCKPIT);
        } else {
            SwitchCamera(lastCamType);
        }
    }

    public void SwitchCamera(CameraType type) {
        // toggleIndex follows the new view only if that view is in the cycle; for BACKMIRROR it
        // keeps the cockpit's index.
        if (Array.IndexOf(cameraTypes, type) >= 0) toggleIndex = Array.IndexOf(cameraTypes, type);
        GameManager.Instance.gameplayScreen.UpdateCameraButton();

        // Only logs; the cases below still dereference the truck and lookAtPoint.
        if (truck == null) {
            Debug.LogError("No truck to look at found!");
        }

        if (DataManager.Instance.playerData != null) {
            DataManager.Instance.playerData.lastCamMode = (int)type;
        }

        switch (type) {
            case CameraType.COCKPIT:
                carCameras.mycamera = CarCameras.Cameras.FixedTo;
				
                // Searches every transform under mtarget for the driver view by tag or name; the
                // last match wins, and if none matches the previous target stays.
                Transform[] allTransformsFixedCam = carCameras.mtarget.gameObject.GetComponentsInChildren<Transform>();
				
				foreach (Transform tmpFixedCam in allTransformsFixedCam) {
				    if (tmpFixedCam.gameObject.tag == "Fixed_Camera_Driver_View" || tmpFixedCam.gameObject.name == "Fixed_Camera_Driver_View") {
                        carCameras.target = tmpFixedCam;
                    }
				}
				
                carCameras.distance = 0;
                carCameras.height = 0;

                carCameras.pitchAngle = 0;
                carCameras.yawAngle = 0;
		
		        carCameras.dampFixedCamera = true; 
                carCameras.mouseOrbitFixedCamera = true;

                carCameras.x = 0f;
                carCameras.y = 0f;
                carCameras.driverView = true;
                break;
            case CameraType.BACKMIRROR:
                // Only the mode changes here; OnLeftMirror and OnRightMirror set the mirror target
                // before calling.
                carCameras.mycamera = CarCameras.Cameras.Map;
                break;
            case CameraType.EXTERNAL:
                externalAutoCamRotation = false;
                rearView = false;

                carCameras.mycamera = CarCameras.Cameras.SmoothLookAt;
                carCameras.target = lookAtPoint;

                carCameras.rotationDamping = 3.0f;
                carCameras.heightDamping = 3.0f;

                // Minimum distance is the truck's bounding radius plus the offset: a radius of 8
                // gives a minimum of 12 and a maximum of 32.
                carCameras.distanceMin =
                CalculateMinCameraDistance(lookAtPoint.position, truck.transform) +
                    externalMinDistOffset;

                carCameras.distanceMax = carCameras.distanceMin + externalMaxDistance;

                // Keeps the existing height but clamps it to 4..30.
                carCameras.height = Mathf.Clamp(carCameras.height, externalMinHeight, externalMaxHeight);

                carCameras.x = 0.0f;
                carCameras.y = externalStartYAngle;
                carCameras.distance = externalStartDistance;

                // Pitch is derived from height: a height of 6 gives -4.
                carCameras.pitchAngle = -carCameras.height / 1.5f;
                carCameras.yawAngle = 0;
                break;
            case CameraType.ORBIT:
                carCameras.mycamera = CarCameras.Cameras.MouseOrbit;
                carCameras.target = lookAtPoint;

                carCameras.distanceMin =
                CalculateMinCameraDistance(lookAtPoint.position, truck.transform) +
                    orbitMinDistanceOffset;

                carCameras.distanceMax = carCameras.distanceMin + orbitMaxDistance;

                // Orbit starts at its closest distance and takes its angles from the camera's
                // current rotation, so the view does not jump.
                carCameras.distance = carCameras.distanceMin;
                carCameras.x = carCameras.myTransform.eulerAngles.y;
                carCameras.y = carCameras.myTransform.eulerAngles.x;
                break;
        }

        currentCameraType = type;
        UpdateModelAndInterface();
    }

    /// <summary>
    /// Applies the rendering and UI side of currentCameraType, so SwitchCamera must set that type
    /// before calling this.
    /// </summary>
    private void UpdateModelAndInterface() {
        switch (currentCameraType) {
            case CameraType.COCKPIT:
                this.truckInterior.SetActive(true);
                this.truckExterior.renderer.enabled = false;
                camera.nearClipPlane = 0.75f;
                // Removes the truck layer from this camera's culling mask, hiding the exterior
                // from the cockpit view; the other views add the bit back.
                camera.cullingMask &= ~(1 << LayerMask.NameToLayer("Truck Layer"));
                cameraTruck.enabled = true;
                GameManager.Instance.Controls.buttonLookLeft.gameObject.SetActive(true);
                GameManager.Instance.Controls.buttonLookRight.gameObject.SetActive(true);
                GameManager.Instance.Controls.buttonMirrorLeft.gameObject.SetActive(true);
                GameManager.Instance.Controls.buttonMirrorRight.gameObject.SetActive(true);
                break;
            case CameraType.BACKMIRROR:
                this.truckInterior.SetActive(false);
                this.truckExterior.renderer.enabled = true;
                camera.nearClipPlane = 0.1f;
                camera.cullingMask |= 1 << LayerMask.NameToLayer("Truck Layer");
                cameraTruck.enabled = false;
                GameManager.Instance.Controls.buttonLookLeft.gameObject.SetActive(false);
                GameManager.Instance.Controls.buttonLookRight.gameObject.SetActive(false);
                GameManager.Instance.Controls.buttonMirrorLeft.gameObject.SetActive(true);
                GameManager.Instance.Controls.buttonMirrorRight.gameObject.SetActive(true);
                break;
            // Covers EXTERNAL, ORBIT and FLYBIRD, which all use the far 3.0 near clip plane and
            // hide every look button.
            default:
                this.truckInterior.SetActive(false);
                this.truckExterior.renderer.enabled = true;
                camera.nearClipPlane = 3.0f;
                camera.cullingMask |= 1 << LayerMask.NameToLayer("Truck Layer");
                cameraTruck.enabled = false;
                GameManager.Instance.Controls.buttonLookLeft.gameObject.SetActive(false);
                GameManager.Instance.Controls.buttonLookRight.gameObject.SetActive(false);
                GameManager.Instance.Controls.buttonMirrorLeft.gameObject.SetActive(false);
                GameManager.Instance.Controls.buttonMirrorRight.gameObject.SetActive(false);
                break;
        }
    }

    #region GestureCallbacks
    /// <summary>
    /// Subscriptions to static events are removed in OnDisable to match these.
    /// </summary>
    void OnEnable() {
        Gesture.onDraggingE += OnDragging;
        Gesture.onPinchE += OnPinch;
        Gesture.onDraggingEndE += OnDragEnd;
    }

    void OnDisable() {
        Gesture.onDraggingE -= OnDragging;
        Gesture.onPinchE -= OnPinch;
        Gesture.onDraggingEndE -= OnDragEnd;
    }

    public void OnDragging(DragInfo dragInfo) {
        // While the external camera auto-rotates to or from the rear view, drags are ignored.
        if (currentCameraType == CameraType.EXTERNAL && externalAutoCamRotation) {
            return;
        }

        if (currentCameraType == CameraType.ORBIT || currentCameraType == CameraType.EXTERNAL) {
            // A drag has to begin inside inputScreenRect, but once it has started it continues
            // even outside that area.
            if (inputScreenRect.Contains(dragInfo.pos) || isDragging) {
                carCameras.x += dragInfo.delta.x * orbitFactor;
                carCameras.y -= dragInfo.delta.y * orbitFactor;

                if (currentCameraType == CameraType.EXTERNAL) {
                   // Each drag frame moves the reset deadline to now plus 4 s.
                   resetExternalCameraTime = Time.realtimeSinceStartup + externalCameraResetTime;
                }

                isDragging = true;
            }
        } else if (currentCameraType == CameraType.COCKPIT) {
            if (inputScreenRect.Contains(dragInfo.pos)|| isDragging) {
                carCameras.x += dragInfo.delta.x * orbitFactor;
                carCameras.y -= dragInfo.delta.y * orbitFactor;
                carCameras.x = Mathf.Clamp(carCameras.x, lookLeftRotation, lookRightRotation);
                carCameras.y = Mathf.Clamp(carCameras.y, lookDownRotation, lookUpRotation);

                // Easing is stopped during the drag so it does not pull against the finger.
                cockpitHeadturn = false;

                isDragging = true;
            }
        }
    }

    public void OnDragEnd(DragInfo dragInfo) {
        if (isDragging && currentCameraType == CameraType.COCKPIT) {
            // Ending a cockpit drag starts easing; with no button held the target is 0, so the
            // head returns to centre.
            cockpitHeadturn = true;
            isDragging = false;
        } else if (isDragging) {
            isDragging = false;
        }
    }


    public void OnPinch(PinchInfo pinfo) {
        //stop pinch gesture if Auto align to truck
        if (currentCameraType == CameraType.EXTERNAL && externalAutoCamRotation) {
            return;
        }

        if (currentCameraType == CameraType.EXTERNAL || currentCameraType == CameraType.ORBIT) {
            // Pinch magnitude is scaled by 1/50, so 100 adds 2 to the distance; no clamp is
            // applied here.
            carCameras.distance += pinfo.magnitude / 50.0f;
        }
    }
    #endregion

     private void OnTurnLeft() {
        targetLookRotation = lookLeftRotation;
        cockpitHeadturn = true;
        isTurning = true;
    }

    private void OnTurnRight() {
        targetLookRotation = lookRightRotation;
        cockpitHeadturn = true;
        isTurning = true;
    }

    private void OnLeftMirror() {
        // The view switch and analytics event happen only on the first frame a mirror button is
        // held.
        if (!cockpitLookMirror) {
            carCameras.target = leftMirrorCamTransform;
            SwitchCamera(CameraType.BACKMIRROR);

            AnalyticsIntegration.PushEvent("Game Flow", "Camera", CameraType.BACKMIRROR.ToString(), 0);
        }
        cockpitLookMirror = true;
    }

    private void OnRightMirror() {
        if (!cockpitLookMirror) {
            carCameras.target = rightMirrorCamTransform;
            SwitchCamera(CameraType.BACKMIRROR);

    
            AnalyticsIntegration.PushEvent("Game Flow", "Camera", CameraType.BACKMIRROR.ToString(), 0);
        }
        cockpitLookMirror = true;
    }

    /// <summary>
    /// Returns the largest half-extent of the combined truck and trailer bounds plus the distance
    /// from the bounds centre to position. For extents (1.5, 2, 6) with the centre 1 unit away, the
    /// result is 7.
    /// </summary>
    private float CalculateMinCameraDistance(Vector3 position, Transform target) {
        List<Collider> colliders = new List<Collider>(target.GetComponentsInChildren<Collider>());

        TrailerController trailerController = GameManager.Instance.TrailerController;
        // A trailer's colliders count only while it is attached, which makes the limits grow with
        // the rig.
        if (trailerController != null && trailerController.trailerAttached) {
            Collider[] trailerColls = trailerController.attachedTrailer.gameObject.GetComponentsInChildren<Collider>();
            if (trailerColls.Length > 0) {
                colliders.AddRange(trailerColls);
            }
        }

        Bounds bounds = FindBoundingBox(position, colliders.ToArray());
        float radius = Mathf.Max(bounds.extents.x, bounds.extents.y, bounds.extents.z);
        return radius + Vector3.Distance(bounds.center, position);
    }

    private Bounds FindBoundingBox(Vector3 center, Collider[] colliders) {
        // Starts as a zero-size box at center, so that point is always inside. With no colliders
        // the extents stay zero.
        Bounds bounds = new Bounds(center, Vector3.zero);

        if (colliders.Length != 0) {
            foreach (Collider collider in colliders) {
                bounds.Encapsulate(collider.bounds);
            }
        }

        return bounds;
    }
}
