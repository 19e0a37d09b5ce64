/*
 * Edit-mode test that keeps this object on the terrain and projects a main point and several extra
 * points onto roads each frame. SyncTransformPoints must run before projection, because it creates
 * the data objects that UpdateRoadProjection updates. Start requests it through a flag. Gizmos
 * show the projection lines, the nodes of the main point's tile and the spline of the current
 * road.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlayerSplinerTest : MonoBehaviour {

	private Transform mTrans;

	public bool updateTransformPoints = false;
	public bool updateRoads = false;

	// Main Point Stuff
	public Transform mMainPointTransform; 	
	public MainPointData mMainPointData;
	// Extra Point Stuff
	public Transform[] mExtraTransforms;
	public ExtraPointData[] mExtraPoints;

	public bool showNodes = true;
	public bool showProjection = true;
	public bool showRoad = true;

	void Awake () {
	
		mTrans = transform;
	
	}

	void Start () {

		// Makes the first Update create the point data before projecting.
		updateTransformPoints = true;
	
	}

	void Update () {
	
		if(updateTransformPoints)
		{

			updateTransformPoints = false;
			SyncTransformPoints();

		}

		AssignToTerrain();

		UpdateRoadProjection();

		if(updateRoads)
		{

			updateRoads = false;
			NTNodeDatabaseManager.Inst.PrintRoads();

		}

	}

	/// <summary>
	/// Replaces all point data, dropping earlier projection state. Each extra point is built with
	/// the new main point data, and the array is sized to the current transform list.
	/// </summary>
	public void SyncTransformPoints()
	{

		mMainPointData = new MainPointData();

		mExtraPoints = new ExtraPointData[mExtraTransforms.Length];

		for(int i = 0; i < mExtraTransforms.Length; i++)
		{

			mExtraPoints[i] = new ExtraPointData(mMainPointData);

		}

	}

	public void AssignToTerrain()
	{

		RaycastHit hit;

		// if connection to terrain was succesfull, assign Y
		if(Physics.Raycast(mTrans.position + Vector3.up*10000.0f, Vector3.down, out hit, Mathf.Infinity, 1 << 9))
		{
		
			mTrans.position = hit.point;

		}

	}

	private void UpdateRoadProjection()
	{

		if(mMainPointTransform != null)
			mMainPointData.UpdateProjection(mMainPointTransform.position);

		// Taking the smaller length keeps the loop in range if the transform array was resized
		// after the last sync.
		for(int i = 0; i < Mathf.Min(mExtraTransforms.Length, mExtraPoints.Length); i++)
		{

			mExtraPoints[i].UpdateProjection(mExtraTransforms[i].position);

		}

	}

	void OnDrawGizmos()
	{

		var offsetUp = Vector3.up * 2.0f;

		if(mMainPointData.IsValid)
		{
			
			if(showProjection && mMainPointTransform != null && mExtraTransforms != null)
			{
				
				Gizmos.color = Color.blue;
				Gizmos.DrawSphere(mMainPointTransform.position, 0.25f);
				Gizmos.color = mMainPointData.IsInsideOfRoad ? Color.magenta : Color.blue;
				Gizmos.DrawLine(mMainPointTransform.position + offsetUp, mMainPointData.ProjectedPosition + offsetUp);

				Gizmos.color = Color.yellow;

				for(int i = 0; i < mExtraTransforms.Length; i++)
				{

					Gizmos.color = Color.yellow;
					Gizmos.DrawSphere(mExtraTransforms[i].position + offsetUp, 0.25f);
					
					// A line from an extra point is drawn only when that point is inside a road,
					// so the colour test inside always gives magenta.
					if(mExtraPoints[i].IsInsideOfRoad)
					{
						
						Gizmos.color = mExtraPoints[i].IsInsideOfRoad ? Color.magenta : Color.blue;
						Gizmos.DrawLine(mExtraPoints[i].ProjectedPosition + offsetUp, mExtraTransforms[i].position + offsetUp);

					}

				}
				
			}
			
			if(showNodes && mMainPointData.mTileInfo != null)
			{
				
				Gizmos.color = Color.magenta;
				
				foreach(NTNodeInfo n in mMainPointData.mTileInfo.Nodes)
				{
					
					Gizmos.DrawLine(transform.position + offsetUp, n.position+offsetUp);
					
				}
				
			}

			// Draws the spline of the main point's current road with default sampling, raised by
			// one unit.
			if(showNodes)
			{
				
				Gizmos.color = Color.yellow;
				
				mMainPointData.mCurrentRoad.spline.GizmoDrawCurve(-1, Vector3.up);
				
			}
			
		}
	}

}
