/*
 * Gives a roadside object the level-of-detail position that its parent street holds at this
 * moment, so the street's Init must already have run. With no street set, it logs an error.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelOfDetailRoadSideObjects : LevelOfDetail {

	public Transform parentStreet;

	private Transform nodeTransform;

	void Awake(){
		
	}
	
	public override void Init ()
	{
		if(parentStreet == null){
			Debug.LogError("No street as parent for the sideobject "+gameObject.name+" chosen!");
			return;
		}
		LevelOfDetail detail = parentStreet.GetComponent<LevelOfDetail>();
		if(detail != null) {
			worldPosition = detail.worldPosition;
		}
	}
}
