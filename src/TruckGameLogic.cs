/*
 * Adds up how far the object's transform moves each frame while counting is enabled. Start
 * registers the truck with GameManager. Update runs the counter and copies the scaled total into
 * TotalDist. After EnableDistanceCounter or IgnoreOneFrame, the next counted frame only records
 * the position, so a jump in position is not added.
 */
using UnityEngine;

public class TruckGameLogic : MonoBehaviour
{
	private Transform mTrans;

	protected bool 		mEnableDistanceCounter;
	protected Vector3 	mPreviousPos;
	protected Vector3 	mCurrentPos;
	protected float		mDistThisFrame;
	protected float		mTotalDistanceSinceStartup;
	public float TotalDist;
	
	/// <summary>
	/// Starts true so that the first counted frame sets the starting point instead of measuring
	/// from the origin.
	/// </summary>
	protected bool 		mIgnoreThisFrame = true;

	public bool isCountingDistance { get { return mEnableDistanceCounter; } }
	public float LastDistanceCalculated { get { return mDistThisFrame; } }

	/// <summary>
	/// Scales the raw total by the same factor the GPS label uses. FilteredDistanceRun returns the
	/// unscaled value.
	/// </summary>
	public float TotalDistanceRun { get { return mTotalDistanceSinceStartup * Props.GPS_KM_FACTOR; } }
	public float FilteredDistanceRun { get { return mTotalDistanceSinceStartup; } }

	//============================================================================================
	void Awake()
	{	
		mTrans = transform;
		mTotalDistanceSinceStartup = 0;
	}

	//============================================================================================
	void Start()
	{
		GameManager.Instance.RegisterTruck(gameObject);
	}

	//============================================================================================
	void Update()
	{
		DistanceCounterLogic();
		TotalDist = TotalDistanceRun;
	}

	//============================================================================================
	protected void DistanceCounterLogic()
	{
		if (mEnableDistanceCounter)
		{
			// Example: counting is enabled at (0,0,0), and the next frame is at (3,4,0). The first
			// frame only records the position; the second adds 5.
			if (mIgnoreThisFrame)
			{
				mIgnoreThisFrame = false;
				mCurrentPos = mTrans.position;
			}
			else
			{
				mCurrentPos = mTrans.position;
				mDistThisFrame = (mCurrentPos - mPreviousPos).magnitude;
				
				mTotalDistanceSinceStartup += mDistThisFrame;
			}
			
			// Updated in both branches so that the next frame measures from here.
			mPreviousPos = mCurrentPos;
		}
	}
	
	//============================================================================================
	public void EnableDistanceCounter()
	{
		mEnableDistanceCounter = true;
		mIgnoreThisFrame = true;
	}
	
	//============================================================================================
	public void DisableDistanceCounter()
	{
		// The total is kept while disabled. Re-enabling sets the ignore flag, so movement made
		// while disabled is not added.
		mEnableDistanceCounter = false;
	}

	//============================================================================================
	public void IgnoreOneFrame()
	{
		mIgnoreThisFrame = true;
	}
}
