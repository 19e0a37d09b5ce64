/*
 * Places the player's truck, and its trailer when a job has started, into a streamed terrain.
 * Spawn centres the TerrainManager on the garage city or the saved truck position and starts tile
 * loading. Once all tiles are loaded, Update calls InstantiateTruck every frame until the truck is
 * grounded. InstantiateTruck creates the truck once, kinematic and without gravity, and moves it
 * to the desired spot each frame until a downward raycast finds ground. It then pins the truck
 * there for physicsDisabledTime, turns physics on and spawns the trailer, with truckSpawned and
 * truckPositioned carrying this progress from frame to frame.
 */
using System.Collections;

using UnityEngine;



public class TruckSpawner : MonoBehaviour 
{

	/*************************************************
	 * Variables
	 */
	
	
	TerrainManager terrainManager;


	GameObject truck, trailer;
	
	private bool truckSpawned, groundSpawned, truckPositioned;
	
	public float physicsDisabledTime = 0.1f;
	public float repositioningTime = 0.1f;
	public float groundOffest = 0.5f;
	

	/*************************************************
	 * Unity Functions
	 */
	void Start () 
	{
		terrainManager = FindObjectOfType<TerrainManager>();
		if (terrainManager == null) {
			Debug.LogError("No TerrainManager found!");
			return;
		}
		Spawn();
		
	}

	/*************************************************
	 * Public Functions
	 */

	public void Spawn(){
		if (DataManager.Instance.playerData.isInGarage) {
			Debug.Log("Put truck in garage: " + DataManager.Instance.playerData.currentCity.name);
			Vector2 cityPos = DataManager.Instance.playerData.currentCity.position;
			terrainManager.SetPosition(new Vector3(cityPos.x, 0, cityPos.y));
		} else {
			Debug.Log("Put truck at position: " + DataManager.Instance.playerData.truckPosition);
			terrainManager.SetPosition(DataManager.Instance.playerData.truckPosition);
		}

		terrainManager.StartUpdateTiles();
	}

	void Update(){
		// Once truckPositioned is set, Update does nothing more, so the grounding and trailer
		// steps run only once per spawn.
		if (terrainManager == null || truckPositioned)
			return;

		if (terrainManager.isLoadedAllTiles) {
			InstantiateTruck();
		}
	}

	public void SpawnNewTruck(int _truckDataID){
		DataManager.Instance.playerData.selectedTruck = TruckData.Get(_truckDataID);

		if (truck != null) Destroy(truck);
		if (trailer != null) Destroy(trailer);
		trailer = null;

		// Clearing both flags makes InstantiateTruck load the new prefab and ground it again. If
		// the raycast misses, Update keeps retrying.
		truckSpawned = false;
		truckPositioned = false;

		InstantiateTruck();
	}

	void CheckAllTilesLoaded(TerrainTile tile){
		Debug.Log("Check all tiles loaded after: " + tile.name);
		if (!truckSpawned && terrainManager.isLoadedAllTiles) {


			InstantiateTruck();
		}
	}

	private void InstantiateTruck(){
		Debug.LogWarning("InstantiateTruck");
		// If the area or marker lookup fails, FetchPositionAndRotation leaves these defaults in
		// place, so the truck is placed at the world origin with no rotation.
		Vector3 desiredTruckPosition = Vector3.zero;
		Quaternion truckRotation =  Quaternion.Euler(Vector3.zero);

		//fetch position from company or player data
		if (!truckPositioned)
			FetchPositionAndRotation(ref desiredTruckPosition, ref truckRotation);


		//position the new truck on the ground
		if (!truckPositioned) {
			Vector3 newGroundedTruckPosition = Vector3.zero;
			// On a miss, truckPositioned stays false, so the next frame repeats both the fetch and
			// the raycast.
			if (FindRaycastedTruckPosition(desiredTruckPosition, ref newGroundedTruckPosition, groundOffest)) {
				desiredTruckPosition = newGroundedTruckPosition;
				truckPositioned = true; //stop updating the position
			}
		}


		//if truck isn't spawned, load it
		if (!truckSpawned) {

			//load the truck
			TruckData truckData = DataManager.Instance.playerData.selectedTruck;
			Debug.Log("Loading truck: " + truckData.GetResourcePath());
			truck = (GameObject)Instantiate(Resources.Load(truckData.GetResourcePath()), desiredTruckPosition, truckRotation);
			
			Drivetrain d = truck.GetComponent<Drivetrain>();
			Debug.Log("TRUCK MULTIPLIER: " + d.powerMultiplier);
			truck.name = "PlayerTruck_" + truckData.prefabName;
			truck.transform.parent = transform; 
			truck.rigidbody.useGravity = false;
			// The truck stays kinematic and without gravity until EnableTruckPhysicsAfterTime
			// turns its physics on.
			truck.rigidbody.isKinematic = true;
			
			Debug.Log("Truck position: " + truck.transform.position + " " + desiredTruckPosition);
			
			//setup camera
			CarCameras cams = Camera.main.GetComponent<CarCameras>();
			cams.target = truck.transform;
			cams.Init();
			
			//setup camera controller
			CameraController cc = Camera.main.GetComponent<CameraController>();
			cc.Init(truck);

			truckSpawned = true; 	//stop respawing the truck

			//check challenges
			DataManager.Instance.achievements.CheckAllTrucks(DataManager.Instance.playerData.selectedTruck.ID);
		
		}


		//if truck is spawned and not positioned yet
		if(truckSpawned && !truckPositioned)
		{
			//set the new position and rotation
			truck.transform.position = desiredTruckPosition;
			truck.transform.rotation = truckRotation;
		}

		//once grounded, hold the truck in place, then enable physics and spawn the trailer
		if (truck && truckPositioned)
		{
			// Both coroutines use physicsDisabledTime, so the pinning and the switch to physics
			// end at about the same time.
			StartCoroutine(PositionConstantlyForTime(physicsDisabledTime, desiredTruckPosition));
			StartCoroutine(EnableTruckPhysicsAfterTime(physicsDisabledTime));
			SpawnTrailer();
		}

	}


	
	//a mask to allow the raycast only to trigger walls and terrain
	public static bool FindRaycastedTruckPosition(Vector3 desiredPosition, ref Vector3 calculatedPosition, float groundOffset)
	{
		bool hit = false;
		// Casting down from 1000 units above and collecting every hit on layers 9 and 10 finds
		// surfaces even when the point lies up to 1000 units below them.
		RaycastHit[] hits = Physics.RaycastAll(new Ray(desiredPosition + Vector3.up * 1000, -Vector3.up), float.PositiveInfinity, 1 << 9 | 1 << 10);

		if(hits.Length > 0)
		{
			hit = true;

			float minDist = float.PositiveInfinity;
			// The hit nearest the desired point wins, not the highest one. For example, desired y
			// 3 with hits at y 2 and y 8 picks y 2, and the default offset of 0.5 gives y 2.5.
			foreach(RaycastHit h in hits)
			{

				float dist = (Vector3.Distance(desiredPosition, h.point));
				if(dist < minDist)
				{
					calculatedPosition = h.point;
					minDist = dist;
				}
			}
		}
		else
		{
			Debug.DrawRay(desiredPosition + Vector3.up * 1000, -Vector3.up, Color.blue, 9999);
			Debug.LogError("Can't ground truck via raycast - check layers");
		}

		// The offset is added even on a miss, so calculatedPosition is then the caller's value
		// raised by groundOffset.
		calculatedPosition = calculatedPosition  + Vector3.up *groundOffset;

		return hit;
	}



