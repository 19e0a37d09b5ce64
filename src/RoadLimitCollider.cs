using UnityEngine;
using System;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class RoadLimitCollider : MonoBehaviour {
	private const int NCOLS = 4;
	private const float COL_OFFSET = 5;
	private const float COL_HEIGHT = 50;

	public float TPosition;
	public int CurrentRoadIndex;
	public BoxCollider[] BoxColliders;
	public Transform[] BoxTransforms;
	NTRoadInfo mCurrentRoad;

	Vector3 mColSizeSides;
	Vector3 mColSizeFront;

	public bool EnableColliderLimit = false;

	protected void Awake() {
		if (BoxColliders == null || BoxTransforms == null) {
			gameObject.layer = LayerMask.NameToLayer ("RoadLimitLayer");

			List<GameObject> lChilds = new List<GameObject> ();
			foreach (Transform tChild in transform) lChilds.Add(tChild.gameObject);
			lChilds.ForEach(child => GameObject.DestroyImmediate(child));
			
			BoxColliders = new BoxCollider[NCOLS];
			BoxTransforms = new Transform[NCOLS];
			for (int i = 0; i < NCOLS; i++) {
				GameObject tBoxGameObject = new GameObject("Col" + i.ToString());
				BoxTransforms [i] = tBoxGameObject.transform;
				BoxTransforms[i].parent = transform;
				BoxTransforms[i].ResetPosRotScale();
				BoxColliders[i] = tBoxGameObject.AddComponent<BoxCollider>();
				BoxTransforms[i].gameObject.layer = LayerMask.NameToLayer("RoadLimitLayer");
			}
		}
	}

	// Use this for initialization
	protected void Start () {
		mColSizeFront = new Vector3(1f, COL_HEIGHT, 1);
		mColSizeSides = new Vector3(1f, COL_HEIGHT, 1);
		gameObject.SetActive (EnableColliderLimit);
	}

	protected void UpdateSelf () {
		if (mCurrentRoad == null || mCurrentRoad.Index != CurrentRoadIndex) {
			CurrentRoadIndex = Mathf.Clamp (CurrentRoadIndex, 0, NTNodeDatabaseManager.Inst.RoadsFetched.Count - 1);
			mCurrentRoad = NTNodeDatabaseManager.Inst.RoadsFetched[CurrentRoadIndex];
		}
		if (mCurrentRoad != null) PositionColliders ();
	}

	public void SetValues(NTRoadInfo _road, float _tpos) {
		CurrentRoadIndex = _road.Index;
		mCurrentRoad = _road;
		TPosition = _tpos;
		UpdateSelf ();
	}
	
	protected void PositionColliders() {
		Vector3 tPos = mCurrentRoad.spline.Interp(TPosition, EasingType.Linear);
		transform.position = tPos;
		transform.rotation = Quaternion.Euler(0, mCurrentRoad.spline.RotationIn(TPosition).eulerAngles.y, 0);
		float tCenterOffset = mCurrentRoad.nLanes*6f/2+COL_OFFSET;
		float tForwardOffset = tCenterOffset*2;
		
		BoxTransforms[0].localPosition = Vector3.left*(tCenterOffset);
		BoxTransforms[1].localPosition = Vector3.right*(tCenterOffset);
		BoxTransforms[2].localPosition = Vector3.forward*(tForwardOffset);
		BoxTransforms[3].localPosition = Vector3.back*(tForwardOffset);

		mColSizeSides.z = tForwardOffset*2;
		mColSizeFront.x = tCenterOffset*2;

		BoxColliders[0].size = mColSizeSides;
		BoxColliders[1].size = mColSizeSides;
		BoxColliders[2].size = mColSizeFront;
		BoxColliders[3].size = mColSizeFront;
	}

	public void Enable(){
		if (EnableColliderLimit && !gameObject.activeSelf) 
			gameObject.SetActive (true);
	}
	public void Disable(){
		if (EnableColliderLimit && gameObject.activeSelf)
			gameObject.SetActive(false);
	}

	void OnDrawGizmos () {
		if (mCurrentRoad != null) mCurrentRoad.spline.GizmoDrawCurve (0, Vector3.up);
	}
}
