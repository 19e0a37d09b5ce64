/*
 * Turns touch buttons, a steering slider, device tilt or arrow keys into the throttle, brake and
 * steering inputs that the base car controller polls through GetInput. Update works out which way
 * the player is steering and stores it in lastSteeringDirection. GetInput then moves
 * lastSteeringValue toward the wished value at a limited rate, or back toward zero when no
 * direction is held, and chooses the pedal inputs. Cruise control (tempomat) can replace the pedal
 * inputs, and autodrive, checked last, overrides both. Init has to run after GameManager's
 * controls exist, because every button reference comes from them.
 */
using UnityEngine;

/// <summary>
/// Mobile car controller. Uses gyroscope, taptic pedals and mash buttons to drive the car. Neccessary functions can be tested in simulator. 
/// </summary>
public class MobileCarController : CarController
{
	#region variables
	private const float STEERING_FACTOR = 1f;
	private const int BUTTON_SIZE = 150;
	private const int BUTTON_OFFSET = 10;
	
	/// <summary>
	/// Steering values are kept within these bounds, and the automatic recentering clamps to them
	/// as well.
	/// </summary>
	private const float MAX_LEFT_STEERING_VALUE = -2f;
	private const float MAX_RIGHT_STEERING_VALUE = 2f;
	
	protected bool throttleButton;
	protected bool brakeButton;
	protected bool handbrakeButton;
	protected bool gearUpButton;
	protected bool gearDownButton;
	protected float steeringButton;
	
	private tk2dUIItem buttonSteerLeft;
	private tk2dUIItem buttonSteerRight;
	private tk2dUIItem buttonThrottle;
	private tk2dUIItem buttonBrake;
	private tk2dUIItem buttonDetach;
	private _SteeringSlider _steeringSlider;
	private Tempomat tempomat;
	
	public enum SteeringDirection
	{
	    invalid = 0,
		left    = 1,
		right   = 2
	}
	
	private bool autodrive = false;
	private int autodriveSpeed;
	
	public SteeringDirection lastSteeringDirection;
	public float gyroMaxPercentage = 1f; //used for gamepad sensivility
	
	public float maxManualSteeringSpeed = 1.2f;
	public SteeringDirection direction;
	
	private float lastSteeringValue;
	/// <summary>
	/// Recentering speed in steering units per second, so a released control returns toward zero
	/// faster than manual steering moves.
	/// </summary>
	private float maxAutoSteeringSpeed = 4f;
	
	
	/// <summary>
	/// Speeds are compared in whole km/h: at 120 km/h or more, a pressed throttle gives only half
	/// input.
	/// </summary>
	private int MAX_LIMITTER_SPEED = 120;
	private float THROTTLE_LIMITTER = 0.5f;
	#endregion
	
    protected override void Start()
    {
         base.Start();
        
		cardynamics.SetController(CarDynamics.Controller.mobile.ToString());
		
        Init();
    }
	
	private void OnEnable()
	{
		gyroMaxPercentage = SettingData.gyroSensitivity;
	}
	
	/// <summary>
	/// We dont use awake here, because the Gamecontrols needs to be set first (Will do a null pointer exception)! 
	/// Controls is the first one that is initialized in the Gamemanager
	/// </summary>
    public void Init()
    {
		GameplayScreen gameControls = GameManager.Instance.Controls;
	
		
		if( gameControls != null )
		{
			buttonSteerLeft = gameControls.buttonSteerLeft;
			buttonSteerRight = gameControls.buttonSteerRight;
			buttonThrottle = gameControls.buttonThrottle;
			buttonBrake = gameControls.buttonBrake;
			tempomat = gameControls.tempomat;
			
			_steeringSlider = gameControls.steeringSlider;
		}
	}
	
	public void SetAutodrive( int speed )
	{
		Debug.Log("Setted AUTODRIVE");
		
		this.autodrive = true;
		this.autodriveSpeed = speed;
	}

	public void StopAutodrive()
	{
		this.autodrive = false;
	}
	
