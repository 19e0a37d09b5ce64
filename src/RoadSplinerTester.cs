/*
 * Edit-mode viewer and timing bench for road splines. OnDrawGizmos picks the road from the
 * database by currentRoadIndex, stores it in dbroad and draws the spline. It can also draw lanes
 * offset to either side, tangents with their side vectors, and the projected point. Update reads
 * that same dbroad and, when asked, projects the projector object onto the spline with one of four
 * methods, logging how long it took. Lane splines are rebuilt only when lane drawing is switched
 * on.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

[ExecuteInEditMode]
public class RoadSplinerTester : MonoBehaviour 
{

	public int currentRoadIndex;

	public float roadWidth;
	public NTRoadInfo dbroad;

	/// <summary>
	/// Colours are reused in order by lane index, so a sixth lane is cyan again.
	/// </summary>
	public static readonly Color[] COLORS = {Color.cyan, Color.blue, Color.green, Color.yellow, Color.red};

	public int samples = 100;
	public Vector3 offset = Vector3.up;

	public int roadParts = 1;

	public bool drawMainSpline = true;
	public bool drawSplines = true;
	public bool drawVelocities = true;
	public bool drawNormTest = true;

	public bool drawLanes;
	public int laneSamples = 100;
	public int maxIt = 20;
	public float maxT = 20.0f;
	public int laneToDraw;
	public Spline laneSpline;

	public GameObject projector;
	public bool projectOnce;
	public bool projectConstantly;

	public bool bruteForceProjection;
	public bool NRProjection;
	public bool parametrization;

	public float s1, s2, s3;

	public float minT;
	public float projectedT;

	public float normTest;

	bool prevLaneStatus = false; 

	void Update () 
	{
		if(projector != null && dbroad != null && dbroad.spline != null)
		{

			if(projectConstantly)
				projectOnce = true;

			if(projectOnce)
			{

				projectOnce = false;

				if(projector != null)
				{

					// Both bounds are clamped to [0, 1], so the default maxT of 20 acts as 1.
					minT = Mathf.Clamp01(minT);
					maxT = Mathf.Clamp01(maxT);

					Stopwatch w = new Stopwatch();

					// The first set flag wins, in this order: brute force, Newton-Raphson,
					// parametrization, then the plain range projection. The log shows whole
					// milliseconds, so fast calls show 0.
					if(bruteForceProjection)
					{

						w.Start();
						projectedT = dbroad.spline.BruteForceProjection(projector.transform.position);
						w.Stop();

					}
					else if(NRProjection)
					{

						w.Start();
						projectedT = dbroad.spline.ProjectWorldPosition_NR(projector.transform.position, s1, s2, s3, maxIt);
						w.Stop();

					}
					else if(parametrization)
					{

						w.Start();
						projectedT = dbroad.spline.ParametrizationApproximation(projector.transform.position, minT, maxT, maxIt);
						w.Stop();

					}
					else
					{
						
						w.Start();
						projectedT = dbroad.spline.ProjectWorldPosition(projector.transform.position, minT, maxT);
						w.Stop();
						
					}

					Debug.Log("Time taken: " + w.ElapsedMilliseconds);

				}

			}
		}
	
	}
	
	void OnDrawGizmos()
	{

		// Assigning dbroad here is what supplies the road that Update projects onto.
		dbroad = NTNodeDatabaseManager.Inst.RoadsFetched[currentRoadIndex];
		Spline spl = dbroad.spline;

		if(drawMainSpline)
		{
			
			Gizmos.color = Color.magenta;
			spl.GizmoDrawCurve(samples, offset / 2.0f);
			
		}
		
		if(drawSplines)
		{
			
			for(int j = 0; j < roadParts; j++)
			{
				
				// Centres the lanes on the spline: with roadParts 3 and roadWidth 4, j = 0, 1, 2
				// give offsets of -4, 0 and 4.
				float initialOffsetX = (-(roadParts * roadWidth) / 2.0f) + roadWidth / 2.0f + j * (roadWidth);
				
				// Calculate Perpendicular d for each node
				Vector3[] offsetNodes = new Vector3[spl.mNodes.Length - 2];
				// Only the first Length - 2 nodes get offset copies.
				for(int i = 0; i < spl.mNodes.Length - 2; i++)
				{
					
					Spline.Node node = spl.mNodes[i];
					
					Vector3 p0 = spl.Interp(node.t);
					Vector3 d0 = spl.Velocity(node.t);
					
					// Rotates the tangent's XZ part a quarter turn while keeping its Y, which
					// gives a sideways vector along which the lane is shifted.
					Vector3 d1_DOWN = d0.ToVector2_XZ().Perpendicular().ToVector3_XZ() + Vector3.up * d0.y;
					
					offsetNodes[i] = p0 + d1_DOWN.normalized * initialOffsetX;
					
				}
				
				Spline sp = new Spline(offsetNodes, false);
				
				Gizmos.color = COLORS[j % COLORS.Length];
				sp.GizmoDrawCurve(samples, offset);
				
			}
			
		}
		
		if(drawVelocities)
		{

			// Draws the tangent and the side vector at every node except the last, plus a sphere
			// at each node.
			for(int i = 0; i < spl.mNodes.Length - 1; i++)
			{

				Spline.Node node = spl.mNodes[i];

				Gizmos.color = Color.magenta;
				spl.GizmoDrawVelocity(node.t, offset);
				
				Gizmos.color = Color.yellow;
				Vector3 p0 = spl.Interp(node.t) + offset;
				Vector3 d0 = spl.Velocity(node.t);
				Vector3 d1_DOWN = d0.ToVector2_XZ().Perpendicular().ToVector3_XZ() + Vector3.up * d0.y;
				Gizmos.DrawLine(p0, p0 + d1_DOWN);
				
				Gizmos.DrawSphere(node.position, 1.0f);

			}
			
		}

		if(drawNormTest)
		{
			
			Gizmos.color = Color.magenta;
			spl.GizmoDrawVelocity(normTest, offset);
			
			Gizmos.color = Color.yellow;
			Vector3 p0 = spl.Interp(normTest) + offset;
			Vector3 d0 = spl.Velocity(normTest);
			Vector3 d1_DOWN = d0.ToVector2_XZ().Perpendicular().ToVector3_XZ() + Vector3.up * d0.y;
			Gizmos.DrawLine(p0, p0 + d1_DOWN);


		}

		if(projector != null)
		{

			// Clamped so that a value typed into the inspector still draws a point on the spline.
			projectedT = Mathf.Clamp01(projectedT);

			Gizmos.color = Color.green;
			var pos = dbroad.spline.Interp(projectedT);
			Gizmos.DrawLine(pos, projector.transform.position);
			Gizmos.DrawSphere(pos, 1.0f);

		}

		if(drawLanes)
		{

			// Regenerates only when drawLanes turns on, so changing laneToDraw while lanes are
			// shown has no effect until they are toggled off and on.
			if(!prevLaneStatus)
				laneSpline = GenSpline();

			laneSpline.GizmoDrawCurve(laneSamples, offset, true);

		}

		prevLaneStatus = drawLanes;
		
	}
	
	private Spline GenSpline()
	{
				
		List<Vector3> nodePositions = new List<Vector3>();
		
		// First, unpack all values regarding node
		Spline spl = dbroad.spline;
		// Sample step of 10 / Size, clamped to [0.0001, 1]; for example, a Size of 1000 gives a
		// step of 0.01, about 100 samples.
		float rate = Mathf.Clamp(1.0f / ((float)spl.Size) * 10.0f, 0.0001f, 1.0f);
					
		List<Vector3> nodes = new List<Vector3>();
		
		for(int i = 0; i < spl.mNodes.Length; i++)
		{
			
			nodes.Add(spl.mNodes[i].position);
			
		}
		
		float trackOffset = dbroad.GetLaneOffset(laneToDraw);
		
		float t = 0.0f;
		while(t < 1.0f)
		{
			
			// Each sample is the constant-speed point at t, shifted sideways in the XZ plane by
			// the lane offset along the quarter-turned tangent direction.
			nodePositions.Add(CRSpline.InterpConstantSpeed(nodes.ToArray(), t) + CRSpline.Velocity(nodes.ToArray(), t).normalized.ToVector2_XZ().normalized.Perpendicular().ToVector3_XZ() * trackOffset);
			
			t += rate;
			
		}
		
		return new Spline(nodePositions.ToArray(), false);
		
	}
}
