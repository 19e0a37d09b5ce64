/*
 * Edit-mode harness for the path finder. It copies every node from the database into a list and
 * picks Source and Destiny by clamped index. Button booleans run a path search once and store the
 * result and its distance. DistanceInput is then turned into a point along the stored path. Gizmos
 * show the two endpoints with their chosen directions, every road of the path and the interpolated
 * point.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class NTPathFinderTest : MonoBehaviour 
{

	/// <summary>
	/// Indices into mNodeArray; Update clamps them to the list every frame.
	/// </summary>
	public int SourceIndex = 0;
	public int DestinyIndex = 0;
	public NTNodeInfo Source;
	public NTNodeInfo Destiny;

	public bool FindPath = false;
	public bool FindPathWithoutDirs = false;
	public bool FindPathWithRoad = false;

	public bool startForwardDirection = true;
	public bool endForwardDirection = true;

	public bool PopulateFields = true;

	public float GizmosSize = 5;

	public float DistanceInput;
	public bool CalculateDistOnce = false;
	public bool CalculateDistConstantly = false;

	public float TotalDistance = 0.0f;
	public Vector3 DistanceResult = Vector3.zero;

	/// <summary>
	/// -1 never matches a clamped index, so the next Update reassigns Source and Destiny.
	/// </summary>
	private int mLastSource = -1;
	private int mLastDest = -1;

	private List<NTNodeInfo> mNodeArray;

	public NTPathFinder.PathResult mPath;

	void Start()
	{

		PopulateList();

	}

	/// <summary>
	/// Rebuilds the node list from the database values after runtime references are generated.
	/// Indices follow the dictionary's enumeration order, so an index is not the node's key.
	/// </summary>
	private void PopulateList ()
	{

		mNodeArray = new List<NTNodeInfo>();

		NTNodeDatabaseManager.Inst.GenerateRuntimeReferences();

		foreach(KeyValuePair<int, NTNodeInfo> uhum in NTNodeDatabaseManager.Inst.DB.RAWDB)
		{

			mNodeArray.Add(uhum.Value);

		}

		mLastSource = -1;
		mLastDest = -1;

	}

	void Update () 
	{

		if(PopulateFields)
		{
			
			PopulateFields = false;
			PopulateList();
			
		}

		// Clamped every frame so that inspector edits beyond the list ends snap to the first or
		// last node.
		SourceIndex = Mathf.Clamp(SourceIndex, 0, mNodeArray.Count-1);
		DestinyIndex = Mathf.Clamp(DestinyIndex, 0, mNodeArray.Count-1);

		if(SourceIndex != mLastSource)
		{
			
			Source = mNodeArray[SourceIndex];
			mLastSource = SourceIndex;
			
		}
		
		if(DestinyIndex != mLastDest)
		{
			
			Destiny = mNodeArray[DestinyIndex];
			mLastDest = DestinyIndex;

		}

		if(FindPath)
		{

			FindPath = false;

			// Direction-aware search; a null result means no path, otherwise TotalDistance takes
			// the path's computed distance.
			mPath = NTPathFinder.ComputePath(Source, startForwardDirection, Destiny, endForwardDirection);

			if(mPath == null)
				Debug.Log("Path not found!");
			else
			{
				
				Debug.Log("Path found: " + mPath.Roads.Length);
				TotalDistance = mPath.DistanceCalculated;
				
			} 
			
		}

		if(FindPathWithoutDirs)
		{
			
			FindPathWithoutDirs = false;

			mPath = NTPathFinder.ComputePath(Source, Destiny);

			if(mPath == null)
				Debug.Log("Path not found!");
			else
			{
				
				Debug.Log("Path found: " + mPath.Roads.Length);
				TotalDistance = mPath.DistanceCalculated;
				
			} 
			
		}

		// This button computes nothing; it only reports the mPath left by an earlier search.
		if(FindPathWithRoad)
		{
			
			FindPathWithRoad = false;

			if(mPath == null)
				Debug.Log("Path not found!");
			else
			{
				
				Debug.Log("Path found: " + mPath.Roads.Length);
				TotalDistance = mPath.DistanceCalculated;
				
			} 
			
		}

		// The once flag is cleared after use, while CalculateDistConstantly stays set and
		// recomputes the point every frame.
		if(CalculateDistOnce || CalculateDistConstantly)
		{

			CalculateDistOnce = false;
			if(mPath != null)
				DistanceResult = mPath.Interpolate(DistanceInput, Source.position, Destiny.position);


		}

	}

	void OnDrawGizmos()
	{


		Vector3 offsetUp = Vector3.up * 2.0f;

		if(Source != null)
		{

			Gizmos.color = Color.blue;
			Gizmos.DrawSphere(Source.position + offsetUp, GizmosSize);

			// 1. Get position index of Source at road
			int sourceIndex = Source.Roads[0].IndexOf(Source);

			Vector3 sourceInitialDir;

			// 2. If it's the first one, we take our custom direction from Source to the next one
			if(sourceIndex == 0)
				sourceInitialDir = Source.Roads[0].Nodes[sourceIndex+1].position - Source.Roads[0].Nodes[sourceIndex].position;
			// 3. If not, then it must be a reversed direction,
			else
				sourceInitialDir = Source.Roads[0].Nodes[sourceIndex].position - Source.Roads[0].Nodes[sourceIndex-1].position;

			// 4. Apply choosen direction
			sourceInitialDir *= startForwardDirection ? 1.0f : -1.0f;
		
			DrawArrow.ForGizmo(Source.position, sourceInitialDir, GizmosSize / 2.0f, 20.0f);

		}
		if(Destiny != null)
		{

			Gizmos.color = Color.magenta;
			Gizmos.DrawSphere(Destiny.position + offsetUp, GizmosSize);

			// 1. Get position index of Destiny at road
			int destinyIndex = Destiny.Roads[0].IndexOf(Destiny);
			
			Vector3 destInitialDir;
			
			// 2. If it's the first one, we take our custom direction from Destiny to the next one
			if(destinyIndex == 0)
				destInitialDir = Destiny.Roads[0].Nodes[destinyIndex+1].position - Destiny.Roads[0].Nodes[destinyIndex].position;
			// 3. If not, then it must be a reversed direction,
			else
				destInitialDir = Destiny.Roads[0].Nodes[destinyIndex].position - Destiny.Roads[0].Nodes[destinyIndex-1].position;
			
			// 4. Apply choosen direction
			destInitialDir *= endForwardDirection ? 1.0f : -1.0f;
			
			DrawArrow.ForGizmo(Destiny.position, destInitialDir, GizmosSize / 2.0f, 20.0f);
			
		}

		if(mPath != null)
		{

			// Draws every node of each road on the path with a line joining consecutive nodes,
			// raised by offsetUp.
			foreach(NTRoadInfo.NTRoadExit r in mPath.Roads)
			{

				NTNodeInfo prevNode = null;

				foreach(NTNodeInfo n in r.Road.Nodes)
				{

					Gizmos.color = Color.yellow;
					Gizmos.DrawSphere(n.position + offsetUp, GizmosSize / 4.0f);

					if(prevNode != null)
						Gizmos.DrawLine(prevNode.position + offsetUp, n.position + offsetUp);

					prevNode = n;

				}

			}

			Gizmos.color = Color.green;
			// Green marks the point that the last distance query produced.
			Gizmos.DrawSphere(DistanceResult + offsetUp, GizmosSize / 4.0f);

		}

	}
	
}
