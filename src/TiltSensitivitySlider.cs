/*
 * A settings slider for gyro sensitivity, set by dragging a pin between left and right limit
 * transforms. The pin's fraction along the track maps to fraction*2.5+0.5, shown as a percent and
 * stored as an integer percent in SettingData.gyroSensitivity. OnEnable places the pin from the
 * stored value. OnFingerDown starts a per-frame coroutine that moves the pin and enlarges the
 * background collider; OnFingerUp stops it and restores the collider. Mouse or touch is chosen at
 * each press by whether any touches exist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

public class TiltSensitivitySlider : MonoBehaviour 
{
	//GUI
	public Camera guiCam;

	public Transform progressPin;
	public Transform bgCollider;

	public Transform leftLimit;
	public Transform rightLimit;

	public tk2dTextMesh sensitivityLabel;
	//--------------
	private bool mouseMode;
	private bool isDragging;
	//--------------

	private float boundDistane{
		get{
			float distDiff = Vector2.Distance(leftLimit.transform.position,rightLimit.transform.position);
			return distDiff;
		}
	}
	
	private float getSliderDist{
		get{
			float distDiff = Vector2.Distance(leftLimit.transform.position,progressPin.transform.position);
			distDiff = distDiff / boundDistane;
			// With the pin halfway, 0.5*2.5+0.5 = 1.75, shown as 175%. The ends give 50% and 300%.
			return distDiff * SENSITIVITY_MULTIPLIER + SENSITIVITY_MULTIPLIER / 5; 
		}
	}

	//---------------
	private Vector3 targetPos;

	private bool isClicking{
		get{
			if(Input.GetMouseButton(0))
			{
				return true;
			}
			return false;
		}
	}

	private bool inputInbound{
		get{
			if(mouseMode)
			{
				if(isClicking && mouseWorldPosition.x < rightLimit.transform.position.x && mouseWorldPosition.x > leftLimit.transform.position.x)
				{
					return true;
				}
				return false;
			}else
			{
				// Touch mode does not need a held press, but it reads touch 0, so it needs at
				// least one touch.
				if(touchWorldPosition.x < rightLimit.transform.position.x && touchWorldPosition.x > leftLimit.transform.position.x)
				{
					return true;
				}
			}
			return false;
		}
	}
	
	private Vector2 mouseWorldPosition{
		get{
			return guiCam.ScreenToWorldPoint(Input.mousePosition).ToVector2_XY();
		}
	}
	
	private Vector2 touchWorldPosition{
		get{
			return guiCam.ScreenToWorldPoint(Input.GetTouch(0).position).ToVector2_XY();
		}
	}

	private Collider sliderCollider;
	private Vector3 oldColSize;

	//MATH
	private float SENSITIVITY_MULTIPLIER = 2.5f;

	//region Extendeds
	enum OverlapDirection
	{ 
		DEFAULT,
		LEFT,
		RIGHT,			
	}

	/// <summary>
	/// Any x not right of rightLimit counts as LEFT.
	/// </summary>
	private OverlapDirection getOverlapDir{
		get {
			if(mouseMode)
			{	
				return (mouseWorldPosition.x > rightLimit.position.x) ?
					OverlapDirection.RIGHT : OverlapDirection.LEFT;
			}else{
					return (touchWorldPosition.x > rightLimit.position.x) ?
					OverlapDirection.RIGHT : OverlapDirection.LEFT;	
			}
		}
	}
	//endregion

	void Start () 
	{
		// The camera is looked up by tag here, replacing the inspector value.
		guiCam = GameObject.FindGameObjectWithTag("StreetMapGUICam").camera;
		sliderCollider = bgCollider.GetComponent<Collider>();
	}

	void OnEnable ()
	{
		Vector3 temp = progressPin.transform.position;
		Debug.Log("SettingData.gyroSensitivity: " + SettingData.gyroSensitivity);
		// This inverts getSliderDist: a stored 175 gives (1.75-0.5)/2.5 = 0.5, which puts the pin
		// halfway.
		temp.x = leftLimit.position.x + ((SettingData.gyroSensitivity / 100.0f ) - (SENSITIVITY_MULTIPLIER / 5)) / SENSITIVITY_MULTIPLIER * boundDistane;

		progressPin.transform.position = temp;

		sensitivityLabel.text = string.Format(LanguageManager.Instance.GetTextValue("Percent"), Mathf.RoundToInt(getSliderDist * 100));
	}

	public void OnFingerDown()
	{
		isDragging = true;
		// The mode is decided once per press.
		mouseMode = Input.touchCount == 0;
		StartCoroutine("CStartSetSlider");
		// Saves the collider's scale and z, then grows it to 50×50 at z -3 until release.
		ColliderToScreenSize(true);
	}

	public void OnFingerUp(){
		isDragging = false;
		StopCoroutine("CStartSetSlider");
		ColliderToScreenSize(false);
	}

	IEnumerator CStartSetSlider ()
	{
		while(isDragging)
		{
			// Outside the limits, the pin is pinned to the limit on the chosen side.
			targetPos = progressPin.position;
			if(inputInbound){
				targetPos.x = mouseMode ? mouseWorldPosition.x : touchWorldPosition.x;
			}else
			{
				switch(getOverlapDir){
				case OverlapDirection.LEFT:
					targetPos.x = leftLimit.position.x;
					break;
				case OverlapDirection.RIGHT:
					targetPos.x = rightLimit.position.x;
					break;
				}
			}
			progressPin.transform.position = targetPos;
			sensitivityLabel.text = string.Format(LanguageManager.Instance.GetTextValue("Percent"), Mathf.RoundToInt(getSliderDist * 100));
			// The setting is written every frame while dragging.
			SettingData.gyroSensitivity = Mathf.RoundToInt(getSliderDist * 100);

			yield return null;
		}
	
	}

	/// <summary>
	/// A true call must come before a false one, because false restores the values saved by true; z
	/// scale is restored as 0.
	/// </summary>
	void ColliderToScreenSize(bool colliderOption){

		switch(colliderOption){
			case false:
				Vector3 temp = new Vector3(oldColSize.x,oldColSize.y,0);
				sliderCollider.transform.localScale = temp;
				
				temp = bgCollider.transform.localPosition;
				temp.z = oldColSize.z;
				bgCollider.transform.localPosition = temp;
			
				break;
			case true:
				oldColSize.x = sliderCollider.transform.localScale.x;
				oldColSize.y = sliderCollider.transform.localScale.y;
				oldColSize.z = bgCollider.transform.localPosition.z;
				
				// The Vector2 becomes a Vector3 with z 0.
				sliderCollider.transform.localScale = new Vector2(50,50);
				
				temp = bgCollider.transform.localPosition;
				temp.z = -3;
				bgCollider.transform.localPosition = temp;
			
				break;
		}
	}
}
