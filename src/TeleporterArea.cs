/*
 * Links a teleporter trigger area to its city and to teleport data looked up in the node database
 * by TeleporterID. Start reads the city ID from a CompanyArea on the same object, so
 * GetOtherCityIndex needs Start to have run. Both position getters return the teleport node
 * farthest from either this transform or TPNode.
 */
using UnityEngine;

public class TeleporterArea : MonoBehaviour
{
    public GameObject InArea;
    public string TeleporterID;
    public NTObjectNode TPNode;

    private int mCityID;

    public void Start()
    {
        mCityID = transform.GetComponent<CompanyArea>().cityID;
    }

    //Returns the city index of the other side
    public int GetOtherCityIndex()
    {
        var cityInfo = CityData.Get(mCityID);

        return cityInfo.teleportTo;
    }

    public Vector3 GetTeleportedPosition()
    {
        var teleporterInfo = NTNodeDatabaseManager.Inst.DB.RAWTELEPORTS[TeleporterID];

        return teleporterInfo.GetFarthestNode(transform.position).position;
    }

    public Vector3 GetTeleportedToPosition()
    {
        var teleporterInfo = NTNodeDatabaseManager.Inst.DB.RAWTELEPORTS[TeleporterID];
        var farthest = teleporterInfo.GetFarthestNode(TPNode.transform.position);

        return farthest.position;
    }

    void OnTriggerEnter(Collider c)
    {
        if (c.GetComponent<PlayerTruck>() != null)
        {
            Debug.Log("Player is inside the area");
        }
    }
}
