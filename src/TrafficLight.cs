/*
 * Cycles a light through red, yellow and green on a countdown and shows the state on every on/off
 * mesh pair. Start loads the initial state, meshes and timer. Each Update subtracts frame time
 * and, at zero, advances the state, refreshes the meshes and reloads the timer. Yellow always
 * comes between red and green.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TrafficLight : NTSpot {

	public TrafficLightStates initialState;
	public enum TrafficLightStates{
		Red,
		Green,
		Yellow
	}
	[Serializable]
	public class LightMesh{
		public GameObject LightOn;
		public GameObject LightOff;
		public void SetValue(bool _on){
			LightOn.SetActive(_on);
			LightOff.SetActive(!_on);
		}
	}

	[Serializable]
	public class TrafficLightMesh{
		public string Name;
		public LightMesh Red, Green, Yellow;

		public void SetState(TrafficLight.TrafficLightStates _state){
			switch(_state){
			case TrafficLight.TrafficLightStates.Red:
				Red.SetValue(true);
				Yellow.SetValue(false);
				Green.SetValue(false);
				break;
			case TrafficLight.TrafficLightStates.Green:
				Red.SetValue(false);
				Yellow.SetValue(false);
				Green.SetValue(true);
				break;
			case TrafficLight.TrafficLightStates.Yellow:
				Red.SetValue(false);
				Yellow.SetValue(true);
				Green.SetValue(false);
				break;
			}
		}
	}

	/// <summary>
	/// Seconds per state, indexed as ResetTimer reads them: 0 red, 1 green, 2 yellow; with the
	/// defaults a full cycle of red, yellow, green, yellow lasts 5 + 2 + 5 + 2 = 14 seconds.
	/// </summary>
	public float[] timeToChangeRGY = new float[3]{5.0f, 5.0f, 2.0f};

	public List<TrafficLightMesh> TrafficLightMeshes;

	public bool drawGizmos = false;
	/// <summary>
	/// The state last left for yellow, read to go on to red after green and to green after red; it
	/// starts as Red, the enum default, so an initial yellow turns green.
	/// </summary>
	private TrafficLightStates mPrevState;

	public override NTSpotType SpotType
	{
		get {return NTSpotType.TrafficLight;}
	}

	private SplineObject mSplineObject = null;

	public TrafficLightStates CurrentState{get; private set;}
	public float CurrentTimer{get; private set;}

	public override void Awake () {
		base.Awake ();
	}

	protected void InitializeSplineObject()
	{
		if (Application.isPlaying)
		{
			mSplineObject = GetComponent<SplineObject>();
			if (mSplineObject == null)
				mSplineObject = gameObject.AddComponent<SplineObject>();
			
			// Only a nonzero node id is looked up; the spline object is given the node's first
			// road with this spot's Lane and T.
			if (nodeID != 0)
			{
				NTNodeInfo node = NTNodeDatabaseManager.Inst.DB.SafeGetNode(nodeID);
				if (node != null)
				{
					NTRoadInfo road = node.Roads[0];
					mSplineObject.Initialize(SplineObjectType.TrafficLight, road, Lane, T);
				}
			}
		}
	}

	// Use this for initialization
	public override void Start () {
		base.Start ();
		InitializeSplineObject();
		CurrentState = initialState;
		UpdateMesh();
		ResetTimer();
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update ();
		CurrentTimer -= Time.deltaTime;
		if(CurrentTimer <= 0.0f)
		{
			NextState();
			UpdateMesh();
			ResetTimer();
		}
	}

	public void ForceNextState(){
		// The state changes in the next Update that runs, not here, so the meshes and timer
		// refresh together with it.
		CurrentTimer = 0f;
	}

	private void UpdateMesh(){
		foreach (var item in TrafficLightMeshes) {
			item.SetState (CurrentState);
		}
	}

	private void NextState(){
		switch(CurrentState){
		case TrafficLightStates.Red:
			mPrevState = CurrentState;
			CurrentState = TrafficLightStates.Yellow;
			break;
		case TrafficLightStates.Green:
			mPrevState = CurrentState;
			CurrentState = TrafficLightStates.Yellow;
			break;
		case TrafficLightStates.Yellow:
			if(mPrevState == TrafficLightStates.Green)
			{
				CurrentState = TrafficLightStates.Red;	
			}
			else
			{
				CurrentState = TrafficLightStates.Green;
			}
			break;
		}
	}

	private void ResetTimer(){
		switch(CurrentState){
		case TrafficLightStates.Red:
			CurrentTimer = timeToChangeRGY[0];
			break;
		case TrafficLightStates.Green:
			CurrentTimer = timeToChangeRGY[1];
			break;
		case TrafficLightStates.Yellow:
			CurrentTimer = timeToChangeRGY[2];
			break;
		}
	}

	protected override void OnDrawGizmos ()
	{
		base.OnDrawGizmos ();
		if(drawGizmos)
		{
			switch(CurrentState)
			{
			case TrafficLightStates.Red:
				Gizmos.color = Color.red;
				break;
			case TrafficLightStates.Green:
				Gizmos.color = Color.green;
				break;
			case TrafficLightStates.Yellow:
				Gizmos.color = Color.yellow;
				break;
			}
			Gizmos.DrawSphere (transform.position, 1f);
		}
	}
}