    protected override void Update()
    {		
        base.Update();
		
		//prevent order issues and prevent inputs if not enabled!
		if( !GameManager.Instance.Controls.controlsEnabled )
		{
			return;
		}
		
		// With slider steering, direction is not recomputed here and keeps whatever value it was
		// last given.
		if( DataManager.Instance.settings.steeringType != SettingData.SteeringType.Slider ) // strange bug.. slider direction bug is important when releasing slider steering
		{
			direction = GetCurrentSteeringDirection();
		}
		
		if( direction != lastSteeringDirection)
		{
			lastSteeringDirection = direction;
		}
		
    }

    protected override void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput, out float clutchInput, out bool startEngineInput , out int targetGear )
    {
		clutchInput = 0.0f;
        startEngineInput = false;

        throttleInput = 0.0f;
        brakeInput = 0.0f;
        handbrakeInput = 0.0f;
		bool gearShiftUp = false;
		bool gearShiftDown = false;
        steerInput = 0.0f;
		targetGear = drivetrain.gear;
  
		//prevent order issues and prevent inputs if not enabled
		if( !GameManager.Instance.Controls.controlsEnabled )
		{
			return;
		}
	
		// Steering is computed from the direction stored by the previous Update. lastSteeringValue
		// is both the result and the starting point for the next frame's rate limiting.
		lastSteeringValue = CalculateNewSteeringValue( lastSteeringDirection );
			
		// A flagged value is reset to zero so that it does not carry into the next frame's
		// calculation.
		if( Mathfx.IsInvalid( lastSteeringValue ) ) //safety check
		{
			Debug.Log("MobileCarController: invalid steering value");
			lastSteeringValue = 0.0f;
		}
		
		steerInput = lastSteeringValue ;
		
		// While the slider is resetting, it is made to follow the recentering value so the knob
		// and the wheels return together.
		if( this._steeringSlider.steerState == _SteeringSlider.SteerState.RESETTING )
		{
			this._steeringSlider.Steering = steerInput;
		}
		
        if ( buttonThrottle.IsPressed || Input.GetKey ("up"))
        {
            throttleInput = 1.0f;
			
			// Drivetrain velo is in m/s. Multiplying by 3.6 and rounding gives km/h, so 33.2 m/s
			// becomes 120 km/h and triggers the limiter.
			int currentVelo = Mathf.RoundToInt( this.gameObject.GetComponent<Drivetrain>().velo * 3.6f ); //converting m/s --> km/h
			
			if( currentVelo >= MAX_LIMITTER_SPEED)
			{
				throttleInput = THROTTLE_LIMITTER;
			}
			
			// Holding either pedal switches the tempomat off, so the cruise block below only acts
			// when no pedal is used.
			if( tempomat.isEnabled )
			{
				tempomat.SetEnabled( false ); // turn off tempomat
			}
        }
        else if (buttonBrake.IsPressed || Input.GetKey("down"))
        {
            brakeInput = 1.0f;
			
			if( tempomat.isEnabled )
			{
				tempomat.SetEnabled( false ); // turn off tempomat
			}
        }
		
		
		//if the pedals are not used we check tempomat
		if( tempomat.isEnabled ) // only if not braking or accelerating
		{
			int tempomatSpeed = tempomat.Speed;
			int currentVelo = Mathf.RoundToInt( this.gameObject.GetComponent<Drivetrain>().velo * 3.6f ); //converting m/s --> km/h
			
			// The error in km/h is divided by 5 when accelerating and by 10 when slowing, then
			// clamped to 1. With a set speed of 80, 77 km/h gives 3/5 = 0.6 throttle and 86 km/h
			// gives 6/10 = 0.6 brake, so braking eases in over a wider range.
			float reduceSpeed = (currentVelo < tempomatSpeed)?5f:10f ; //smaller number = faster breaking and accelerating
			float percentage = Mathf.Clamp( 
											Mathf.Abs(tempomatSpeed - currentVelo) / reduceSpeed ,
											0f, 
											1.0f
										);
			
			// A set speed of 0 leaves both pedals at zero.
			if( tempomatSpeed == 0 ) //activate brake
			{
				//Do nothing - we atm use the buttons to accelerate and brake
			} else if( currentVelo < tempomatSpeed )
			{
				throttleInput = percentage ;
			} else if( currentVelo - 5 > tempomatSpeed ) //set as kinda dead zone to prevent ruckeliness
			{
				brakeInput = percentage ;
			}
		}
		
		if( autodrive )
		{
			// Autodrive is handled after the pedals and the tempomat, so while it is active its
			// throttle and brake values replace theirs.
			int currentVelo = Mathf.RoundToInt( this.gameObject.GetComponent<Drivetrain>().veloRel * 3.6f ); //converting m/s --> km/h
			// Both speeds are whole numbers, so any difference of 1 km/h or more gives full input:
			// at 30 km/h with a target of 50, the throttle is 1.
			float percentage = Mathf.Clamp(Mathf.Abs(autodriveSpeed - currentVelo) , 0f, 1.0f);
			
			// With whole numbers this matches only exact equality. At that point autodrive
			// switches itself off and releases both pedals.
			if( Mathf.Abs(currentVelo - autodriveSpeed) < 0.1f ) //set as kinda dead zone to prevent ruckeliness
			{
				autodrive = false; //disable autodrive
				
				throttleInput = 0.0f;
				brakeInput = 0.0f;
				
			} else if( currentVelo < autodriveSpeed )
			{
	
				throttleInput = percentage ;
				brakeInput = 0.0f;
			} else if( currentVelo > autodriveSpeed )
			{
				
				throttleInput = 0.0f;
				brakeInput = percentage ;
				
			}
		}
		
		if( Input.GetKey(KeyCode.Q) )
		{
			GameManager.Instance.CompleteTutorial();
		}
		
    }

    #region calculations
	
	/// <summary>
	/// Buttons give left before right when both are held. The slider needs more than 0.1 to either
	/// side of centre, and tilt counts any nonzero x. Anything else returns invalid, which leads to
	/// recentering.
	/// </summary>
	private SteeringDirection GetCurrentSteeringDirection() //be used for buttons and sliders
	{
		SettingData.SteeringType currentSteeringType = DataManager.Instance.settings.steeringType;
		
		
		
		switch ( currentSteeringType ) 
		{
	        case SettingData.SteeringType.Buttons:
				if( buttonSteerLeft.IsPressed )
				{
					return SteeringDirection.left;
				}
				
				if( buttonSteerRight.IsPressed )
				{
					return SteeringDirection.right;
				}
				
				break;
			
			case SettingData.SteeringType.Slider:
				if( this._steeringSlider.Steering < -0.1f ) //-0.1 needed, if we use 0.0 the steering gets smooth again.
				{
					return SteeringDirection.left;
				}
				
				if( this._steeringSlider.Steering > 0.1f )
				{
					return SteeringDirection.right;
				}
				
				break;
			
			case SettingData.SteeringType.Gyroscope:
			
				if( Input.acceleration.x < 0.0f )
				{	
					return SteeringDirection.left;
				}
				else if( Input.acceleration.x > 0.0f )
				{
					return SteeringDirection.right;
				}	
				
				break;
			
			default:
	 			break;
		}
		
		return SteeringDirection.invalid;
	}
	
	
	private float CalculateNewSteeringValue( SteeringDirection direction )
	{
		// With no direction, a nonzero value drifts back to zero and a zero value stays at zero.
		if( direction == SteeringDirection.invalid )
		{
			if( lastSteeringValue != 0.0f )
			{
				return this.CalculateAutomaticSteeringValue();
			} else
			{
				return 0.0f;
			}
		}
	
		float wishedSteeringValue = 0.0f;
		
		SettingData.SteeringType currentSteeringType = DataManager.Instance.settings.steeringType;
		switch ( currentSteeringType ) 
		{
	        case SettingData.SteeringType.Gyroscope:
				wishedSteeringValue = Input.acceleration.x;
				
				// Dividing by the magnitude when it exceeds 1 keeps the tilt value within -1 to 1
				// while the device is shaken or moved.
				float accelleration = Input.acceleration.magnitude ;
				
				if( accelleration > 1.0f )
				{
					wishedSteeringValue /= accelleration;
				}
				
				break;
			
			case SettingData.SteeringType.Slider:
				wishedSteeringValue = this._steeringSlider.Steering; // steering is already calculated on output , so we need just dead zone
				
				break;
				
			default:
				//buttons
				if( direction == SteeringDirection.left )
				{
					wishedSteeringValue = MAX_LEFT_STEERING_VALUE;
				}
				else
				{
					wishedSteeringValue = MAX_RIGHT_STEERING_VALUE;
				}
				
	 			break;
		}
		
		// The wished value is scaled by sensitivity before rate limiting. With gyroMaxPercentage
		// at 100, a held left button gives -2 × 1 = -2, and a tilt of 0.5 gives 0.5 × 100/300 ≈
		// 0.17.
		return CalculateManualSteeringValue( wishedSteeringValue * CalculateSteeringSensitivity );
	}
	
	private float CalculateSteeringSensitivity
	{
		get 
		{
			//add different sensivities
			if( DataManager.Instance.settings.steeringType == SettingData.SteeringType.Gyroscope)
			{
				// Tilt is scaled three times lower than buttons and slider.
				return gyroMaxPercentage / 300f;
			}
			
			return gyroMaxPercentage / 100f;
		}	
	}
	
	/// <summary>
	/// Calculates a steering value for the given timeline. Needed when we dont have any inputs from the steering.
	/// </summary>
	/// <returns>The new steering value</returns>
	private float CalculateAutomaticSteeringValue()
	{
		if( lastSteeringValue == 0f )
		{
			return 0f;
		}
	
		// At 60 fps the step is 4/60 ≈ 0.067, so a value of -0.05 is clamped to 0 rather than
		// crossing over to the right.
		float vectorDistance = Time.deltaTime * maxAutoSteeringSpeed;
		
		if( lastSteeringValue < 0.0f )
		{
			return Mathf.Clamp(lastSteeringValue + vectorDistance, MAX_LEFT_STEERING_VALUE, 0f);
		}
		else
		{
			return Mathf.Clamp(lastSteeringValue - vectorDistance, 0f, MAX_RIGHT_STEERING_VALUE);
		}
		
	}
	
	/// <summary>
	/// Helper function to calculate steering based on the given input timeline of steering. If the physic is again time based, we add
	/// Time.deltaTime, which will forces the updated physic to be called within the rendering updates.
	/// </summary>
	/// <returns>The new steering value.</returns>
	/// <param name="wishedSteeringValue">Wished steering value.</param>
	private float CalculateManualSteeringValue(float wishedSteeringValue)
	{
		// Wished values beyond ±2 return the bound at once, without rate limiting.
		if( wishedSteeringValue > MAX_RIGHT_STEERING_VALUE)
		{
			return MAX_RIGHT_STEERING_VALUE;
		}
		
		if( wishedSteeringValue < MAX_LEFT_STEERING_VALUE)
		{
			return MAX_LEFT_STEERING_VALUE;
		}
		
		if( lastSteeringValue != wishedSteeringValue )
		{
			// Each call moves at most maxManualSteeringSpeed × deltaTime toward the target. At 50
			// fps, going from 0 toward 0.5, the step is 0.024. A step that would reach or pass the
			// target returns the target itself.
			float vectorDistance = Time.deltaTime * maxManualSteeringSpeed;
			float result = 0f;
			if( wishedSteeringValue > lastSteeringValue ) 
			{
				result = lastSteeringValue + vectorDistance;
				
				//prevent overshooting
				if(result < wishedSteeringValue ) 
				{
					return result;
				}
			}
			else
			{
				result = lastSteeringValue - vectorDistance;
				
				//prevent overshooting
				if(result > wishedSteeringValue ) 
				{
					return result;
				}
			}
		}
	
		return wishedSteeringValue;
	}
	
    #endregion

}