	/// <summary>
	/// Fetches the position and rotation.
	/// </summary>
	/// <param name="position">Position.</param>
	/// <param name="rotation">Rotation.</param>
	private void FetchPositionAndRotation(ref Vector3 position, ref Quaternion rotation) {
		Debug.LogWarning("TruckSpawner::FetchPositionAndRotation");

		if (DataManager.Instance.playerData.isInGarage) {
			CompanyArea area = CompanyArea.Get(DataManager.Instance.playerData.currentCity.ID);
			if (area == null) {
				Debug.LogError("Can't find CompanyArea of: " + DataManager.Instance.playerData.currentCity.ID + " (" + DataManager.Instance.playerData.currentCity.name + "). Check in settings if all scenes are in build");
				return;
			}
			Transform truckMarker = area.truckMarker;
			if (truckMarker == null) {
				Debug.LogError("No TruckMarker found at CompanyArea: " + DataManager.Instance.playerData.currentCity.ID + " (" + DataManager.Instance.playerData.currentCity.name + ")");
				return;
			}

			position = truckMarker.position;
			rotation = truckMarker.rotation;
		} else {
			position = DataManager.Instance.playerData.truckPosition;
			// truckRotation is a yaw in degrees about the world up axis.
			rotation = Quaternion.AngleAxis(DataManager.Instance.playerData.truckRotation, Vector3.up);
		}
	}

	/// <summary>
	/// Spawns the trailer.
	/// </summary>
	private void SpawnTrailer() {

		JobData data = DataManager.Instance.playerData.currentJob;
		if (data != null && data.jobState == JobData.JobState.STARTED) {

			string prefabName = data.cargo.TrailerPrefab;
			GameObject prefab = Resources.Load("Trailers/" + prefabName) as GameObject;
			if (prefab == null) {
				Debug.LogError("Can't load trailer prefab: " + prefabName + "!");
			} else {
			// The trailer starts 5 units behind the truck, the same offset
			// PositionConstantlyForTime holds it at.
			Vector3 pos = truck.transform.position - truck.transform.forward * 5f;
			trailer = (GameObject)Instantiate(prefab, pos, truck.transform.rotation);
			trailer.transform.parent = transform;
			trailer.rigidbody.useGravity = false;
			trailer.rigidbody.isKinematic = true;

			// attach trailer
			AttachableTrailer attachTrailerScript = trailer.GetComponent<AttachableTrailer>();
			attachTrailerScript.jobData = data;
			// Passing wasAttachedBefore as true keeps the trailer kinematic during Attach, and
			// EnableTruckPhysicsAfterTime releases it together with the truck.
			truck.GetComponent<TrailerController>().AttachTrailer(attachTrailerScript, false, true);
			}
		}

		TruckGameLogic truckLogic = truck.GetComponent<TruckGameLogic>();
		if (truckLogic == null) {
			Debug.LogError("No TruckGameLogic in truck prefab!", truck);
		}
		// The distance counter starts whether or not a trailer was spawned.
		if (truckLogic != null) truckLogic.EnableDistanceCounter();
	}


	private IEnumerator EnableTruckPhysicsAfterTime(float time) {
		yield return new WaitForSeconds(time);

		truck.rigidbody.useGravity = true;
		truck.rigidbody.isKinematic = false;

		if (trailer != null) {
			trailer.rigidbody.useGravity = true;
			trailer.rigidbody.isKinematic = false;
		}
	}

	private IEnumerator PositionConstantlyForTime(float time, Vector3 position) {

		float start = Time.timeSinceLevelLoad;
		
		// Level time and WaitForSeconds both follow the scaled clock, so this loop and the physics
		// coroutine measure the same delay.
		while (Time.timeSinceLevelLoad < start + time) {
			truck.transform.position = position;
			if (trailer != null) {
				trailer.transform.position = position - truck.transform.forward * 5f;
			}
			yield return null;
		}
	}
}
