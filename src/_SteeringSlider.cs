 /*
  * Touch-driven horizontal steering slider for a tk2d GUI. Each frame Update tests touches against
  * a screen band computed in CalculateLimits, and the first touch inside it drives SetDirection.
  * SetDirection picks left, right or deathzone, SetSliderPosition moves the button within the
  * background, and CheckDirection turns the button's offset into a signed steering value and a
  * direction on the truck's MobileCarController. When no finger steers, ResetSliderPosition eases
  * the button back toward the centre and reruns that same path. Start must run CalculateLimits
  * before the bounds and deathzone fields are read.
  */
 using UnityEngine;

public class _SteeringSlider : MonoBehaviour 
{
	public enum SteerState { IDLE, STEERING, RESETTING }

	/// <summary>
	/// Set only by CheckPosition, which picks STEERING or RESETTING for the last touch tested, so
	/// it stays IDLE until a touch is seen.
	/// </summary>
	public SteerState steerState { get; private set; }
	bool visualize;
	string boxText;
	int screenWidth, screenHeight;
	public int testItemWidth = 10, testItemHeight = 10; // these two values can be used for adjusting testItem size on iPhone/iPad

	/// <summary>
	/// Screen-pixel limits filled by CalculateLimits; the Y limits count down from the top edge,
	/// and CheckPosition flips them back to bottom-origin touch coordinates.
	/// </summary>
	float leftLimitX, leftLimitY, rightLimitX, rightLimitY, boxSizeX, boxSizeY;
	float currentXpos;
	Touch currentTouch;
	Touch sliderTouch;
  public float STEERING_FACTOR;

	/// <summary>
	/// Fractions of screen size; with a 1000-pixel-wide screen these defaults put the band between
	/// x = 100 and x = 400.
	/// </summary>
	public float percentWidth_L = 0.1f;
	public float percentHeight_L = 0.2f;
	public float percentWidth_R = 0.2f;
	public float percentHeight_R = 0.1f;
	/// <summary>
	/// Half-width, in world units, of the no-steer zone around the background's centre.
	/// </summary>
	public float MID_DEATHZONE = 0.06F;

	/// <summary>
	/// World-space x extents of the background and half the button's width, read from renderer
	/// bounds in Start.
	/// </summary>
	float rightBound;
	float leftBound;
	float sliderBtnHalf;
	
	public Camera guiCam;

	public tk2dSprite sliderButton;
	public tk2dSlicedSprite sliderBackground;

	int touchCount;
	Vector3 targetPosition;

	/// <summary>
	/// Negative for left, positive for right, its size being the button's distance from the
	/// deathzone edge divided by quarterDistance; written only in the left and right cases.
	/// </summary>
	float _steering;
	
	public float Steering
	{
		get
		{
			return _steering;
		}
		set
		{
			_steering = value;
		}
	}

	bool mouseMode;
	enum Direction {LEFT, RIGHT, INVALID};

	Direction steerDirection;

	// screen position of the far left of the steering slider bar
	Vector2 _leftBound;

	// screen position of the far left of the no-steer deathzone box
	Vector2 deathzoneLeft;

	// screen position of the far right of the no-steer deathzone box
	Vector2 deathzoneRight;

	// quarter of the slider bounds, for calculation of steering
	float quarterDistance;


	//---Steering logic Movement------------------------
	bool fingerOn;

	[HideInInspector]
	int truckHornCount = 0;
	
	void Start()
	{
		// Must run first: the band limits feed the touch test, and SetDeathzoneSteering below
		// needs leftBound and sliderBtnHalf.
		CalculateLimits();

		rightBound = sliderBackground.GetComponent<MeshRenderer>().bounds.max.x;
		leftBound = sliderBackground.GetComponent<MeshRenderer>().bounds.min.x;

		sliderBtnHalf = (sliderButton.GetComponent<MeshRenderer>().bounds.max.x - 
			sliderButton.GetComponent<MeshRenderer>().bounds.min.x) / 2;

		SetDeathzoneSteering();
	}

	/// <summary>
	/// _leftBound is the leftmost allowed button centre, and quarterDistance is its distance to the
	/// background centre. The deathzone edges sit MID_DEATHZONE on either side of that centre.
	/// </summary>
	void SetDeathzoneSteering()
	{
		_leftBound = sliderBackground.transform.position;
		_leftBound.x = leftBound + sliderBtnHalf;

		deathzoneLeft = sliderBackground.transform.position;
		deathzoneRight = deathzoneLeft;

		deathzoneLeft.x -= MID_DEATHZONE;
		deathzoneRight.x += MID_DEATHZONE;

		quarterDistance = Vector2.Distance(_leftBound, sliderBackground.transform.position);
	}
	
