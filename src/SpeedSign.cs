/*
 * A speed-limit road spot that keeps its limit in speedLimit and shows it on a child tk2dTextMesh.
 * On Awake the limit is read back from that text when it parses as an integer. On Start, in play
 * mode, the sign attaches a SplineObject at its node's road, lane and T, then writes the limit
 * back into the text.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpeedSign : NTSpot
{
	private const float AI_SPEED_REDUCTION_FACTOR = 5.0f / 24.0f;

	[SerializeField]
	public float speedLimit = 0f;

	public bool drawGizmos = true;

	public float GetSpeedLimit { get { return speedLimit; } }
	/// <summary>
	/// Divides the limit by 3.6, so a limit of 90 gives 25.
	/// </summary>
	public float GetAISpeed { get { return GetSpeedLimit/3.6f; } }

    public override NTSpot.NTSpotType SpotType
    {
        get
        {
            return NTSpot.NTSpotType.SpeedLimit;
        }
    }

	SplineObject mSplineObject;

	public override void Awake()
	{
		base.Awake();
		// Runs before Start, so a limit parsed from the text replaces the serialized value before
		// Start's SetSpeedLimit writes it back.
		FixOldSpeedSigns();
	}

	protected virtual void InitializeSplineObject()
	{
		if (Application.isPlaying) 
		{
			mSplineObject = GetComponent<SplineObject>();
			if(mSplineObject == null)
			{
				mSplineObject = gameObject.AddComponent<SplineObject>();
			}

			// Following line is a hack for old prefabs that haven't spline information set, so they are not added to spline, and therefore do not appear in pooled spline objects
			if(nodeID != 0)
			{
				// Only the node's first road is used, and an unknown node leaves the spline object
				// uninitialized.
				NTNodeInfo node = NTNodeDatabaseManager.Inst.DB.SafeGetNode(nodeID);
				if(node != null)
				{
					NTRoadInfo road = node.Roads[0];
					mSplineObject.Initialize(SplineObjectType.SpeedSign, road, Lane, T);
				}
			}
		}
	}

	public override void Start()
	{
		base.Start();
		InitializeSplineObject();
		SetSpeedLimit(speedLimit);
	}


	private void FixOldSpeedSigns()
	{
		//try to get speed limit from tk2dTextMesh

        var textMesh = GetComponentInChildren<tk2dTextMesh>();
        if (textMesh != null)
        {
			try
			{
				// Text that is not an integer throws here and is swallowed below, leaving
				// speedLimit unchanged.
				int newSpeedLimit = System.Convert.ToInt32(textMesh.text);
				speedLimit = newSpeedLimit;
			}
			catch(System.Exception)
			{
			}
		}
	}


	public override void Update()
	{		
        base.Update();
	}

	public void SetSpeedLimit(float _newLimit)
	{
		speedLimit = _newLimit;

		var textMesh = GetComponentInChildren<tk2dTextMesh>();

        if (textMesh != null)
        {
            // The text shows the float's default string, so a limit of 50 shows as 50.
            textMesh.text = speedLimit.ToString();
        }
	}

    public override string GetSpotData()
    {
        return speedLimit.ToString();
    }

	protected override void OnDrawGizmos()
	{
		base.OnDrawGizmos();
	}
}
