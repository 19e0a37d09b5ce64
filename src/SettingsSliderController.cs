using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;
/// <summary>
/// The SliderController holds the functionality to convert the pins (progressbar) position to a value.
/// </summary>
public class SettingsSliderController : MonoBehaviour {
	public enum TargetValue {
		Volume,
		VolumeFX
	}

	//defines what value this slider should show
	public TargetValue targetValue= TargetValue.Volume;
	public Transform Bar; //the whole bar
	public GameObject Progress; //pin
	public tk2dTextMesh progressLabel;
	public Camera Cam; //camera that shows this slider
	public float Value; //value of this progressbar (between 0 and 1)
	public GameObject sliderCollider;

	[HideInInspector]
	public bool Dragging; //drag-drop

	private Vector2 saveColSize;
	private Transform _leftBounds;
	private Transform _rightBounds;
	private float _boundsDist;

	//used to play a sound under your finger when sliding through your vol fx-pin
	private AudioSource mySource;
	public string audioType = string.Empty;

	private void Awake()
	{
		_leftBounds = Bar.FindChild("bounds_left");
		_rightBounds = Bar.FindChild("bounds_right");

		if (Bar.GetComponent<tk2dUIItem>() != null)
		{
			Bar.GetComponent<tk2dUIItem>().OnDown += OnSliderBackgroundClick;
		}

		_boundsDist = getDistance1D(_leftBounds.position.x, _rightBounds.position.x);

		//set progress bar to volume, audio level, etc. and
		//set startup value of our progressbar to that value
		float value = 1.0f;
		switch (targetValue) {
			case TargetValue.Volume:
				value = DataManager.Instance.settings.volume;
				break;
			case TargetValue.VolumeFX:
				value = DataManager.Instance.settings.volumeFX;
				break;
			default:
				break;
		}

		//set progress to value
		Progress.transform.position = new Vector3(
			_leftBounds.position.x + (value * _boundsDist),
			Progress.transform.position.y,
			Progress.transform.position.z);

		//get cam to which this progressbar is rendering
		Cam = GameObject.FindGameObjectWithTag("StreetMapGUICam").camera;

	}


	//check for mouse/touch events
	private bool settingsInitialized;

	private void Update()
	{
		#region moved the init for the sliderpositions from Awake to update since the Singleton was not set at Awake

		if (MenuSettings.Singleton != null && !settingsInitialized)
		{
			settingsInitialized = true;

			SetTargetValue();
		}

		#endregion

		if (!Dragging)
		{
			return;
		}

		if (!Progress.activeSelf)
		{
			Dragging = false;
			return;
		}

		SetSliderPos();
	}

	private bool mouseMode;
	public void SetSliderPos()
	{
		Vector3 position;
		Vector3 myPosition = Progress.transform.position;

		if (mouseMode || Input.touchCount == 0)
		{

			position = Input.mousePosition;
		}
		else
		{
			position = Input.GetTouch(0).position;
		}


		float newScreenCoordinatesPosition = Cam.ScreenToWorldPoint(position).x;
		if (newScreenCoordinatesPosition < _leftBounds.position.x)
		{
			myPosition.x = _leftBounds.position.x;
			Progress.transform.position = myPosition;
		}
		else if ((newScreenCoordinatesPosition > _rightBounds.position.x))
		{
			myPosition.x = _rightBounds.position.x;
			Progress.transform.position = myPosition;
		}
		else
		{
			myPosition.x = newScreenCoordinatesPosition;
			Progress.transform.position = myPosition;
		}

		SetTargetValue();
	}

	/// <summary>
	/// Sets the xml element matching the TargetValue that of this slider.
	/// </summary>
	public void SetTargetValue()
	{
		Value = getDistance1D(_leftBounds.position.x, Progress.transform.position.x) / _boundsDist;

		//we got a "width" for our scrollbar (distance between max and min on the x-axis).
		//next we got the position of our pin (progress) and take the distance between
		//our pin's x-position and the left boundary. That value divided by
		//our scrollbar's width gives our value between 0 and 1

		progressLabel.text = string.Format(LanguageManager.Instance.GetTextValue("Percent"), (Value * 100));

		switch (targetValue)
		{
			case TargetValue.Volume:
				DataManager.Instance.settings.volume = Value;
				break;
			case TargetValue.VolumeFX:
				//we play a sound to let won hear the volume
				if (mySource == null && Dragging)
				{
					//play little sound
					mySource = SoundManager.AddSound(
						Camera.main.gameObject,
						SoundManager.Sounds.Seagulls,
						"channel_sfx");
					SoundManager.PlaySound(mySource, 0.5f, true);
				}
				DataManager.Instance.settings.volumeFX = Value;
				break;
			default:
				break;
		}
		SoundManager.ChangedChannelVolume();
	}