	/// <summary>
	/// Each scale is target size times current scale over current size; a 2-unit-wide background at
	/// scale 1 with a 3-unit target becomes scale 1.5. The button is scaled evenly to the target
	/// height.
	/// </summary>
	void ScaleSliderElements(GameObject Background, GameObject SliderButton)
	{
		Vector3 tl = guiCam.ScreenToWorldPoint(new Vector3(leftLimitX, leftLimitY, 0));
		Vector3 tr = guiCam.ScreenToWorldPoint(new Vector3(rightLimitX, leftLimitY, 0));
		Vector3 bl = guiCam.ScreenToWorldPoint(new Vector3(leftLimitX, leftLimitY, 0));
		Vector3 br = guiCam.ScreenToWorldPoint(new Vector3(leftLimitX, rightLimitY, 0));
		
		float targetWidth = Vector3.Distance(tl,tr);
		float targetHeight = Vector3.Distance(bl,br);
		
		float width = Background.renderer.bounds.size.x;
		float height = Background.renderer.bounds.size.y;
		
		Vector3 currentScale = Background.transform.localScale;
		currentScale.x = (targetWidth * currentScale.x) / width;
		currentScale.y = (targetHeight * currentScale.y) / height;
		Background.transform.localScale = currentScale;
		
		height = SliderButton.renderer.bounds.size.y;
		currentScale = SliderButton.transform.localScale;
		currentScale.y = (targetHeight * currentScale.y) / height;
		currentScale.x = currentScale.y;
		SliderButton.transform.localScale = currentScale;
	}
	
	void Update()
	{
		touchCount = Input.touchCount;

		for (int i = 0; i < touchCount; i++)
		{
			currentTouch = Input.GetTouch(i);
			CheckPosition(currentTouch.position);

			if (fingerOn)
			{
				// Remembers the steering touch; the break means only one touch moves the slider.
				sliderTouch = currentTouch;
				SetDirection(currentTouch.position);
				break;
			}
		}

		// snaps back once touch is lifted
		if(sliderTouch.phase == TouchPhase.Ended || 
			(fingerOn && !isClicking() && mouseMode || !fingerOn))
		{
			ResetSliderPosition();
		}
	}

	/// <summary>
	/// Counts consecutive calls spent in the deathzone and resets on any steering call. The horn
	/// plays on the call after the count reaches 23, then the count restarts.
	/// </summary>
	void OnTouch()
	{
		// plays truck horn sound if exact center is held for some time
		if(truckHornCount > 22){
			SoundManager.PlaySound(SoundManager.AddSound(Camera.main.gameObject,
			                                             SoundManager.Sounds.Truck_Horn,
			                                             "channel_sfx",
			                                             Props.AUDIO_PRIORITIES.SFX_PRIORITY_GUI),
			                                             1.0f, false, 0f);
			truckHornCount = 0;
		} else if (steerDirection == Direction.INVALID){
			truckHornCount++;
		} else {
			truckHornCount = 0;
		}
	}
	
	// calculate screensize-based left and right limits
	void CalculateLimits()
	{
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		
		leftLimitX = screenWidth * percentWidth_L;
		leftLimitY = screenHeight - screenHeight * percentHeight_L ;
		
		// screenWidth / 2 is integer division, so with width 1000 and percentWidth_R 0.2 this
		// gives 500 - 100 = 400.
		rightLimitX = screenWidth / 2 - screenWidth / 2 * percentWidth_R;
		rightLimitY = screenHeight - screenHeight * percentHeight_R;	
		
		boxSizeX = rightLimitX - leftLimitX;
		boxSizeY = rightLimitY - leftLimitY;
		
		boxText = "X: " + boxSizeX + " | Y: " + boxSizeY + " | LX: " + leftLimitX + " | RX: " +
			rightLimitX + "\n | LY: " + leftLimitY + " | RY: " + rightLimitY + "\n" + Input.mousePosition.ToString(); 
	}
	
	void CheckPosition(Vector2 inputPosition)
	{
  		// With height 1000, leftLimitY is 800 and rightLimitY is 900, so a touch counts only when
  		// 100 < y < 200.
  		if(inputPosition.x > leftLimitX && inputPosition.x < rightLimitX &&
			inputPosition.y < screenHeight - leftLimitY &&
			inputPosition.y > screenHeight - rightLimitY)
		{
			fingerOn = true;
			steerState = SteerState.STEERING;
		}else{
			fingerOn = false;
			steerState = SteerState.RESETTING;
		}
		
	}
	
	void SetDirection(Vector2 input)
	{
		// With the background at x 0 and MID_DEATHZONE 0.06, x -0.1 steers left and x 0.05 lands
		// in the deathzone.
		currentXpos = guiCam.ScreenToWorldPoint(input).x;
				                             
		if(currentXpos < sliderBackground.transform.position.x - MID_DEATHZONE){
			steerDirection = Direction.LEFT;
		} else if (currentXpos > sliderBackground.transform.position.x + MID_DEATHZONE){
			steerDirection = Direction.RIGHT;
		} else { 
			steerDirection = Direction.INVALID;
		}				                         

		SetSliderPosition();
	}

