/*
 * A road marker that on Start projects its position onto a road through MainPointData and stores
 * that road's first road-node ID, lane and spline parameter T. The gizmo draws the same
 * projection.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class NTSpot : MonoBehaviour
{
	//////////////
	[Serializable]
    public enum NTSpotType
	{
		Unknown,
		City,
		Company,
		Garage,
		Repair,
		TrafficLight,
		HighwayNumber,
		CityEnter,
		SpeedLimit,
		SpeedTrap
	};

	public virtual NTSpotType SpotType { get { return m_spotType; } }
	[SerializeField]
	public string data;
	
	
	//Spawning
	protected MainPointData mMPD;
	protected Transform mTrans;
	private Vector3 mLastPos;

	[SerializeField]
	public NTSpotType m_spotType = NTSpotType.Unknown;

	[SerializeField]
	public int objectID;
	[SerializeField]
	public int nodeID;
	[SerializeField]
	public float T;
	[SerializeField]
	public int Lane;
	/////////////

	public virtual void Awake()
	{
		mTrans = transform;
		mLastPos = mTrans.position;
	}

	public virtual void Start()
	{
		ScanForRoad();
	}

	public virtual void OnDestroy()
	{
		
	}

	public virtual void Update()
	{
		
	}

	public virtual void ScanForRoad()
	{
		// Created lazily and reused on later scans; an invalid projection leaves nodeID, Lane and
		// T at their previous values.
		if (mMPD == null)
		{
			mMPD = new MainPointData();
		}
		mMPD.UpdateProjection(mTrans.position, null);
		if (mMPD.IsValid)
		{
			nodeID = 0;
			// nodeID stays 0 when no node on the projected road has IsRoad set.
			foreach (NTNodeInfo nodeInfo in mMPD.Road.Nodes)
			{
				if (nodeInfo.IsRoad)
				{
					nodeID = nodeInfo.ID;
					break;
				}
			}
			Lane = mMPD.Lane;
			T = mMPD.T;
		}
	}

	public virtual string GetSpotData()
	{
		return data;
	}

	// Gizmos
	protected virtual void OnDrawGizmos()
	{
		if (!NTNodeDatabaseManager.InstAlive)
		{
			return;
		}
		if (mMPD == null || !mMPD.IsValid)
		{
			return;
		}
		Gizmos.color = Color.magenta;

		if (mMPD.Road != null)
		{
			// Draws from one unit above the spot to one unit above the point at T on the road
			// spline.
			Vector3 offs = Vector3.up * 1f;
			Gizmos.DrawLine(transform.position + offs, mMPD.Road.spline.Interp(T, EasingType.Linear, true, true) + offs);
		}
	}
}
