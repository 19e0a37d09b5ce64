/*
 * Shows the truck's world position and its terrain tile every frame. Tiles are 1024 units wide,
 * and flooring keeps negatives correct: x = 2500 gives tile 2, and z = -10 gives tile -1.
 */
using UnityEngine;

public class GetDebugPos : MonoBehaviour 
{
	public tk2dUIItem Button;
	public tk2dTextMesh truckPos;
	public tk2dTextMesh tileCoord;
	void Start () 
	{
		
	}
	
	void Update () 
	{
		Transform truckTransform = GameManager.Instance.Truck.transform;
		int tileX = Mathf.FloorToInt(truckTransform.position.x / 1024);
		int tileY = Mathf.FloorToInt(truckTransform.position.z / 1024);
		
		truckPos.text = "Truck: " + GameManager.Instance.Truck.transform.position.ToString("F0");
		tileCoord.text = "Terrain: (" + tileX + ", " + tileY + ")";
	}
}