	void SetSliderPosition()
	{
		// Inside the travel range the button follows the finger at the background's height.
		// Outside it, the button is pinned to the end matching the direction.
		if(currentXpos > leftBound + sliderBtnHalf && currentXpos < rightBound - sliderBtnHalf)
		{
			targetPosition = new Vector3(currentXpos,
			                             sliderBackground.transform.position.y,
			                             sliderButton.transform.position.z);
			sliderButton.transform.position = targetPosition;
		} 
		else
		{
			switch(steerDirection)
			{
			case Direction.LEFT:
				targetPosition = sliderButton.transform.position;
				targetPosition.x = leftBound + sliderBtnHalf;
				sliderButton.transform.position = targetPosition;
				break;
			case Direction.RIGHT:
				targetPosition = sliderButton.transform.position;
				targetPosition.x = rightBound - sliderBtnHalf;
				sliderButton.transform.position = targetPosition;
				break;
			}
		}

		CheckDirection();
	}

	void CheckDirection()
	{
		Vector3 currentSliderPos = sliderButton.transform.position;
		float currentDistance = 0;
		float normalizedDirection;
		
		// Example: quarterDistance 1 and the button at the far left (x -1) give a distance of 0.94
		// from deathzoneLeft at -0.06, so the steering value is -0.94.
		currentDistance = steerDirection == Direction.LEFT ? Vector2.Distance(deathzoneLeft, currentSliderPos)
			: Vector2.Distance(deathzoneRight, currentSliderPos);
		
		normalizedDirection = currentDistance / quarterDistance;

		switch (steerDirection)
		{
			case Direction.LEFT: 
				_steering = -normalizedDirection;
				GameManager.Instance.Truck.GetComponent<MobileCarController>().direction = MobileCarController.SteeringDirection.left;
				break;
			
			case Direction.RIGHT: 
				_steering = normalizedDirection;
				GameManager.Instance.Truck.GetComponent<MobileCarController>().direction = MobileCarController.SteeringDirection.right;
				break;

			case Direction.INVALID:
				GameManager.Instance.Truck.GetComponent<MobileCarController>().direction = MobileCarController.SteeringDirection.invalid;
				steerDirection = Direction.INVALID;
				break;
		}
	}
	
	
	void ResetSliderPosition()
	{
		// Moves 2 * deltaTime of the remaining gap each frame, about 3% at 60 fps. It then feeds
		// the new screen position through SetDirection so the steering value shrinks as the button
		// returns.
		sliderButton.transform.position = Vector3.Lerp(
			sliderButton.transform.position, getSliderBackgroundPos(), 2 * Time.deltaTime);
		Vector2 temp = guiCam.WorldToScreenPoint(sliderButton.transform.position);
		SetDirection(temp);
		

	}


	// calculate middle of button
	float getMiddleYPos()
	{
		// With height 1000 this is 1000 - 800 - 50 = 150 pixels up, the middle of the band,
		// converted to world y.
		Vector3 center = new Vector3(0, screenHeight - leftLimitY - boxSizeY / 2, 0);
		Vector3 middleY = guiCam.ScreenToWorldPoint(center);
		float height = middleY.y;
		
		return height;
	}
	
	float getMiddleXPos()
	{
		// With the defaults on a 1000-pixel-wide screen this is 100 + 150 = 250 pixels, converted
		// to world x.
		Vector3 center = new Vector3(leftLimitX + boxSizeX / 2, 0, 0);
		Vector3 middleX = guiCam.ScreenToWorldPoint(center);
		float width = middleX.x;
		
		return width;
	}
	
	Vector3 getSliderMid()
	{
		Vector3 center = new Vector3(getMiddleXPos(), getMiddleYPos(), 0);
		
		return center;
	}
	
	Vector2 getSliderButtonPos()
	{
		return guiCam.WorldToScreenPoint(sliderButton.transform.position);
	}

	Vector2 getSliderBackgoundScreenPos()
	{
		return guiCam.WorldToScreenPoint(sliderBackground.transform.position);
	}

	Vector3 getSliderBackgroundPos()
	{
		Vector3 original = sliderBackground.transform.position;
		// The target sits one unit nearer the camera on z than the background.
		original.z -= 1;

		return original;
	}
	
	bool isFingerOn(Vector2 inputPosition)
	{
		// Same band test as CheckPosition, but it leaves fingerOn and steerState alone.
		if (inputPosition.x > leftLimitX && inputPosition.x < rightLimitX &&
		    inputPosition.y < screenHeight - leftLimitY &&
		    inputPosition.y > screenHeight - rightLimitY)
		{
			return true;
		}
		
		return false;
	}
	
	bool isClicking()
	{
		// Mouse button 0 is the primary button; this is true on every frame it is held.
		if (Input.GetMouseButton(0))
		{
			return true;
		}
		
		return false;
	}
}
