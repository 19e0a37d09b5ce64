/*
 * Edit-mode test bench for finding the spline parameter closest to this object's position on a
 * database road. Inspector booleans act as buttons: Update reads each one, clears it and runs its
 * action, so each press runs once. restartSteps sets the search range from two node parameters,
 * and each step press runs one bisection of that range. BinarySearchGetSplineClosestPosition runs
 * the same bisection in a loop but picks its direction differently. The distance and position
 * fields are shared by both searches and by the gizmo drawing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CarSplineTest : MonoBehaviour
{

	// CONSTANTS
	private const int nIterations = 30;
	/// <summary>
	/// EPSILON is a parameter offset used to sample a point just before t, and MIN_DIST is the
	/// smallest change in squared distance between steps that still counts as progress.
	/// </summary>
	private const float EPSILON = 0.001f;
	private const float MIN_DIST = 0.01f;
	
	// STEP BY STEP VARS
	public int roadID;
	public bool updateSpline = false;
	public bool restartSteps = false;
	public bool step = false;
	public bool testButton = false;
	public bool autoAdvanceNode = false;
	public int nodeMin = 0, nodeMax = 1;
	public float distanceStep = 100;
	public float normProj = 0.0f;
	public Spline splineData;
	
	// STEP BY STEP HELPER VARS (Lol)
	public float t;
	public float normPosMin, normPosMax;
	/// <summary>
	/// Squared distance from the previous step; each step compares against it to decide when to
	/// stop, and both search methods read and overwrite it.
	/// </summary>
	float distToT;
	float distToEpsilon;
	Vector3 subPosMinusEpsilon;
	Vector3 subPos = new Vector3();

	void Start ()
	{

		// Makes the first Update fetch the spline.
		updateSpline = true;

	}

	void Update () 
	{
		
		if(updateSpline)
		{
			
			updateSpline = false;
			splineData = NTNodeDatabaseManager.Inst.RoadsFetched[roadID].spline;
			
		}

		if(restartSteps)
		{
			
			restartSteps = false;
			normPosMin = splineData.mNodes[nodeMin].t;
			normPosMax = splineData.mNodes[nodeMax].t;
			
			// Starts at the midpoint of the two node parameters, e.g. nodes at 0.2 and 0.4 give t
			// = 0.3.
			t = normPosMin + (normPosMax - normPosMin) / 2.0f;
			
			// Cleared so the first step's stop test compares against zero.
			distToT = 0.0f;
			distToEpsilon = 0.0f;
			
		}
		if(step)
		{
			
			step = false;
			BinaryStep(transform.position);
			
		}
		
		if(testButton)
		{
			
			testButton = false;
			TestFunc();
			
		}

		if(autoAdvanceNode)
		{

			// Projects between nodeMin and the node after it, then moves nodeMin to the node
			// before the projection, so the searched segment follows the object along the road;
			// nodeMin + 1 must be a valid node index.
			normProj = splineData.ProjectWorldPosition(transform.position, splineData.mNodes[nodeMin].t, splineData.mNodes[nodeMin+1].t);

			nodeMin = splineData.GetPreviousNodeIndex(normProj);

		}
		
	}

	/// <summary>
	/// Logs checks of distance arithmetic: magnitude squared against sqrMagnitude, e.g. (23,23,23)
	/// gives 1587 for both. It then walks along +X from origin in unit steps while subtracting each
	/// step's length from a budget, stopping once a step exceeds what is left.
	/// </summary>
	public void TestFunc()
	{
		
		// Total Distance = distance * distance
		Vector3 origin = Vector3.one * 10;
		Vector3 dest = Vector3.one * 33;
		
		Debug.Log( (origin - dest).magnitude * (origin - dest).magnitude + " " + (origin - dest).sqrMagnitude);
		
		// Formula = distance^2 - (X_T0 - X_T1)^2 = (Z_T0 - Z_T1)^2
		float r = 500;
		float rSqr = r;
		// Despite its name rSqr holds 500, so this budget is 250000. The first pass subtracts 0
		// and each later one subtracts 1, so GOAL1 ends at x = 250011 with 0 left.
		float rSqrPrev = rSqr * rSqr;
		
		Vector3 sPos = origin;
		Vector3 sPosPrev = sPos;
		
		while(true)
		{
			
			float result = (sPos - sPosPrev).sqrMagnitude;
			
			if(result > rSqrPrev) break;
			
			sPosPrev = sPos;
			rSqrPrev -= result;
			sPos += Vector3.right * 1.0f;
			
		}
		
		Debug.Log("GOAL1: " + sPos + " " + rSqrPrev);

		
		// The same walk with plain lengths and a budget of 500 ends at x = 511 with 0 left.
		float r2 = 500;
		Vector3 sPos2 = origin;
		Vector3 sPosPrev2 = sPos2;

		while(true)
		{
			
			float result2 = (sPos2 - sPosPrev2).magnitude;

			if(result2 > r2) break;
			
			sPosPrev2 = sPos2;
			r2 -= result2;
			sPos2 += Vector3.right * 1.0f;
			
		}
		
		Debug.Log("GOAL2: " + sPos2 + " " + r2);
		
	}
	
	/// <summary>
	/// One bisection step per press. It halves [normPosMin, normPosMax] and keeps the half whose
	/// end point lies closer to _position. It stops early when the range is empty or when the
	/// squared distance at the new midpoint differs from the previous step's by less than MIN_DIST.
	/// </summary>
	public void BinaryStep(Vector3 _position)
	{
		
		if(normPosMax <= normPosMin) {
			Debug.LogWarning("Exact value!");
			return;
		}
		
		// Update T
		t = ((normPosMax - normPosMin) * 0.5f) + normPosMin;
		
		subPos = splineData.Interp(t, EasingType.Linear, true, true); 
		float distToT_Current = (_position - subPos).sqrMagnitude;
		
		if(Mathf.Abs(distToT - distToT_Current) < MIN_DIST)
		{
			
			Debug.LogWarning("Good Enough! Stopping after  iterations.");
			return;
			
		}
		
		distToT = distToT_Current;
		
		subPosMinusEpsilon = splineData.Interp(t - EPSILON, EasingType.Linear, true, true);
		float distanceFromEpsilonSqr = (_position - subPosMinusEpsilon).sqrMagnitude;

		distToEpsilon = distanceFromEpsilonSqr;
		
		Debug.Log("Dist to T: " + distToT + " " + distToEpsilon);
		Debug.Log("Distances: " + (splineData.Interp(normPosMin, EasingType.Linear, true, true) - _position).sqrMagnitude + " " + (splineData.Interp(normPosMax, EasingType.Linear, true, true) - _position).sqrMagnitude);
		
		
		// Otherwise, proceed with Binary Search
		if((splineData.Interp(normPosMin, EasingType.Linear, true, true) - _position).sqrMagnitude
			< (splineData.Interp(normPosMax, EasingType.Linear, true, true) - _position).sqrMagnitude)
			normPosMax = t;
		else
			normPosMin = t;
		
	}
	
	/// <summary>
	/// Runs up to nIterations bisections and returns the last midpoint. The parameters shadow the
	/// fields of the same names, but distToT, distToEpsilon, subPos and subPosMinusEpsilon are
	/// still the shared fields. That means the first stop test uses whatever distToT the last step
	/// or call left behind.
	/// </summary>
	public float BinarySearchGetSplineClosestPosition(Vector3 _position, float t, float normPosMin, float normPosMax)
	{

		for(int i = 0; i < nIterations; ++i)
		{
			
			// Break if parameterization range is null
			if(normPosMax <= normPosMin) {
				
				// An empty or inverted range returns t as it was passed in, or the last midpoint.
				return t;
				
			}
			
			// Update T
			t = ((normPosMax - normPosMin) * 0.5f) + normPosMin;
			
			subPos = splineData.Interp(t, EasingType.Linear, true, true); 
			float distToT_Current = (_position - subPos).sqrMagnitude;
			
			if(Mathf.Abs(distToT - distToT_Current) < MIN_DIST)
			{
				
				return t;
				
			}
			
			distToT = distToT_Current;
			
			subPosMinusEpsilon = splineData.Interp(t - EPSILON, EasingType.Linear, true, true);
			float distanceFromEpsilonSqr = (_position - subPosMinusEpsilon).sqrMagnitude;
			
			distToEpsilon = distanceFromEpsilonSqr;
			
			
			// Otherwise, proceed with Binary Search
			if(distToT > distToEpsilon) normPosMax = t;
			else normPosMin = t;
			
		}
		Debug.LogWarning("CarSplineTest: Max Iterations of " + nIterations + " reached! Possible precision problem, pro!");
		
		return t;
	}
	
	/// <summary>
	/// Green shows the projection over the whole spline and magenta the projection between nodeMin
	/// and nodeMax. Yellow marks the current t, cyan and blue the search range ends, and red the
	/// two bounding nodes.
	/// </summary>
	void OnDrawGizmos()
	{
		
		if(splineData != null)
		{
			
			Gizmos.color = Color.green;
			
			float projPosition = splineData.ProjectWorldPosition(transform.position, 0.0f, 1.0f);
			Vector3 intProjPosition = splineData.Interp(projPosition, EasingType.Linear, true, true);
			
			Gizmos.DrawLine(transform.position, intProjPosition);
			
			Gizmos.color = Color.magenta;
			
			normProj = splineData.ProjectWorldPosition(transform.position, splineData.mNodes[nodeMin].t, splineData.mNodes[nodeMax].t);
			Vector3 intClosest = splineData.Interp(normProj, EasingType.Linear, true, true);
			
			Gizmos.DrawLine(transform.position, intClosest);
			
			Gizmos.color = Color.yellow;
			
			Gizmos.DrawLine(transform.position, splineData.Interp(t, EasingType.Linear, true, true));
			
			Gizmos.color = Color.cyan;
			
			Gizmos.DrawLine(transform.position, splineData.Interp(normPosMin, EasingType.Linear, true, true));
			
			Gizmos.color = Color.blue;
			
			Gizmos.DrawLine(transform.position, splineData.Interp(normPosMax, EasingType.Linear, true, true));
			
			Gizmos.color = Color.red;
			
			Gizmos.DrawLine(transform.position, splineData.Interp(splineData.mNodes[nodeMin].t, EasingType.Linear, true, true));
			Gizmos.DrawLine(transform.position, splineData.Interp(splineData.mNodes[nodeMax].t, EasingType.Linear, true, true));
			
		}
		
	}

}
