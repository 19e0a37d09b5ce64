/*
 * Marks a city's company area: its trigger detects the game's truck entering and leaving, and it
 * raises the matching events. Start finds the child markers for cargo, truck and trailer, hides
 * the marker visuals, and registers with GameManager; OnDestroy unregisters. ResetTruckPos and
 * SpawnTrailer place the truck or a job's trailer on the ground below a marker by raycasting down.
 * Get finds an area by its cityID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CompanyArea : MonoBehaviour {
	public delegate void CompanyAreaEvent(CompanyArea area);

	/// <summary>
	/// Each delegate is called with this area; a missing handler for truck enter or leave is logged
	/// as an error instead of being skipped silently.
	/// </summary>
	public CompanyAreaEvent OnTruckEnter;
	public CompanyAreaEvent OnTruckLeave;
	public CompanyAreaEvent OnCargoEnterZone;
	public CompanyAreaEvent OnCargoLeaveZone;

	public int cityID;

	[HideInInspector]
	public PositionMarker cargoPositionMarker;

	[HideInInspector]
	public bool truckIsInCargoZone;

	Transform trailerSpawnPos;
	
	void Start () 
	{
		Init();

        GameManager.Instance.RegisterCompanyArea(this);
	}

    void OnDestroy()
    {
        if(GameManager.instanceAlive)
            GameManager.Instance.UnRegisterCompanyArea(this);
    }

	void Init () 
	{
		// Init needs the children "CargoMarker", "CargoZone/TrailerMarker" and "TruckMarker";
		// FindChild returns null for a missing path and the next access throws.
		cargoPositionMarker = transform.FindChild("CargoMarker").GetComponent<PositionMarker>();

		trailerSpawnPos = transform.FindChild ("CargoZone/TrailerMarker");
		// Only the trailer marker's position and rotation are used, so the object itself stays
		// inactive.
		trailerSpawnPos.gameObject.SetActive (false);

		Renderer[] renderers = transform.FindChild("TruckMarker").GetComponentsInChildren<Renderer>();
		foreach(Renderer r in renderers)
			r.enabled = false;
	}

	static public CompanyArea Get(int id)
	{
		// Scans every CompanyArea in the scene on each call and returns the first with the id, or
		// null if none matches.
		List<CompanyArea> companyAreas = new List<CompanyArea>(FindObjectsOfType<CompanyArea>());

		return companyAreas.Find( x=>x.cityID == id  );
	}

	public Transform truckMarker
	{
		get
		{
			return transform.FindChild("TruckMarker");
		}
	}
	
	void OnTriggerEnter(Collider other) 
	{
		if(other.gameObject.Equals( GameManager.Instance.Truck ))
		{
			truckIsInCargoZone = true;

			if( OnTruckEnter != null )
				OnTruckEnter( this );
			else
				Debug.LogError("CompanyArea::OnTriggerEnter event handler is null");
		}

		// Runs for any collider, not only the truck, so the truck marker is hidden again on every
		// entry.
		Renderer[] renderers = transform.FindChild("TruckMarker").GetComponentsInChildren<Renderer>();
		foreach(Renderer r in renderers)
			r.enabled = false;
	}

	void OnTriggerExit(Collider other) 
	{
		if(other.gameObject.Equals( GameManager.Instance.Truck ))
		{
            truckIsInCargoZone = false;

			if( OnTruckLeave != null )
				OnTruckLeave( this );
			else
				Debug.LogError("CompanyArea::OnTriggerExit event handler is null");
		}
	}

	public void ResetTruckPos()
	{
		Vector3 pos = truckMarker.position;

		RaycastHit hit;
		// Casts from 1000 units above down to the first hit in the layer mask and lifts the truck
		// 0.5 above it; on a miss the raw marker position is used.
		if (Physics.Raycast(new Ray(pos + Vector3.up * 1000.0f, Vector3.down), out hit, Mathf.Infinity, 1536 )) 
		{
			pos = hit.point + Vector3.up * 0.5f;
		}
		else
			Debug.LogWarning("Cant ground Truck via Raycast - check Layers!");

		GameManager.Instance.Truck.transform.position = pos;
		GameManager.Instance.Truck.transform.rotation = truckMarker.rotation;
	}

	public IEnumerator SpawnTrailer(JobData jobData)
	{
		// wait till spawn placed on road or terrain
		RaycastHit hit;
		// Must run as a coroutine: it retries once per frame until something in the mask lies
		// below the marker, then moves the marker to 0.5 above the hit.
		while (!Physics.Raycast(new Ray(trailerSpawnPos.position + Vector3.up * 1000.0f, Vector3.down), out hit, Mathf.Infinity, 1536 )) 
		{
			yield return 0;
		}

		trailerSpawnPos.position = hit.point + Vector3.up * 0.5f;

		// load prefab
		string trailerPrefabname = jobData.cargo.TrailerPrefab;
		// Prefabs are loaded by the cargo's name from the "Trailers/" resources folder.
		GameObject trailerPrefab = Resources.Load("Trailers/" + trailerPrefabname) as GameObject;

		if (trailerPrefab == null)
			Debug.LogError("Cant load trailer prefab: " + trailerPrefabname + "!");

		GameObject trailer = (GameObject)Instantiate(trailerPrefab, trailerSpawnPos.position, trailerSpawnPos.rotation);
		// Parented to the area, so Unity destroys the trailer along with it.
		trailer.transform.parent = transform;
		

		// set cargo data
		trailer.GetComponent<AttachableTrailer>().jobData = jobData;
	}
}
