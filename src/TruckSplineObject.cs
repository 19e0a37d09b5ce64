/*
 * Publishes a truck point's projected T, lane and road as a Player-type spline object. It
 * registers with AIManager while the point is inside a road and unregisters once it leaves.
 */
using UnityEngine;

public class TruckSplineObject : SplineObject {


    public PointData mPointData;

    public TruckSplineObject()
    {

    }

    public void Awake()
    {
        this.SOType = SplineObjectType.Player;
    }

	public virtual void Update () {
        if(mPointData != null && mPointData.IsValid)
        {
            this.TPosition = mPointData.T;
            this.Lane = mPointData.Lane;

            // Road is set before registering and cleared only after unregistering, so AIManager
            // never holds a null road for this object.
            if (mPointData.IsInsideOfRoad && !mRegisteredInAIManager)
            {
                this.Road = mPointData.Road;
                RegisterInAIManager();
            }
            else if (!mPointData.IsInsideOfRoad && mRegisteredInAIManager)
            {
                UnRegisterInAIManager();
                this.Road = null;
            }
        }
	}
}