	#region Controll-Methods

	/// <summary>
	/// sets the position of the pin and the value according to the clicked postion
	/// </summary>
	public void OnSliderBackgroundClick()
	{
		SetSliderPos();
	}


	/// <summary>
	/// Called when user presses slider area.
	/// </summary>
	public void OnFingerDown()
	{
		Dragging = true;
		ColliderToScreenSize(true);
		HandleColliders(false);
	}

	/// <summary>
	/// Called when user stops pressing slider area.
	/// </summary>
	public void OnFingerUp()
	{
		Dragging = false;
		ColliderToScreenSize(false);
		HandleColliders(true);
	}
	#endregion

	//blow up screen area for a slider to have easier accessibility
	private void ColliderToScreenSize(bool pushSize)
	{
		tk2dSlicedSprite spriteBox = sliderCollider.GetComponent<tk2dSlicedSprite>();
		Vector2 newSize = new Vector2();
		newSize.x = Screen.width;
		newSize.y = Screen.height;

		if (pushSize)
		{
			saveColSize.x = spriteBox.dimensions.x;
			saveColSize.y = spriteBox.dimensions.y;

			spriteBox.dimensions = newSize;

		}
		else
		{
			spriteBox.dimensions = saveColSize;
		}
	}

	private void HandleColliders(bool enabled)
	{
		MenuSettings ms = MenuSettings.Singleton;
		ms.steeringArrows.GetComponentInChildren<Collider>().enabled = enabled;
		ms.steeringTilt.GetComponentInChildren<Collider>().enabled = enabled;
		ms.steeringSlider.GetComponentInChildren<Collider>().enabled = enabled;

		ms.graphicsLow.GetComponentInChildren<Collider>().enabled = enabled;
		ms.graphicsMedium.GetComponentInChildren<Collider>().enabled = enabled;
		ms.graphicsHigh.GetComponentInChildren<Collider>().enabled = enabled;
		ms.speedKm.GetComponentInChildren<Collider>().enabled = enabled;
		ms.speedMile.GetComponentInChildren<Collider>().enabled = enabled;

		if (audioType == "sfx")
		{
			ms.volumePin.transform.parent.GetComponent<Collider>().enabled = enabled;
		}
		else if (audioType == "volume")
		{
			ms.sfxPin.transform.parent.GetComponent<Collider>().enabled = enabled;
		}
	}

	/// <summary>
	/// Gets the absolute distance between two values.
	/// </summary>
	/// <returns>absolute distance</returns>
	/// <param name="origin">first value</param>
	/// <param name="target">second value</param>
	private float getDistance1D(float origin, float target)
	{
		return Mathf.Abs(target - origin);
	}

	/// <summary>
	/// get the distance 3d.
	/// </summary>
	/// <returns>The distance 3d.</returns>
	/// <param name="origin">Origin.</param>
	/// <param name="target">Target.</param>
	private float getDistance3D(Vector3 origin, Vector3 target)
	{
		return Mathf.Abs((target - origin).magnitude);
	}

	public void FindNearestOrthoCam()
	{
		List<Camera> cams = new List<Camera>();
		object[] allCams = FindObjectsOfType(typeof(Camera));
		foreach (object obj in allCams)
		{
			if (((Camera)obj).isOrthoGraphic)
			{
				cams.Add((Camera)obj);
			}
		}

		if (cams.Count > 0)
		{
			Camera minCam = cams[0];
			foreach (Camera cam in cams)
			{
				if (getDistance3D(minCam.transform.position, this.transform.position) > getDistance3D(cam.transform.position, this.transform.position))
				{
					minCam = cam;
				}
			}

			Cam = minCam;
		}
	}
}
