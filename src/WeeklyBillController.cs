/*
 * Component holding inspector-assigned references to one close button and four text meshes, with
 * no logic of its own.
 */
using UnityEngine;
using SmartLocalization;

public class WeeklyBillController : MonoBehaviour {
	
	public tk2dUIItem closeButton;
	public tk2dTextMesh missionsCompleted;
	public tk2dTextMesh averageTime;
	public tk2dTextMesh totalMoney;
	public tk2dTextMesh averageMoney;
	
	void Start () {
	
	}
}
